/*
 * Loads a touch sound in Start; each playSound call plays it once over any sound already playing.
 */
using UnityEngine;

public class Script_ElementStone : MonoBehaviour {

	private AudioSource audio;
	private AudioClip activatedSound;

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource> ();
		activatedSound = Resources.Load<AudioClip> ("Audio/Object/ElementStone/Touched");
	}

	public void playSound() {
		audio.PlayOneShot (activatedSound);
	}
}
