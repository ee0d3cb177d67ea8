/*
 * Moves a water platform between its start position and targetPosition at 2 units per second, with
 * a sound and spinning wheel animators. It goes out only while the player is on it and the
 * platform is activated, flags set by the ground and wheel scripts. It goes back only when both
 * flags are false, and in mixed states it holds still.
 */
using UnityEngine;

public class Script_WaterPlatform : MonoBehaviour
{

    public bool playerIsOnPlatform;
    public bool platformActivated;
    public bool movePlatformBack;

    private Vector3 startingPosition;
    public Vector3 targetPosition;
    private float moveSpeed;

    // Animator variables
    private Animator[] animators;

	private AudioSource audio;
	private bool moveSoundPlayed = false;

	// Use this for initialization
	void Start ()
	{
		audio = GetComponent<AudioSource> ();
        startingPosition = transform.position;
        playerIsOnPlatform = false;
        platformActivated = false;
        movePlatformBack = false;
        moveSpeed = 2f;
        animators = transform.GetComponentsInChildren<Animator>();
	}

	void FixedUpdate ()
	{
		if (playerIsOnPlatform && platformActivated)
		{
            // The first animator stands in for all, so Spin is set on every animator only when
            // that one is off.
            if (!animators[0].GetBool("Spin")) {
                foreach (Animator animator in animators) {
                    animator.SetBool("Spin", true);
                }
            }
			movePlatform ();
		}
        else if (!playerIsOnPlatform && !platformActivated)
        {
            if (!animators[0].GetBool("Spin"))
            {
                foreach (Animator animator in animators)
                {
                    animator.SetBool("Spin", true);
                }
            }
			reversePlatform ();
        }
	}

	// Moves the platform
	private void movePlatform()
	{
		if (transform.position != targetPosition)
		{
			// moveSoundPlayed makes audio.Play run once per trip instead of restarting each step;
			// arrival stops the sound and re-arms the flag.
			if (!moveSoundPlayed) {
				audio.Play ();
				moveSoundPlayed = true;
			}

			transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
		}
		else
		{
			audio.Stop ();
			moveSoundPlayed = false;

			if (movePlatformBack)
			{
				movePlatformBack = false;
			}
            // Arrival clears Spin on every animator.
            foreach (Animator animator in animators)
            {
                animator.SetBool("Spin", false);
            }
		}
	}

	private void reversePlatform ()
	{
		if (transform.position != startingPosition)
		{
			if (!moveSoundPlayed) {
				audio.Play ();
				moveSoundPlayed = true;
			}

			transform.position = Vector3.MoveTowards(transform.position, startingPosition, moveSpeed * Time.deltaTime);
		}
		else
		{
			audio.Stop ();
			moveSoundPlayed = false;
            foreach (Animator animator in animators)
            {
                animator.SetBool("Spin", false);
            }
		}
	}
}
