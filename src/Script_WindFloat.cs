using UnityEngine;

/// <summary>
/// Slows the player's fall to a steady rate while the float button is held in the air.
/// </summary>
public class Script_WindFloat : MonoBehaviour {

	private GameObject player;

	private Script_PlayerController playerController;
    private Rigidbody2D playerRigidBody2D;

	private AudioSource audio;
	private AudioClip floatAudio;

	public bool floatButtonHeld;

    void Start () {

		audio = GetComponent<AudioSource>();
		floatAudio = Resources.Load<AudioClip>("Audio/Vanness/Wind/Float");

        player = GameObject.Find ("Player");
        playerController = player.GetComponent<Script_PlayerController>();
        playerRigidBody2D = player.GetComponent<Rigidbody2D>();

		floatButtonHeld = false;
		

    }

	void FixedUpdate () {

		if (floatButtonHeld) {

			// Check to see if the player is falling before starting the float method in the PlayerController
			if (playerRigidBody2D.velocity.y < 0.0f) {

				// Checks to see if the player not already floating
				if (playerController.animator.GetBool ("Float") == false) {
					playerController.animator.SetBool ("Float", true);
				}


				// Min and max are both -2.5, so this pins fall speed to exactly 2.5 down
				// regardless of current speed.
				playerRigidBody2D.velocity = new Vector2(playerRigidBody2D.velocity.x, Mathf.Clamp(playerRigidBody2D.velocity.y, -2.5f, -2.5f));

			}

		}

	}

    // On Button Hold
    public void floatButtonHold()
    {
		// Checks to see if the player isn't grounded
        if (!playerController.grounded)
        {

			// Plays the float sound once per hold, not on every repeated hold event.
			if(!floatButtonHeld){
				audio.clip = floatAudio;
				audio.Play();
			}

			floatButtonHeld = true;

        }
    }

    // On Button Release
    public void floatButtonReleased()
    {
		// Release always stops audio and clears Float, even if the hold started on the ground.
		audio.Stop();
		floatButtonHeld = false;

        // Causes the animator to end in falling state
        playerController.animator.SetBool ("Float", false);

    }



}
