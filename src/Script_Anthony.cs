using UnityEngine;
using System.Collections;

/// <summary>
/// Stage 1 boss. His minions (Script_BossTreant) are his shield: while any stands he takes no
/// damage; when the last falls his tag turns to "PlantMonster" and fireballs hurt him. He raises
/// them again after each bar he loses and frees Froggy on the last one. He has no attack of his own.
/// </summary>
public class Script_Anthony : MonoBehaviour {
	//NECESSARY OBJECTS
	private Script_LevelManager levelManager;
	private Script_Conversation conversationManager;

	//spine animation
	private Spine.Unity.SkeletonAnimation animator;

	//his minions, raised as his shield
	public GameObject[] minions;
	private int invulnerabilityPoint;
	private bool isShielded;

	//stat for animation and state
	private bool playDamagedAnimation;
	private int healthPoint;
	private int hitPoint;

	//animation time
	private float t;
	private float duration;

	//to handle which fragment it is
	public GameObject fragment;

	//the hostage he holds
	public Script_Hostage froggy;

	// Audio
	private AudioSource audio;
	private AudioClip damaged, dead, hitSound;

	void Start () {
		audio = GetComponent<AudioSource> ();
		damaged = Resources.Load<AudioClip> ("Audio/Anthony/Damage");
		dead = Resources.Load<AudioClip> ("Audio/Anthony/Dead");
		hitSound = Resources.Load<AudioClip> ("Audio/Boss/Hit");

		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager>();
		conversationManager = GameObject.Find ("Conversation").GetComponent<Script_Conversation> ();
		animator = GetComponentInChildren<Spine.Unity.SkeletonAnimation> ();

		playDamagedAnimation = false;

		// Four bars of 10 hit points each; a fragment drops on each of the first three lost
		healthPoint = 4;
		hitPoint = 10;

		t = 0;
		duration = 0.1f;

		// Shielded, with his minions hidden, until initBoss raises them
		isShielded = true;
		gameObject.tag = "Shield";
		foreach (GameObject minion in minions) {
			minion.SetActive (false);
		}

		animator.state.SetAnimation (0, "Idle", true);
	}

	public void initBoss () {
		raiseShield ();
		// the second conversation tells how to bring the shield down
		conversationManager.startConversation ();
	}

	void Update () {
		damageHandler ();
	}

	void raiseShield () {
		isShielded = true;
		gameObject.tag = "Shield";
		invulnerabilityPoint = minions.Length;
		foreach (GameObject minion in minions) {
			minion.SetActive (true);
		}
		if (invulnerabilityPoint <= 0) {
			dropShield ();
		}
	}

	void dropShield () {
		isShielded = false;
		// fireballs send their damage to a "PlantMonster"
		gameObject.tag = "PlantMonster";
	}

	//each minion that dies takes one point off his shield
	public void deductInvulnabilityPoint () {
		invulnerabilityPoint--;
		if (invulnerabilityPoint <= 0 && isShielded) {
			dropShield ();
		}
	}

	bool minionStanding () {
		foreach (GameObject minion in minions) {
			if (minion.activeSelf) {
				return true;
			}
		}
		return false;
	}

	public void triggerAttackedAnimation (int damage) {
		//the shield takes the hit
		if (isShielded) {
			return;
		}

		playDamagedAnimation = true;
		hitPoint -= damage;
		audio.PlayOneShot (hitSound, 0.6f);

		if (hitPoint <= 0) {
			healthPoint--;
			hitPoint = 10;

			//no more hits land on him until the shield is back
			isShielded = true;
			gameObject.tag = "Shield";

			if (healthPoint == 0) {
				audio.PlayOneShot (dead, 0.8f);
				Destroy (GetComponent<BoxCollider2D>());
				animator.state.SetAnimation (0, "Dead", false);

				//free the hostage and win the game
				StartCoroutine ("winGameHandler");
			} else {
				audio.PlayOneShot (damaged, 0.8f);
				Instantiate (fragment, new Vector3 (transform.position.x, transform.position.y - 0.5f, transform.position.z), fragment.transform.rotation);
				animator.state.SetAnimation (0, "Damage", false);
				animator.state.AddAnimation (0, "Idle", true, 0f);
				StartCoroutine ("raiseShieldHandler");
			}
		}
	}

	IEnumerator raiseShieldHandler () {
		yield return new WaitForSeconds (animator.skeleton.data.FindAnimation ("Damage").duration);

		//fallen minions fade out and put themselves away before they are raised again
		while (minionStanding ()) {
			yield return null;
		}

		raiseShield ();
	}

	void damageHandler () {
		if (playDamagedAnimation) {
			animator.skeleton.SetColor (Color.Lerp (Color.red, Color.white, t));

			if (t < 1.0f) {
				t += Time.deltaTime / duration;
			} else {
				t = 0.0f;
				playDamagedAnimation = false;
			}
		}
	}

	IEnumerator winGameHandler () {
		yield return new WaitForSeconds (1f);

		froggy.releaseAnimation ();
		froggy.unlockCharacter ();

		// This delay lets the hostage release play out before the level is won.
		yield return new WaitForSeconds (4f);

		levelManager.monstersKilled++;
		levelManager.winGame ();
	}
}
