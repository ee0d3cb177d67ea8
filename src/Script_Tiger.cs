using UnityEngine;
using System.Collections;

/// <summary>
/// Stage 3 boss. Fireballs hurt him (tag "PlantMonster") and touching him hurts the player. At half
/// health he stops, talks (the second conversation) and puts on mud armour (tag "FireMonster") that
/// waterballs must wash away before fireballs hurt him again. He frees Aditas on his last bar.
/// </summary>
public class Script_Tiger : MonoBehaviour {
	//NECESSARY OBJECTS
	private Script_LevelManager levelManager;
	private Script_Conversation conversationManager;
	private GameObject playerObject;

	//spine animation
	private Spine.Unity.SkeletonAnimation animator;

	//stat for animation and state
	private bool isFighting;
	private bool playDamagedAnimation;
	private bool hasMudArmour;
	private int healthPoint;
	private int hitPoint;
	private int armourPoint;
	private Color bodyColor;

	//animation time
	private float t;
	private float duration;

	//to handle which fragment it is
	public GameObject fragment;

	//the hostage he holds
	public Script_Hostage aditas;

	//set by the conversation at half health; the fight waits for it
	public bool hasFinishedConversation;

	// Audio
	private AudioSource audio;
	private AudioClip damaged, dead, enraged, hitSound;

	void Start () {
		audio = GetComponent<AudioSource> ();
		damaged = Resources.Load<AudioClip> ("Audio/Tiger/Damage");
		dead = Resources.Load<AudioClip> ("Audio/Tiger/Dead");
		enraged = Resources.Load<AudioClip> ("Audio/Tiger/Enraged");
		hitSound = Resources.Load<AudioClip> ("Audio/Boss/Hit");

		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager>();
		conversationManager = GameObject.Find ("Conversation").GetComponent<Script_Conversation> ();
		playerObject = GameObject.Find ("Player");
		animator = GetComponentInChildren<Spine.Unity.SkeletonAnimation> ();

		isFighting = false;
		playDamagedAnimation = false;
		hasMudArmour = false;
		hasFinishedConversation = false;

		// Four bars of 25 hit points each; the mud armour takes 25 more
		healthPoint = 4;
		hitPoint = 25;
		armourPoint = 0;
		bodyColor = Color.white;

		t = 0;
		duration = 0.1f;

		gameObject.tag = "PlantMonster";
		animator.state.SetAnimation (0, "Idle", true);
	}

	public void initBoss () {
		isFighting = true;
	}

	void Update () {
		damageHandler ();

		if (isFighting) {
			facePlayer ();
		}
	}

	public void triggerAttackedAnimation (int damage) {
		if (!isFighting) {
			return;
		}

		playDamagedAnimation = true;
		audio.PlayOneShot (hitSound, 0.6f);

		//waterballs wash the mud armour away first
		if (hasMudArmour) {
			armourPoint -= damage;
			if (armourPoint <= 0) {
				hasMudArmour = false;
				bodyColor = Color.white;
				gameObject.tag = "PlantMonster";
			}
			return;
		}

		hitPoint -= damage;
		if (hitPoint <= 0) {
			healthPoint--;
			hitPoint = 25;

			if (healthPoint == 0) {
				isFighting = false;
				audio.PlayOneShot (dead, 0.8f);
				Destroy (GetComponent<BoxCollider2D>());
				animator.state.SetAnimation (0, "Dead", false);

				//free the hostage and win the game
				StartCoroutine ("winGameHandler");
			} else {
				audio.PlayOneShot (damaged, 0.8f);
				Instantiate (fragment, new Vector3 (transform.position.x, transform.position.y - 0.5f, transform.position.z), fragment.transform.rotation);
				StartCoroutine ("recoverFromDamageHandler");
			}
		}
	}

	IEnumerator recoverFromDamageHandler () {
		//no hits land, and touching him does not hurt, while he recovers
		isFighting = false;
		gameObject.tag = "Untagged";
		animator.state.SetAnimation (0, "Damage", false);
		animator.state.AddAnimation (0, "Idle", true, 0f);
		yield return new WaitForSeconds (animator.skeleton.data.FindAnimation ("Damage").duration);

		//at half health he stops the fight for the conversation, then puts on mud armour
		if (healthPoint == 2 && !hasFinishedConversation) {
			conversationManager.startConversation ();
			while (!hasFinishedConversation) {
				yield return null;
			}

			audio.PlayOneShot (enraged);
			animator.state.SetAnimation (0, "Mud armour", false);
			animator.state.AddAnimation (0, "Idle", true, 0f);
			Script_CameraFunctions.Shake (1f, 0.2f);
			yield return new WaitForSeconds (animator.skeleton.data.FindAnimation ("Mud armour").duration);

			//waterballs send their damage to a "FireMonster"
			hasMudArmour = true;
			armourPoint = 25;
			bodyColor = new Color (0.6f, 0.4f, 0.2f);
			animator.skeleton.SetColor (bodyColor);
			gameObject.tag = "FireMonster";
		} else {
			gameObject.tag = "PlantMonster";
		}

		isFighting = true;
	}

	void damageHandler () {
		if (playDamagedAnimation) {
			animator.skeleton.SetColor (Color.Lerp (Color.red, bodyColor, t));

			if (t < 1.0f) {
				t += Time.deltaTime / duration;
			} else {
				t = 0.0f;
				playDamagedAnimation = false;
			}
		}
	}

	void facePlayer () {
		// A localScale.x of 1 faces left and -1 faces right
		if (transform.position.x > playerObject.transform.position.x) {
			if (transform.localScale.x != 1) {
				transform.localScale = new Vector3 (1, transform.localScale.y, transform.localScale.z);
			}
		} else if (transform.position.x < playerObject.transform.position.x) {
			if (transform.localScale.x != -1) {
				transform.localScale = new Vector3 (-1, transform.localScale.y, transform.localScale.z);
			}
		}
	}

	IEnumerator winGameHandler () {
		yield return new WaitForSeconds (1f);

		aditas.releaseAnimation ();
		aditas.unlockCharacter ();

		// This delay lets the hostage release play out before the level is won.
		yield return new WaitForSeconds (4f);

		levelManager.monstersKilled++;
		levelManager.winGame ();
	}
}
