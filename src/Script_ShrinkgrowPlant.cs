/*
 * Shrinks and grows a plant whose edge-collider platform and one-way trigger rise and fall with
 * the animation. Start grows an unshrunk plant; triggerBurnAnimation shrinks it and
 * triggerGrowAnimation grows it, each only from the opposite state, so repeat calls do nothing.
 * Each change plays a sound, fires an animator trigger and starts changePlatformPosition to slide
 * both parts over 0.8 seconds.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Script_ShrinkgrowPlant : MonoBehaviour {

	[SerializeField] private EdgeCollider2D plantPlatform;

	[SerializeField] private GameObject plantPlatformOneWayTrigger;

	private Animator animator;

	private bool isShrinking;

	public bool isShrunk;

	private AudioSource audio;
	private AudioClip shrinkSound;
	private AudioClip growSound;

	// Use this for initialization
	void Start ()
	{
		audio = GetComponent<AudioSource> ();
		shrinkSound = Resources.Load<AudioClip> ("Audio/Object/ShrinkGrow/Shrink");
		growSound = Resources.Load<AudioClip> ("Audio/Object/ShrinkGrow/Grow");
		animator = GetComponentInChildren<Animator> ();
		isShrinking = false;

		// Move platform up if already grown at start of level
		if (!isShrunk) {
			animator.SetTrigger ("Grow");
			// isShrinking is false here, so the trigger heads to local y 2.53 while the platform
			// offset heads to 1.05.
			StartCoroutine (changePlatformPosition (new Vector2(plantPlatform.offset.x, 1.05f), 0.8f, isShrinking));
		}
	}

	public void triggerBurnAnimation ()
	{
		if (!isShrunk) {
			audio.PlayOneShot (shrinkSound, 0.4f);
			animator.SetTrigger ("Shrink");
			isShrinking = true;
			StartCoroutine (changePlatformPosition (new Vector2 (plantPlatform.offset.x, 0f), 0.8f, isShrinking));
			isShrunk = true;
		}
	}

	public void triggerGrowAnimation ()
	{
		if (isShrunk) {
			audio.PlayOneShot (growSound, 0.4f);
			animator.SetTrigger ("Grow");
			isShrinking = false;
			StartCoroutine (changePlatformPosition (new Vector2(plantPlatform.offset.x, 1.05f), 0.8f, isShrinking));
			isShrunk = false;
		}

	}


	/// <summary>
	/// Each step lerps from the values captured at the start by t = elapsed / duration; for
	/// example, at 0.4 of 0.8 seconds a grow from 0 puts the offset at 0.525, halfway to 1.05.
	/// </summary>
	IEnumerator changePlatformPosition(Vector2 targetOffset, float duration, bool shrinkAnimation) {
		float elapsedTime = 0;
		Vector2 startingOffset = plantPlatform.offset;
		Vector3 oneWayTriggerStartingPosition = plantPlatformOneWayTrigger.transform.localPosition;
		float oneWayTriggerYPosition = 0.0f;

		if (shrinkAnimation) {
			oneWayTriggerYPosition = 1.47f;
		} else {
			oneWayTriggerYPosition = 2.53f;
		}

		// The loop ends before t reaches 1, so the final values are set after it.
		while(elapsedTime < duration) {
			plantPlatform.offset = Vector2.Lerp (startingOffset, targetOffset, (elapsedTime / duration));
			// The end point keeps the trigger's current x and z, so only y changes.
			plantPlatformOneWayTrigger.transform.localPosition = Vector3.Lerp(oneWayTriggerStartingPosition, new Vector3(plantPlatformOneWayTrigger.transform.localPosition.x, oneWayTriggerYPosition, plantPlatformOneWayTrigger.transform.localPosition.z), (elapsedTime / duration));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		plantPlatform.offset = targetOffset;
		plantPlatformOneWayTrigger.transform.localPosition = new Vector3(plantPlatformOneWayTrigger.transform.localPosition.x, oneWayTriggerYPosition, plantPlatformOneWayTrigger.transform.localPosition.z);
	}
}
