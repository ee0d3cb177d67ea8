/*
 * Runs a boss fight as a timed state machine: each frame stateHandler counts waitTime down, and
 * when it expires the queued nextState starts a coroutine for fireballs, dashes or a damage
 * reaction, then parks itself with a very long wait. Each coroutine hands control on by writing
 * nextState and zeroing waitTime, cycling ranged attack, dash, idle and back to ranged. Hits come
 * in through triggerAttackedAnimation, which drains a 25-point pool per health point; losing a
 * point stops every coroutine and queues the Damaged state. At two health points the fight pauses
 * for a conversation and then switches to faster angry-mode attacks, and at zero the boss dies and
 * the level is won.
 */
using UnityEngine;
using System.Collections;

public class Script_CikguNoodle : MonoBehaviour {
	//NECESSARY OBJECTS
	private Script_LevelManager levelManager;
	private Script_Conversation conversationManager;
	private GameObject playerObject;
	private ParticleSystem fireParticle;
	private ParticleSystem meteorParticle;
	private TweenAlpha fierySkies;

	//spine animation
	private Spine.Unity.SkeletonAnimation animator;
	
	//stat for animation and state
	private CikguNoodleState currentState = CikguNoodleState.Idle;
	/// <summary>
	/// State applied by stateHandler once waitTime runs out; coroutines set it together with
	/// waitTime = 0 to switch on the next frame.
	/// </summary>
	private CikguNoodleState nextState;
	/// <summary>
	/// Set on each hit so that damageHandler plays the red-to-white tint until t reaches 1.
	/// </summary>
	private bool playDamagedAnimation;
	private bool isInvulnarable;
	private bool backToPosition;
	private bool dashToPosition;
	/// <summary>
	/// Health points start at 4; at 2 or below the dash, idle and attack animations switch to angry
	/// mode and the pauses between attacks get shorter.
	/// </summary>
	private int healthPoint;
	/// <summary>
	/// Damage left before the next health point is lost; it is refilled to 25 whenever it drops to
	/// zero or below.
	/// </summary>
	private int hitPoint;
	private GameObject startingPoint, dashTargetPoint;
	
	//handle state logic timing
	private float waitTime;
	
	//animation time
	private float t;
	/// <summary>
	/// Length of the hit tint in seconds, because damageHandler advances t by Time.deltaTime /
	/// duration.
	/// </summary>
	private float duration;
	
	//to handle which fragment it is
	public GameObject fragment;
	private GameObject tempFragment;
	
	//another sikosong
	public Script_Hostage siKosong;

	//to check if it is the player's first encounter with cikgu noodle. If it is, pause the fight and start conversation
	public bool hasFinishedConversation;

	// Audio
	new private AudioSource audio;
	/// <summary>
	/// Clips are loaded from Resources in Start and played with PlayOneShot, so several can
	/// overlap.
	/// </summary>
	private AudioClip damaged, dead, rangedAttackSound, meeleeAttackStart, meeleeAttackEnd, enraged, fire, fireAttack, hitSound;

	/// <summary>
	/// Scene objects are looked up by name, so ScriptContainer, Conversation, Player,
	/// CFXM3_FireRain, FierySkies and PointA must exist, and the body needs a
	/// CikguNoodleBody/CFXM3_Fireball_A child, or the chained GetComponent calls throw.
	/// </summary>
	void Start () {

		audio = GetComponent<AudioSource> ();
		damaged = Resources.Load<AudioClip> ("Audio/CikguNoodle/Damage");
		dead = Resources.Load<AudioClip> ("Audio/CikguNoodle/Dead");
		rangedAttackSound = Resources.Load<AudioClip> ("Audio/CikguNoodle/RangedAttack");
		meeleeAttackStart = Resources.Load<AudioClip> ("Audio/CikguNoodle/MeeleeAttackStart");
		meeleeAttackEnd = Resources.Load<AudioClip> ("Audio/CikguNoodle/MeeleeAttackStop");
		enraged = Resources.Load<AudioClip> ("Audio/CikguNoodle/Enraged");
		fire = Resources.Load<AudioClip> ("Audio/Object/Torch/LightUp");
		fireAttack = Resources.Load<AudioClip> ("Audio/Vanness/Fire/BigFire");
		hitSound = Resources.Load<AudioClip> ("Audio/Boss/Hit");

		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager>();
		conversationManager = GameObject.Find ("Conversation").GetComponent<Script_Conversation> ();
		playerObject = GameObject.Find ("Player");
		fireParticle = transform.Find ("CikguNoodleBody").transform.Find ("CFXM3_Fireball_A").GetComponent<ParticleSystem> ();
		meteorParticle = GameObject.Find ("CFXM3_FireRain").GetComponent<ParticleSystem> ();
		fierySkies = GameObject.Find ("FierySkies").GetComponent<TweenAlpha> ();
		animator = GetComponentInChildren<Spine.Unity.SkeletonAnimation> ();
		
		playDamagedAnimation = false;
		isInvulnarable = false;
		backToPosition = false;
		dashToPosition = false;
		
		// Four health points of 25 hit points each means 100 total damage defeats the boss.
		healthPoint = 4;
		hitPoint = 25;
		startingPoint = GameObject.Find ("PointA");

		t = 0;
		duration = 0.1f;

		hasFinishedConversation = false;
		
		animator.state.SetAnimation (0, "Idle", true);
	}

	/// <summary>
	/// Queues the first ranged attack two seconds from now; until it is called, nextState keeps its
	/// default of Idle and the boss stays idle.
	/// </summary>
	public void initBoss () {
		nextState = CikguNoodleState.RangedAttack;
		waitTime = 2;
	}
	
	/// <summary>
	/// Coroutines raise backToPosition or dashToPosition and then poll them, and the movement
	/// blocks below clear them on arrival, which resumes the waiting coroutine.
	/// </summary>
	void Update () {
		stateHandler ();
		damageHandler ();

		if (backToPosition) {
			// Only x is compared; MoveTowards at 7 units per second lands exactly on the target
			// once it is within one step, so the exact comparison eventually succeeds.
			if (transform.position.x != startingPoint.transform.position.x) {
				transform.position = Vector3.MoveTowards (transform.position, startingPoint.transform.position, 7f * Time.deltaTime);
			} else {
				backToPosition = false;
			}
		}

		if (dashToPosition) {
			if (transform.position.x != dashTargetPoint.transform.position.x) {
				transform.position = Vector3.MoveTowards (transform.position, dashTargetPoint.transform.position, 7f * Time.deltaTime);
			} else {
				dashToPosition = false;
			}
		}
	}

	/// <summary>
	/// A waitTime of 60000 works as an indefinite wait, so a state runs its handler once instead of
	/// every frame; the coroutine it starts ends the wait by zeroing waitTime.
	/// </summary>
	void stateHandler () {
		if (waitTime > 0) {
			waitTime -= Time.deltaTime;
		} else {
			currentState = nextState;
			switch (currentState) {
			case CikguNoodleState.Idle:
				if (healthPoint > 2) {
					animator.state.SetAnimation (0, "Idle", true);
				} else {
					animator.state.SetAnimation (0, "Idle(angry mode)", true);
				}
				waitTime = 60000;
				break;
			case CikguNoodleState.RangedAttack:
				rangedAttackHandler ();
				waitTime = 60000;
				break;
			case CikguNoodleState.DashAttack:
				dashHandler ();
				waitTime = 60000;
				break;
			case CikguNoodleState.Damaged:
				damagedHandler ();
				waitTime = 60000;
				break;
			default:
				break;
			}
		}
	}

	void rangedAttackHandler () {
		StartCoroutine ("rangedAttack");
	}

	/// <summary>
	/// Fires three shots toward the player, 3 seconds apart in normal mode and 1.5 in angry mode,
	/// then waits 2 more seconds before queuing the dash; in normal mode that is 3 × 3 + 2 = 11
	/// seconds.
	/// </summary>
	IEnumerator rangedAttack () {
		for (int i = 0; i < 3; i++){
			facePlayer();
			
			// Direction 1 spawns the bullet on the left, 2 on the right.
			if (playerObject.transform.position.x < transform.position.x) {
				StartCoroutine ("shootBullet", 1);
			} else {
				StartCoroutine ("shootBullet", 2);
			}
			
			if (healthPoint > 2) {
				animator.state.SetAnimation (0, "Attack", false);
				animator.state.AddAnimation (0, "Idle", true, 0f);
				yield return new WaitForSeconds(3f);
			} else {
				animator.state.SetAnimation (0, "Attack(angry mode)", false);
				animator.state.AddAnimation (0, "Idle(angry mode)", true, 0f);
				yield return new WaitForSeconds(1.5f);
			}
		}
		
		yield return new WaitForSeconds(2f);
		nextState = CikguNoodleState.DashAttack;
		waitTime = 0;
	}
	
	IEnumerator shootBullet (int shootDirection) {
		//to make sure that the animation phase complete before he's throwing the fire bullet
		audio.PlayOneShot (rangedAttackSound, 0.8f);
		// The spawn waits 40% of the Attack animation's length, even when the angry-mode attack is
		// playing.
		yield return new WaitForSeconds(animator.skeleton.data.FindAnimation ("Attack").duration * 0.4f);
		audio.PlayOneShot (fireAttack, 0.7f);
		// Each bullet spawns 2 units to the side and 0.5 below the boss, with its x scale and its
		// Fireball child's scale flipped.
		GameObject tempFireBullet = Instantiate(Resources.Load("Prefabs/Monsters/DarkForest/FireBullet")) as GameObject;
		if (shootDirection == 1) {
			tempFireBullet.transform.position = new Vector3 (transform.position.x - 2f, transform.position.y - 0.5f, transform.position.z);
		} else {
			tempFireBullet.transform.position = new Vector3 (transform.position.x + 2f, transform.position.y - 0.5f, transform.position.z);
		}
		tempFireBullet.transform.localScale = new Vector3 (-1, 1, 1);
		tempFireBullet.transform.Find ("Fireball").transform.localScale = new Vector3 (-2, 2, 1);
		
		//if he's facing left adjust the fireball angle, so it will be fired to the left
		if(transform.localScale.x == 1) {
			// A localScale.x of 1 means the boss faces left (see facePlayer), so the bullet is
			// turned 180 degrees.
			tempFireBullet.transform.eulerAngles = new Vector3 (tempFireBullet.transform.eulerAngles.x, tempFireBullet.transform.eulerAngles.y, 180);
		} else {
			tempFireBullet.transform.eulerAngles = new Vector3 (tempFireBullet.transform.eulerAngles.x, tempFireBullet.transform.eulerAngles.y, 0);
		}
	}
	
	void dashHandler () {
		StartCoroutine ("dashAttack");
	}

	/// <summary>
	/// Dashes back and forth between PointB and PointC, 3 times normally or 6 in angry mode, then
	/// returns to PointA if he is not already there.
	/// </summary>
	IEnumerator dashAttack () {
		
		//in angry mode he dashes more times
		int dashAmount = 0;
		if (healthPoint > 2) {
			dashAmount = 3;
		} else {
			dashAmount = 6;
		}
		
		for (int i = 0; i < dashAmount; i++) {
			// He heads for PointC when he stands on PointB or the player is to his right, and for
			// PointB when he stands on PointC or the player is to his left.
			if ((transform.position.x == GameObject.Find ("PointB").transform.position.x) || (transform.position.x < playerObject.transform.position.x)) {
				dashTargetPoint = GameObject.Find ("PointC");
			} else if ((transform.position.x == GameObject.Find ("PointC").transform.position.x) || (transform.position.x > playerObject.transform.position.x)) {
				dashTargetPoint = GameObject.Find ("PointB");
			}
			
			if (dashTargetPoint.transform.position.x > transform.position.x) {
				// An x scale of -1 makes him face right, toward a target with a larger x.
				transform.localScale = new Vector3 (-1, 1, 1);
			} else {
				transform.localScale = new Vector3 (1, 1, 1);
			}
			
			if (healthPoint > 2) {
				animator.state.SetAnimation (0, "Dash(loop)", true);
			} else {
				animator.state.SetAnimation (0, "Dash(angry mode loop)", true);
			}
			
			audio.PlayOneShot (meeleeAttackStart, 0.8f);
			dashToPosition = true;
			
			//wait until he reached the point he wants to go
			while (dashToPosition) {
				// Yields each frame until Update clears dashToPosition on arrival.
				yield return null;
			}
			
			Script_CameraFunctions.Shake (0.5f, 0.3f);
			
			if (healthPoint > 2) {
				animator.state.SetAnimation (0, "Dash(stop)", false);
				animator.state.AddAnimation (0, "Idle", true, 0f);
				yield return new WaitForSeconds (0.2f);
				audio.PlayOneShot (meeleeAttackEnd, 0.8f);
				// Each dash pause totals 0.2 + 2.8 = 3 seconds normally and 0.2 + 1.3 = 1.5
				// seconds in angry mode, with the stop sound after the first 0.2.
				yield return new WaitForSeconds (2.8f);
			} else {
				animator.state.SetAnimation (0, "Dash(angry mode stop)", false);
				animator.state.AddAnimation (0, "Idle(angry mode)", true, 0f);
				yield return new WaitForSeconds (0.2f);
				audio.PlayOneShot (meeleeAttackEnd, 0.8f);
				yield return new WaitForSeconds (1.3f);
			}
		}
		
		//if he's not at the starting point, he will come back
		if (transform.position.x != startingPoint.transform.position.x) {
			// After the last dash he waits a second, turns toward PointA and dashes back, again
			// waiting on the flag that Update clears.
			yield return new WaitForSeconds(1f);
			if (startingPoint.transform.position.x > transform.position.x) {
				transform.localScale = new Vector3 (-1, 1, 1);
			} else {
				transform.localScale = new Vector3 (1, 1, 1);
			}
			
			if (healthPoint > 2) {
				animator.state.SetAnimation (0, "Dash(loop)", true);
			} else {
				animator.state.SetAnimation (0, "Dash(angry mode loop)", true);
			}
			
			audio.PlayOneShot (meeleeAttackStart, 0.8f);
			backToPosition = true;
			
			//wait until he reached the point he wants to go
			while (backToPosition) {
				yield return null;
			}
		}
		
		// The Idle state runs first so its animation plays, and two seconds later the ranged
		// attack is queued again.
		nextState = CikguNoodleState.Idle;
		waitTime = 0;
		facePlayer ();
		yield return new WaitForSeconds (2f);
		nextState = CikguNoodleState.RangedAttack;
		waitTime = 0;
	}

	/// <summary>
	/// The tag is set to PlantMonster here and set back to FireMonster only at the end of recovery.
	/// A fragment is spawned on each damage, and the angry damage animation is used from the last
	/// health point on.
	/// </summary>
	void damagedHandler () {
		//turn off the collider
		gameObject.tag = "PlantMonster";
		//Stop all other animations
		animator.skeleton.SetToSetupPose ();
		if (healthPoint > 0) {
			tempFragment = Instantiate (fragment, new Vector3 (transform.position.x, transform.position.y - 0.5f, transform.position.z), fragment.transform.rotation);
		}
		
		//if the boss still have health point
		if (healthPoint > 1) {
			animator.state.SetAnimation (0, "Damage", false);
		} else {
			animator.state.SetAnimation (0, "Damage(angry mode)", false);
		}
		
		//do the blinking animation and when the time ends stop blinking
		InvokeRepeating ("damagedAnimation", 0f, 0.05f);
		StartCoroutine ("stopDamagedAnimation");
		
		StartCoroutine ("recoverFromDamageHandler");
	}
	
	/// <summary>
	/// Waits 80% of the Damage animation, runs the enrage sequence if it is due, walks back to
	/// PointA, then restores the tag and torch fire and resumes the attack cycle.
	/// </summary>
	IEnumerator recoverFromDamageHandler () {
		//only execute the ienumerator if healthpoint is still more than 0
		if (healthPoint > 0) {
			yield return new WaitForSeconds (animator.skeleton.data.FindAnimation ("Damage").duration * 0.8f);
			
			//if there is next state of animation enrage the cikgu noodle
			//pause the fight while entering angry mode
			if (healthPoint == 2  && !hasFinishedConversation) {
				conversationManager.startConversation();
				//pause the game while enrageing
				while (!hasFinishedConversation) {
					yield return null;
				}

				audio.PlayOneShot (enraged);

				animator.state.SetAnimation (0, "Power up", false);
				fierySkies.PlayForward ();

				// Simulate with restart resets the meteor system to time zero before Play, so it
				// starts fresh each time.
				meteorParticle.Simulate (0, true, true);
				meteorParticle.Play(true);

				StartCoroutine ("shakeCamera");
				yield return new WaitForSeconds (animator.skeleton.data.FindAnimation ("Power up").duration);

				// The power-up animation may leave bones posed, so they are reset before angry
				// idle begins.
				animator.skeleton.SetBonesToSetupPose ();
				animator.state.SetAnimation (0, "Idle(angry mode)", true);
			}

			if (transform.position.x != startingPoint.transform.position.x) {
				yield return new WaitForSeconds (1f);
				if (startingPoint.transform.position.x > transform.position.x) {
					transform.localScale = new Vector3 (-1, 1, 1);
				} else {
					transform.localScale = new Vector3 (1, 1, 1);
				}
				
				if (healthPoint > 2) {
					animator.state.SetAnimation (0, "Dash(loop)", true);
				} else {
					animator.state.SetAnimation (0, "Dash(angry mode loop)", true);
				}
				
				audio.PlayOneShot (meeleeAttackStart, 0.8f);
				backToPosition = true;
				
				//wait until he reached the point he wants to go
				while (backToPosition) {
					yield return null;
				}
			}

			
			//turn on the collider back
			gameObject.tag = "FireMonster";
			// He relights at the end of recovery, matching the fireParticle.Stop that
			// triggerAttackedAnimation calls when a health point is lost.
			audio.PlayOneShot (fire, 0.4f);
			fireParticle.Simulate (0, true, true);
			fireParticle.Play(true);
			
			nextState = CikguNoodleState.Idle;
			waitTime = 0;
			facePlayer ();
			yield return new WaitForSeconds (2f);

			nextState = CikguNoodleState.RangedAttack;
			waitTime = 0;
		}
	}
	
	IEnumerator shakeCamera () {
		// The shake is delayed 0.9 seconds into the power-up animation.
		yield return new WaitForSeconds(0.9f);
		Script_CameraFunctions.Shake (2f, 0.2f);
	}
	
	//handling the animation of the cikgu noodle when he's getting hit
	void damagedAnimation () {
		// Alpha values other than exactly 0 or 1 are left unchanged.
		if (animator.skeleton.a == 1) {
			animator.skeleton.a = 0;
		} else if (animator.skeleton.a == 0) {
			animator.skeleton.a = 1;
		}
	}
	
	IEnumerator stopDamagedAnimation () {
		yield return new WaitForSeconds (1f);
		CancelInvoke ("damagedAnimation");
		// Makes sure he ends visible if the blinking stopped while the alpha was 0.
		if (animator.skeleton.a == 0) {
			animator.skeleton.a = 1;
		}
	}

	/// <summary>
	/// Lerps the skeleton color from red to white; with duration 0.1 at 60 fps, t grows about 0.167
	/// per frame and the tint ends after about six frames, when t resets to 0.
	/// </summary>
	void damageHandler () {
		if (playDamagedAnimation) {	
			animator.skeleton.SetColor (Color.Lerp (Color.red, Color.white, t));

			if (t < 1.0f) {
				t += Time.deltaTime / duration;
			} else if (t >= 1.0f) {
				t = 0.0f;
				playDamagedAnimation = false;
			}
		}
	}
	
	/// <summary>
	/// Any damage beyond the remaining hit points is discarded: from 25, three hits of 10 leave 15,
	/// then 5, then -5, which costs one health point and refills the pool to exactly 25.
	/// </summary>
	public void triggerAttackedAnimation (int damage) {
		playDamagedAnimation = true;
		hitPoint -= damage;
		audio.PlayOneShot (hitSound, 0.6f);
		//while the monster's hp reaches 0
		if (hitPoint <= 0) {
			//stop firing the fireball
			StopAllCoroutines ();
			// StopAllCoroutines has already cut off any attack, dash or recovery in progress, so
			// the torch fire goes out too until recovery relights it.
			fireParticle.Stop(true);
			
			//every time the monster is getting hit it will stop everything
			if (dashToPosition) {
				// Clearing the flag stops the dash movement where it is; a damaged boss walks back
				// to PointA during recovery.
				dashToPosition = false;
			}
			
			healthPoint--;
			hitPoint = 25;
			
			//for the last one, so it will just simply do death animation
			if (healthPoint == 0) {
				audio.PlayOneShot (dead, 0.8f);
				fireParticle.Stop(true);
				if (meteorParticle.isPlaying) {
					meteorParticle.Stop (true);
				}
				// Removing the collider stops further hits while the death sequence plays.
				Destroy (GetComponent<BoxCollider2D>());
				fierySkies.PlayReverse ();
				animator.state.SetAnimation (0, "Dead", false);

				//fade to black and win the game
				StartCoroutine ("winGameHandler");
			} else {
				audio.PlayOneShot (damaged, 0.8f);
				//if it still has healthpoint, it will go to damaged state
				nextState = CikguNoodleState.Damaged;
				waitTime = 0;
			}
		}
	}
	
	/// <summary>
	/// An x scale of 1 faces left and -1 faces right; if his x equals the player's, the facing is
	/// left as it was.
	/// </summary>
	void facePlayer () {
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

	/// <summary>
	/// One second after death the hostage is released and unlocked, and four seconds later the kill
	/// is counted and the level is won.
	/// </summary>
	IEnumerator winGameHandler () {
		yield return new WaitForSeconds(1f);

		//release sikosong animation in last position
		siKosong.releaseAnimation ();
		siKosong.unlockCharacter ();
		
		yield return new WaitForSeconds (4f);
		
		levelManager.monstersKilled++;
		levelManager.winGame ();
	}

	/// <summary>
	/// Idle is the first member, so an unset nextState starts as Idle.
	/// </summary>
	private enum CikguNoodleState {Idle, Damaged, RangedAttack, DashAttack}
}
