/*
 * Moves a platform to targetPosition while platformActivated is set, and back to its Start
 * position while reversePlatformActivated is set; FixedUpdate picks one per step. activatePlatform
 * starts the outward trip with a sound. resetPlatformPosition stops the fire effect and starts the
 * return, and the return clears its own flag on arrival.
 */
using UnityEngine;
using System.Collections;

public class Script_FireMovingPlatform : MonoBehaviour
{
    private Vector3 beginningPosition;
    /// <summary>
    /// A world position, as is the saved start point.
    /// </summary>
    public Vector3 targetPosition;
	public ParticleSystem fire;
	public float moveSpeed;
	public bool platformActivated;
	public bool reversePlatformActivated;

	private AudioSource audio;
	private AudioClip activatedSound;

	// Use this for initialization
	void Start () 
	{
		beginningPosition = transform.position;
		platformActivated = false;
		reversePlatformActivated = false;

		audio = GetComponent<AudioSource> ();
		activatedSound = Resources.Load<AudioClip> ("Audio/Object/Torch/LightUp");
	}

	void FixedUpdate ()
	{
		// Forward movement takes precedence if both flags are set, though the two public methods
		// set them opposite.
		if (platformActivated)
		{
			movePlatform();
		} else if (reversePlatformActivated) {
			reversePlatform ();
		}
	}

	// Moves the platform
	private void movePlatform()
	{
		if (transform.position != targetPosition)
		{
			// The platform stays at the target until resetPlatformPosition is called.
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
		}
	}

	private IEnumerator pauseAndReversePlatform()
	{
		yield return new WaitForSeconds(5);
		resetPlatformPosition();
	}

	private void reversePlatform ()
	{
		if (transform.position != beginningPosition) {
			// Return ends only on an exact match with beginningPosition.
			transform.position = Vector3.MoveTowards (transform.position, beginningPosition, moveSpeed * Time.deltaTime);
		} else {
			reversePlatformActivated = false;
		}
	}

	public void activatePlatform()
	{
		audio.PlayOneShot (activatedSound, 0.8f);
		platformActivated = true;
		reversePlatformActivated = false;
	}

	public void resetPlatformPosition() {
		if (fire.isPlaying) {
			// Stop(true) also stops child particle systems.
			fire.Stop (true);
		}

		reversePlatformActivated = true;
		platformActivated = false;
	}
}
