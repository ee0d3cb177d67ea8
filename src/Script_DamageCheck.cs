/*
 * Applies contact damage to the player. Trigger entry, and every stay step, with an object whose
 * tag contains "Monster" or equals "Damager" goes to damageHandler. That method pushes the
 * player's parent body away from the hitter, has the controller play its hurt response, and asks
 * the level manager to remove health. A two-second window after each hit ignores further contact.
 */
using UnityEngine;

public class Script_DamageCheck : MonoBehaviour
{
	private Script_LevelManager levelManager;
	private Script_HealthUI healthManager;
	private Rigidbody2D playerRigidBody2D;
	private Script_PlayerController player;

	/// <summary>
	/// Seconds of protection after a hit; lastDamagedTime holds the time until which damage is
	/// ignored, not the time of the last hit.
	/// </summary>
	private float damageDelay;
	private float lastDamagedTime;

	// Use this for initialization
	void Start ()
	{
		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager> ();
		healthManager = GameObject.Find ("Health").GetComponent<Script_HealthUI> ();
		playerRigidBody2D = transform.parent.GetComponent<Rigidbody2D> ();
		player = transform.parent.GetComponentInChildren<Script_PlayerController> ();
		lastDamagedTime = 0f;
		damageDelay = 2f;
	}

	// Monster or damager hits the player
	void OnTriggerEnter2D (Collider2D hit)
	{
		if (hit.gameObject.tag.Contains ("Monster") || hit.gameObject.tag == "Damager") {
			damageHandler (hit);
		}
	}

	// Monster or damger colliding with player
	void OnTriggerStay2D (Collider2D hit)
	{
		// If the tag contains monster
		if (hit.gameObject.tag.Contains ("Monster") || hit.gameObject.tag == "Damager") {
			damageHandler (hit);
		}
	}

	void damageHandler (Collider2D hit)
	{
		// Stay events repeat every physics step, so this gate limits damage: a hit at t=5 sets
		// lastDamagedTime to 7, and contact before then does nothing. No damage is applied once
		// health is zero.
		if (Time.time > lastDamagedTime && healthManager.healthPoint > 0) {
			// Add a kick back
			if (hit.transform.position.x > player.transform.position.x) {
				// Pushes left when the hitter is to the player's right, and right otherwise,
				// including when both share the same x.
				playerRigidBody2D.AddForce (Vector2.left * 1800f, ForceMode2D.Force);
			} else {
				playerRigidBody2D.AddForce (Vector2.right * 1800f, ForceMode2D.Force);
			}

			player.triggerAttacked ();
			levelManager.deductHP ();
			lastDamagedTime = Time.time + damageDelay;
		}
	}

}
