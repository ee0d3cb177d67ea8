/*
 * Plays interface sound effects as one-shots through the AudioSource on its own object. The first
 * instance keeps itself across scene loads and loads all ten clips from Resources once in Awake. A
 * later copy is disabled and destroyed before it loads anything. Each play method hands one
 * preloaded clip to PlayOneShot, so sounds overlap rather than cut each other off.
 */
using UnityEngine;

/// <summary>
/// Sound effects on "SFXObject". Kept across scenes, one only; each call plays its own clip once.
/// </summary>
public class Script_SFX : MonoBehaviour
{
	public static Script_SFX Instance;

	private AudioSource sfxAudio;

	private AudioClip buttonClip;
	private AudioClip closeBookClip;
	private AudioClip openBookClip;
	private AudioClip openMessageBoxClip;
	private AudioClip selectLevelClip;
	private AudioClip sceneEnterClip;
	private AudioClip successClip;
	private AudioClip failClip;
	private AudioClip conversationButtonClip;
	private AudioClip logoShimmerClip;

	void Awake()
	{
		// A copy that wakes in a later scene removes itself, so GameObject.Find sees only the kept one
		if (Instance != null && Instance != this)
		{
			// Deactivating before the deferred Destroy keeps the copy out of the rest of the
			// frame.
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		// Without an AudioSource on this object, sfxAudio is null and every play call throws.
		sfxAudio = GetComponent<AudioSource>();
		// Paths are relative to a Resources folder. Each clip is loaded once here and reused by
		// every later call.
		buttonClip = Resources.Load<AudioClip>("Audio/SFX/Button");
		closeBookClip = Resources.Load<AudioClip>("Audio/SFX/CloseBook");
		openBookClip = Resources.Load<AudioClip>("Audio/SFX/OpenBook");
		openMessageBoxClip = Resources.Load<AudioClip>("Audio/SFX/OpenMessageBox");
		selectLevelClip = Resources.Load<AudioClip>("Audio/SFX/SelectLevel");
		sceneEnterClip = Resources.Load<AudioClip>("Audio/SFX/SceneEnter");
		successClip = Resources.Load<AudioClip>("Audio/SFX/Success");
		failClip = Resources.Load<AudioClip>("Audio/SFX/Fail");
		conversationButtonClip = Resources.Load<AudioClip>("Audio/SFX/ConversationButton");
		logoShimmerClip = Resources.Load<AudioClip>("Audio/SFX/LogoShimmer");
	}

	public void playButtonSound()
	{
		sfxAudio.PlayOneShot(buttonClip);
	}

	public void playCloseBookSound()
	{
		sfxAudio.PlayOneShot(closeBookClip);
	}

	public void playOpenBookSound()
	{
		sfxAudio.PlayOneShot(openBookClip);
	}

	public void playOpenMessageBoxSound()
	{
		sfxAudio.PlayOneShot(openMessageBoxClip);
	}

	public void playSelectLevelSound()
	{
		sfxAudio.PlayOneShot(selectLevelClip);
	}

	public void playSceneEnterSound()
	{
		sfxAudio.PlayOneShot(sceneEnterClip);
	}

	public void playSuccessSound()
	{
		sfxAudio.PlayOneShot(successClip);
	}

	public void playFailSound()
	{
		sfxAudio.PlayOneShot(failClip);
	}

	public void playConversationButtonSound()
	{
		sfxAudio.PlayOneShot(conversationButtonClip);
	}

	public void playLogoShimmerSound()
	{
		sfxAudio.PlayOneShot(logoShimmerClip);
	}
}
