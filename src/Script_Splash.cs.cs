using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Script_Splash : MonoBehaviour {

	public TweenAlpha talraraStarzLogo;
	public TweenAlpha gamesLogo;
	public TweenAlpha mscLogo;
	public TweenAlpha fundedText;

	// Use this for initialization
	void Start () {
		StartCoroutine("splashScreenHandler");
	}

	/// <summary>
	/// Each logo fades in over its tween duration and holds for 1.5 s in total. For example, a 1 s
	/// tween stays on screen for 2.5 s before fading out.
	/// </summary>
	IEnumerator splashScreenHandler ()
	{
		//Display Talrara Starz Logo on screen
		talraraStarzLogo.PlayForward();

		//Wait for total show time
		yield return new WaitForSeconds(talraraStarzLogo.duration + 1.5f);

		//Play reverse of the logo which will fade the logo
		talraraStarzLogo.PlayReverse();

		//Wait for the fading animation to complete
		yield return new WaitForSeconds(talraraStarzLogo.duration);

		//Display Games Logo on screen
		gamesLogo.PlayForward();

		//Wait for total show time
		yield return new WaitForSeconds(gamesLogo.duration + 1.5f);

		//Play reverse of the logo which will fade the logo
		gamesLogo.PlayReverse();

		//Wait for the fading animation to complete
		yield return new WaitForSeconds(gamesLogo.duration);

		//Display MSC and funded by logo on screen
		mscLogo.PlayForward();
		fundedText.PlayForward();

		//Wait for total show time
		yield return new WaitForSeconds(mscLogo.duration + 1.5f);

		//Play reverse of the logo which will fade the logo
		mscLogo.PlayReverse();
		fundedText.PlayReverse();

		//Wait for the fading animation to complete
		yield return new WaitForSeconds(mscLogo.duration);

		//Move to next scene in build setting
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}
}
