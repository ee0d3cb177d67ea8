using UnityEngine;

/// <summary>
/// Background music on "BGMObject". Kept across scenes, one only; it holds the "Intro" clip from
/// its first scene on, and its volume follows PlayerPrefs "Mute".
/// </summary>
public class Script_BGM : MonoBehaviour
{
	public static Script_BGM Instance;

	private AudioSource bgmAudio;

	void Awake()
	{
		// A copy that wakes in a later scene removes itself, so GameObject.Find sees only the kept one
		if (Instance != null && Instance != this)
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		bgmAudio = GetComponent<AudioSource>();
		startMusic("Intro");
	}

	// Plays the looping music "Audio/BGM/<name>"
	public void startMusic(string name)
	{
		playClip(name, true);
	}

	public void stopMusic()
	{
		bgmAudio.Stop();
	}

	public void playWinMusic()
	{
		playClip("Win", false);
	}

	public void playLoseMusic()
	{
		playClip("Lose", false);
	}

	private void playClip(string name, bool loop)
	{
		bgmAudio.Stop();
		bgmAudio.clip = Resources.Load<AudioClip>("Audio/BGM/" + name);
		bgmAudio.loop = loop;
		// "True" mutes the music; the mute buttons read this volume
		if (PlayerPrefs.GetString("Mute") == "True")
		{
			bgmAudio.volume = 0f;
		}
		else
		{
			bgmAudio.volume = 0.4f;
		}
		bgmAudio.Play();
	}
}
