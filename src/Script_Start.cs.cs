/*
 * On the first launch, when FirstTime is 0, opens stage 1 and its level 1 in PlayerPrefs and sets
 * FirstTime so this runs once. Start plays the logo shimmer sound after waiting for the end of the
 * frame, and goToMainMenu fades out and then loads Scene_MainMenu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Script_Start : MonoBehaviour
{
	[SerializeField]
	TweenAlpha faderAlpha;

	public Script_SFX sfxAudioSource;

	AudioSource startAudio;
	AudioClip sceneEnterClip;
	AudioClip startPressedClip;

	void Start()
	{
		if(PlayerPrefs.GetInt("FirstTime",0) == 0)
		{
			PlayerPrefs.SetInt("Scene_Stage1Unlocked",2);
			PlayerPrefs.SetInt("Scene_Stage1_Level1Unlocked",1);
			PlayerPrefs.SetInt("FirstTime",1);
		}
		sfxAudioSource = GameObject.Find("SFXObject").GetComponent<Script_SFX>();
		StartCoroutine("playLogoShimmerSound");
	}

	IEnumerator playLogoShimmerSound()
	{
		yield return new WaitForEndOfFrame();
		sfxAudioSource.playLogoShimmerSound();
	}

	public void goToMainMenu()
	{
		sfxAudioSource.playButtonSound();
		StartCoroutine("sceneChange");
	}

	IEnumerator sceneChange()
	{
		faderAlpha.PlayReverse();
		yield return new WaitForSeconds(faderAlpha.duration);
		SceneManager.LoadScene("Scene_MainMenu");
	}
}
