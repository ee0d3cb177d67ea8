/*
 * Fires a target animator's Activated trigger along with a sound and the tail flame;
 * switchActivated does nothing while the flame is already playing.
 */
using UnityEngine;

public class Script_SwitchTrigger : MonoBehaviour
{
	[SerializeField] private Animator triggerTargetObjectAnimator;

	[SerializeField] private ParticleSystem tailFlame;

	private AudioSource audio;
	private AudioClip activatedSound;

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource> ();
		activatedSound = Resources.Load<AudioClip> ("Audio/Object/BigObjectMove");
	}

	public void switchActivated ()
	{
		if (!tailFlame.isPlaying) {
			tailFlame.Simulate (0, true, true);
			tailFlame.Play (true);
			audio.PlayOneShot (activatedSound, 0.8f);
			triggerTargetObjectAnimator.SetTrigger ("Activated");
		}
	}

}
