/*
 * Plays the opening movie full screen at startup, then loads the scene after this one in build
 * order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Script_IntroVideo : MonoBehaviour {

	void Start () {
	    StartCoroutine("playVideo");
	}

    IEnumerator playVideo()
    {
        Handheld.PlayFullScreenMovie("LK opening003.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        // The scene change waits until the end of the frame.
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
