/*
 * Fires a small projectile from the player when asked. shootProjectile proceeds only once the
 * level has started and the player controller's nextShot time has passed. It picks the fire or
 * water prefab, animator and sound from the controller's currentMode string. The projectile's
 * rotation and spawn point come from the sign of the player's horizontal scale. Each shot moves
 * the controller's nextShot forward by its firingRate, so the shot interval is stored on the
 * controller. Start must run before any shot, since it finds the level manager, audio source,
 * clips and player object by name.
 */
using UnityEngine;

public class Script_Attack : MonoBehaviour
{
	private Script_LevelManager levelManager;
	private GameObject Player;
	private AudioSource attackAudio;
	private AudioClip fireAttackClip;
	private AudioClip waterAttackClip;

	// Use this for initialization
	void Start ()
	{
		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager> ();
		attackAudio = GetComponent<AudioSource> ();
		fireAttackClip = Resources.Load<AudioClip> ("Audio/Vanness/Fire/BigFire");
		waterAttackClip = Resources.Load<AudioClip> ("Audio/Vanness/Water/BigWater");
		Player = GameObject.Find ("Player");
	}

	// Shoot prefab projectile
	public void shootProjectile ()
	{
		// nextShot is written at the end of this block; e.g. with firingRate 0.5, a shot at t=3.0
		// blocks further shots until Time.time passes 3.5.
		if (levelManager.gameStart && Time.time > Player.GetComponent<Script_PlayerController> ().nextShot) {

			GameObject bullet = null;

			if (Player.GetComponent<Script_PlayerController> ().currentMode == "fireMode") {
				GameObject.Find ("Fire").GetComponent<Animator> ().SetTrigger ("Shooting");
				bullet = Instantiate (Resources.Load ("Prefabs/Characters/Vanness/FireProjectile")) as GameObject;
				attackAudio.PlayOneShot (fireAttackClip, 0.2f);
			} else if (Player.GetComponent<Script_PlayerController> ().currentMode == "waterMode") {
				GameObject.Find ("Water").GetComponent<Animator> ().SetTrigger ("Shooting");
				bullet = Instantiate (Resources.Load ("Prefabs/Characters/Vanness/WaterProjectile")) as GameObject;
				attackAudio.PlayOneShot (waterAttackClip, 0.1f);
			}

			// The controller sets the x scale to 1 when facing right and -1 when facing left, so
			// facing right gives z rotation 0 and facing left turns the projectile 180 degrees.
			if (Player.transform.localScale.x > 0) {
				bullet.transform.eulerAngles = new Vector3 (bullet.transform.eulerAngles.x, bullet.transform.eulerAngles.y, 0);
			} else {
				bullet.transform.eulerAngles = new Vector3 (bullet.transform.eulerAngles.x, bullet.transform.eulerAngles.y, 180);
			}

			// Spawn bullet slightly in front of player depending on which direction player is facing
			if (Player.transform.localScale.x == 1f) {
				// Spawns 0.3 units ahead of the player and 0.1 below; any x scale other than
				// exactly 1 takes the left-hand offset.
				bullet.transform.position = new Vector3 (Player.transform.position.x + 0.3f, Player.transform.position.y - 0.1f, Player.transform.position.z);
			} else {
				bullet.transform.position = new Vector3 (Player.transform.position.x - 0.3f, Player.transform.position.y - 0.1f, Player.transform.position.z);
			}

			// Shooting after has at least fired rate since last shot
			Player.GetComponent<Script_PlayerController> ().nextShot = Time.time + Player.GetComponent<Script_PlayerController> ().firingRate;
		}
	}
}
