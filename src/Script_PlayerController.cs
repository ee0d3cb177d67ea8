/*
 * Drives the player character: running and jumping through rigidbody velocity, switching between
 * normal, fire, water and wind forms by activating child form objects, the charge-and-release big
 * attack, hurt responses, and the power-up button panel. Button handlers and desktop keys mostly
 * set state (moveVelocity, jumpPressed, directionPressed), and FixedUpdate applies velocity, runs
 * the ground check and performs jumps. Form changes, reverts and hurt reactions are timed by
 * coroutines that clear their animation flags when done. While any of those flags is set, movement
 * input is refused but the held direction is remembered. currentMode is a plain string that
 * Script_Attack also reads to choose projectiles.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class Script_PlayerController : MonoBehaviour
{
	private Script_Conversation conversationManager;

	[Tooltip ("The starting point of the player")]
	public GameObject startingPoint;
	private GameObject joystick;
	private GameObject fireShootButton;
	private GameObject windFloatButton;
	private GameObject earthPunchButton;
	/// <summary>
	/// Each form is a separate child object with its own animator and skeleton; the form named by
	/// currentMode is the one switched on, and setAnimator is re-run after every switch.
	/// </summary>
	public GameObject normalMode;
	public GameObject fireMode;
	public GameObject waterMode;
	public GameObject windMode;
	/// <summary>
	/// Although public, Start overwrites it through findAndHideObjects with the scene object of
	/// this name.
	/// </summary>
	public GameObject powerUpButtonCooldown;
	private GameObject powerUps;
	/// <summary>
	/// True while the power-up panel is open or opening; togglePowerUps uses it to choose between
	/// showing and hiding, and hidePowerUps clears it.
	/// </summary>
	private bool powerUpPressed;

	public float firingRate;
	/// <summary>
	/// Earliest Time.time for the next small shot; Script_Attack checks and advances it.
	/// </summary>
	public float nextShot;
	/// <summary>
	/// "Right", "Left" or "None"; stored even when movement is refused, so
	/// checkMovementButtonsPressedAfterAnimation can resume the run later.
	/// </summary>
	public string directionPressed;
	public float moveSpeed;
	/// <summary>
	/// Horizontal velocity applied on every FixedUpdate: zero stands still, plus or minus moveSpeed
	/// runs.
	/// </summary>
	public float moveVelocity;
	public float jumpHeight;
	public Transform groundCheck;
	public float groundCheckRadius;
	public LayerMask whatIsGround;
	/// <summary>
	/// Gates the ground check, since grounded is recomputed only while this is true; it is never
	/// assigned within this class.
	/// </summary>
	public bool isAbovePlatform;
	public bool grounded;
	private bool jumpPressed;
	/// <summary>
	/// Allows one extra mid-air jump in wind form; cleared on every grounded physics step.
	/// </summary>
	private bool doubleJumped;
	public Animator animator;
	private Spine.Unity.SkeletonAnimator skeletonAnimator;
	/// <summary>
	/// Holds "normalMode", "fireMode", "waterMode" or "windMode" and is compared by exact string
	/// throughout.
	/// </summary>
	public string currentMode;
	public bool transformingAnimation;
	private bool aimingAnimation;
	private bool revertingAnimation;
	private bool attackingAnimation;
	private bool attackedAnimation;
	private Script_LevelManager levelManager;

	[SerializeField] private ParticleSystem fireAimingEffect;
	[SerializeField] private ParticleSystem fireTransformingEffect;
	[SerializeField] private ParticleSystem fireRevertingEffect;
	[SerializeField] private ParticleSystem waterAimingEffect;
	[SerializeField] private ParticleSystem waterTransformingEffect;
	[SerializeField] private ParticleSystem waterRevertingEffect;
	[SerializeField] private ParticleSystem windTransformingEffect;
	[SerializeField] private ParticleSystem windRevertingEffect;

	// Audio
	private AudioClip jumpAudioClip;
	private AudioClip jump2AudioClip;
	private AudioClip damagedAudioClip;
	private AudioClip chargeAudioClip;
	private AudioClip bigAttackAudioClip;
	private AudioClip powerReadyClip;

	private AudioClip fireTransformClip;
	private AudioClip bigFireClip;
	private AudioClip waterTransformClip;
	private AudioClip bigWaterClip;
	private AudioClip windTransformClip;

	private AudioClip revertAudioClip;

	private AudioSource playerAudio;
	/// <summary>
	/// Keeps the charge sound from replaying on repeated triggerAiming calls; cleared at the end of
	/// revertingHandler.
	/// </summary>
	private bool playedChargeSound;

	// Tutorial animation
	public bool fireModeTutorialDone;
	/// <summary>
	/// These flags decide whether elementChangeHandler starts a conversation in each stage's first
	/// level; Start sets them false and nothing in this class sets them true.
	/// </summary>
	public bool waterModeTutorialDone;
	public bool windModeTutorialDone;

	public GameObject[] hidePowerModeButton;

	private Rigidbody2D playerRigidBody;

	// Use this for initialization
	void Start ()
	{
		// setAnimator runs first because later code uses animator, and findAndHideObjects must run
		// while the UI objects are still active, since GameObject.Find does not return inactive
		// objects.
		setAnimator ();
		findAndHideObjects ();
		powerUpPressed = false;
		jumpPressed = false;
		revertingAnimation = false;
		aimingAnimation = false;
		attackingAnimation = false;
		attackedAnimation = false;
		currentMode = "normalMode";
		attackingAnimation = false;
		transformingAnimation = false;

		fireModeTutorialDone = false;
		waterModeTutorialDone = false;
		windModeTutorialDone = false;

		directionPressed = "None";
		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager> ();

		// Scenes without a "Conversation" object leave conversationManager null, which the
		// movement handlers allow for.
		if (GameObject.Find ("Conversation") != null) {
			conversationManager = GameObject.Find ("Conversation").GetComponent<Script_Conversation> (); 
		}

		playerAudio = GetComponent<AudioSource> ();
		jumpAudioClip = Resources.Load<AudioClip> ("Audio/Vanness/Jump");
		jump2AudioClip = Resources.Load<AudioClip> ("Audio/Vanness/Jump2");
		damagedAudioClip = Resources.Load<AudioClip> ("Audio/Vanness/Damaged");
		chargeAudioClip = Resources.Load<AudioClip> ("Audio/Vanness/Charge");
		bigAttackAudioClip = Resources.Load<AudioClip> ("Audio/Vanness/BigAttack");
		powerReadyClip = Resources.Load<AudioClip> ("Audio/Vanness/PowerReady");
		// The transform and big-attack clips for fire load the same asset, as do the two water
		// clips.
		fireTransformClip = Resources.Load<AudioClip> ("Audio/Vanness/Fire/BigFire");
		bigFireClip = Resources.Load<AudioClip> ("Audio/Vanness/Fire/BigFire");
		waterTransformClip = Resources.Load<AudioClip> ("Audio/Vanness/Water/BigWater");
		bigWaterClip = Resources.Load<AudioClip> ("Audio/Vanness/Water/BigWater");
		windTransformClip = Resources.Load<AudioClip> ("Audio/Vanness/Wind/BigWind");
		revertAudioClip = Resources.Load<AudioClip> ("Audio/Vanness/Revert");

		playerRigidBody = GetComponent<Rigidbody2D> ();
	}

	/// <summary>
	/// Caches the mobile controls and the power-up panel, then hides them; the form-change code
	/// shows them again. If any Find returns null, the following SetActive call throws.
	/// </summary>
	void findAndHideObjects() {
		powerUps = GameObject.Find ("PowerUps");
		powerUps.SetActive (false);

		joystick = GameObject.Find ("Joystick");
		joystick.SetActive (false);

		fireShootButton = GameObject.Find ("Button_FireShoot");
		fireShootButton.SetActive (false);

		windFloatButton = GameObject.Find ("Button_WindFloat");
		windFloatButton.SetActive (false);

		earthPunchButton = GameObject.Find ("Button_EarthPunch");
		earthPunchButton.SetActive (false);

		powerUpButtonCooldown = GameObject.Find ("Button_PowerUpCooldown");
		powerUpButtonCooldown.SetActive (false);
	}
		
	void FixedUpdate ()
	{
		// Horizontal speed comes only from moveVelocity and overrides what physics produced, while
		// the vertical speed is kept so gravity and jumps still act.
		playerRigidBody.velocity = new Vector2 (moveVelocity, playerRigidBody.velocity.y);

		// Only do the ground check for platform the player lands on
		if (playerRigidBody.velocity.y <= 0.1f && isAbovePlatform == true) {
			// While rising faster than 0.1, the last grounded value is kept, so a jump that just
			// set it false is not undone by the circle still overlapping the ground.
			grounded = Physics2D.OverlapCircle (groundCheck.position, groundCheckRadius, whatIsGround);
		}
			
		if (grounded) {

			// When the player lands, turn off the jump animation
			if (animator.GetBool ("Jumping")) {
				animator.SetBool ("Jumping", false); 
				jumpPressed = false;
			}

			// Reset the wind float animation if the player press the jump button while the float button is held down
			if (currentMode == "windMode" && animator.GetBool ("Float")) {
				animator.SetBool ("Float", false); 
			}

			doubleJumped = false;

		} else {
			
			// Falling faster than 1 unit per second off the ground shows the jump pose, so walking
			// off a ledge also plays it.
			if (GetComponent<Rigidbody2D> ().velocity.y < -1f) {
				animator.SetBool ("Jumping", true); 
			}
		
		}

		// The UI only sets jumpPressed; the jump happens here on the physics step.
		if (jumpPressed == true) {
			Jump ();
		}

		// Key commands for desktop testing
		// Space
		if (Input.GetKeyDown (KeyCode.Space)) {
			jumpButtonPressed ();
		}
		// Right key
		if (Input.GetKeyDown (KeyCode.RightArrow)) {
			// The direction is recorded even when the run is refused, matching the on-screen
			// buttons.
			directionPressed = "Right";

			// Only run down the platform if the game has started and the player is not attacking or transforming
			if (levelManager.gameStart == true && !attackingAnimation && !transformingAnimation && !aimingAnimation && !attackedAnimation) {
				moveVelocity = moveSpeed;
				animator.SetBool ("Moving", true); 
				transform.localScale = new Vector3 (1f, 1f, 1f);
			}
			
		}
		// Left key
		if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			directionPressed = "Left";

			// Only run down the platform if the game has started and the player is not attacking or transforming
			if (levelManager.gameStart == true && !attackingAnimation && !transformingAnimation && !aimingAnimation && !attackedAnimation) {
				moveVelocity = -moveSpeed;
				animator.SetBool ("Moving", true); 
				transform.localScale = new Vector3 (-1f, 1f, 1f);
			}
			
		}
		// On up
		if (Input.GetKeyUp (KeyCode.RightArrow) || Input.GetKeyUp (KeyCode.LeftArrow)) {
			directionButtonsReleased ();
		}
			
		// Move player to starting point if player goes below y -10
		if (transform.localPosition.y < -10f) {
			// A fall below y -10 puts the player back at the start point and counts as damage:
			// health is deducted and the level manager is told.
			transform.localPosition = startingPoint.transform.localPosition;
			levelManager.deductHP ();
			levelManager.playerFell ();

			// IsInvoking keeps to one flashing cycle if a fall happens while one is already
			// running.
			if (!IsInvoking ("damagedAnimation")) {
				InvokeRepeating ("damagedAnimation", 0f, 0.05f);
				StartCoroutine ("stopDamagedAnimation");
			}
		}
	}

	// Reset animator
	void setAnimator ()
	{
		// GetComponentInChildren skips inactive children, so this must be called after the new
		// form object is switched on and the old one off, or it finds the old form's components.
		animator = GetComponentInChildren<Animator> ();
		skeletonAnimator = GetComponentInChildren<Spine.Unity.SkeletonAnimator> ();
		// Once set, player disappear, so need to just increase alpha
		if (skeletonAnimator.skeleton.a == 0) {
			skeletonAnimator.skeleton.a = 1; 
		}
	}
		
	// R L and jump buttons are not used when attacking or transforming
	// Jump button
	public void jumpButtonPressed ()
	{
		// conversationManager is assigned only when a "Conversation" object exists.
		if (levelManager.gameStart && !attackingAnimation && !transformingAnimation && !attackedAnimation && !aimingAnimation && (conversationManager == null || !conversationManager.stopAllMovements)) {
			jumpPressed = true;
		}
	}

	// Left button
	public void leftButtonPressed ()
	{
		// The direction is stored unconditionally; the run itself is refused before the game
		// starts, while any animation flag is set, or while a conversation stops movement.
		directionPressed = "Left";
		if (levelManager.gameStart && !attackingAnimation && !transformingAnimation && !aimingAnimation && !attackedAnimation && (conversationManager == null || !conversationManager.stopAllMovements)) {
			moveVelocity = -moveSpeed;
			animator.SetBool ("Moving", true); 
			// A negative x scale mirrors the character to face left; Script_Attack reads this sign
			// to aim and place shots.
			transform.localScale = new Vector3 (-1f, 1f, 1f);
		}
	}

	// Right button
	public void rightButtonPressed ()
	{
		directionPressed = "Right";
		if (levelManager.gameStart && !attackingAnimation && !transformingAnimation && !aimingAnimation && !attackedAnimation && (conversationManager == null || !conversationManager.stopAllMovements)) {
			moveVelocity = moveSpeed;
			animator.SetBool ("Moving", true); 
			transform.localScale = new Vector3 (1f, 1f, 1f);
		}
	}

	// Left Right buttons on up
	public void directionButtonsReleased ()
	{
		// Clearing the direction also means no run resumes when the current animation ends.
		directionPressed = "None";
		stopPlayerMovement ();
	}

	// Fire element pressed
	public void fireElementButtonPressed ()
	{
		// Choosing the current form does nothing. The order is: stop running, hide the shooting
		// controls, turn off the old form object, turn on the fire form, rebind the animator, then
		// start elementChangeHandler, which brings controls back after 0.6 s.
		if (levelManager.gameStart && currentMode != "fireMode") {
		
			stopPlayerMovement ();	

			// The joystick and shoot button stay hidden until elementChangeHandler shows them
			// again.
			if (joystick.activeSelf) {
				joystick.SetActive (false);
				fireShootButton.SetActive (false);
			}

			// Set attack to false if the previous attack animation was damaged
			if (attackedAnimation) {
				// Clears a pending hurt state here instead of waiting for attackedAnimationHandler
				// to clear it.
				attackedAnimation = false; 
			}

			// Only the previous form's object is turned off, chosen by currentMode; leaving wind
			// form also hides the float button.
			if (currentMode == "waterMode") {
				waterMode.SetActive (false);
			} else if (currentMode == "windMode") {
				windFloatButton.SetActive (false);
				windMode.SetActive (false);
			} else if (currentMode == "normalMode") {
				normalMode.SetActive (false);
			}

			playerAudio.PlayOneShot (fireTransformClip, 0.7f);
			fireMode.SetActive (true);
			currentMode = "fireMode";
			// Must follow SetActive(true) above, since setAnimator searches active children only.
			setAnimator ();

			// Set before the coroutine starts so input stays blocked through the whole 0.6 s wait.
			transformingAnimation = true;
			StartCoroutine ("elementChangeHandler");

			// fire transforming effect for 0.6 sec
			if (!fireTransformingEffect.isPlaying) {
				// Simulate with restart true rewinds the effect to time zero, so Play starts it
				// from the beginning.
				fireTransformingEffect.Simulate (0f, true, true);
				fireTransformingEffect.Play (true);
			}

			// Keep power ups hidden during the first stage fire tutorial
			if (SceneManager.GetActiveScene ().name != "Scene_Stage1_Level1" || fireModeTutorialDone == true) {
				
				// Outside the first fire level, or once its tutorial is done, the cooldown button
				// is shown and started, and the panel is toggled: closed if open, opened
				// otherwise.
				powerUpButtonCooldown.SetActive (true);
				powerUpButtonCooldown.GetComponent<Script_PowerUpCooldown> ().startCooldown ();

				// Hide power up once transformed
				togglePowerUps ();

			}
		}
	}

	// Water element pressed
	public void waterElementButtonPressed ()
	{
		// Follows the fire handler's sequence, except that the cooldown flag
		// powerUpButtonCooledDown is cleared directly instead of calling startCooldown, and there
		// is no tutorial exception.
		if (levelManager.gameStart && currentMode != "waterMode") {

			stopPlayerMovement ();	

			if (joystick.activeSelf) {
				joystick.SetActive (false);
				fireShootButton.SetActive (false);
			}

			// Set attack to false if the previous attack animation was damaged
			if (attackedAnimation) {
				attackedAnimation = false; 
			}

			if (currentMode == "fireMode") {
				fireMode.SetActive (false);
			} else if (currentMode == "windMode") {
				windFloatButton.SetActive (false);
				windMode.SetActive (false);
			} else if (currentMode == "normalMode") {
				normalMode.SetActive (false);
			}

			playerAudio.PlayOneShot (waterTransformClip, 0.5f);

			waterMode.SetActive (true);
			currentMode = "waterMode";
			setAnimator ();

			transformingAnimation = true;
			StartCoroutine ("elementChangeHandler");

			// water transforming effect for 0.6 sec
			if (!waterTransformingEffect.isPlaying) {
				waterTransformingEffect.Simulate (0f, true, true);
				waterTransformingEffect.Play (true);
			}

			powerUpButtonCooldown.SetActive (true);
			powerUpButtonCooldown.GetComponent<Script_PowerUpCooldown> ().powerUpButtonCooledDown = false;

			// Hide power up once transformed
			togglePowerUps (); 
		}
	}
		
	// Wind element pressed
	public void windElementButtonPressed ()
	{
		// Follows the water handler's sequence; when elementChangeHandler finishes, wind form
		// shows the float button instead of the joystick and shoot button.
		if (levelManager.gameStart && currentMode != "windMode") {

			stopPlayerMovement ();

			if (joystick.activeSelf) {
				joystick.SetActive (false);
				fireShootButton.SetActive (false);
			}

			// Set attack to false if the previous attack animation was damaged
			if (attackedAnimation) {
				attackedAnimation = false; 
			}

			if (currentMode == "fireMode") {
				fireMode.SetActive (false);
			} else if (currentMode == "waterMode") {
				waterMode.SetActive (false);
			} else if (currentMode == "normalMode") {
				normalMode.SetActive (false);
			}

			playerAudio.PlayOneShot (windTransformClip, 0.7f);

			windMode.SetActive (true);
			currentMode = "windMode";
			setAnimator ();

			transformingAnimation = true;
			StartCoroutine ("elementChangeHandler");

			// wind transforming effect for 0.6 sec
			if (!windTransformingEffect.isPlaying) {
				windTransformingEffect.Simulate (0f, true, true);
				windTransformingEffect.Play (true);
			}

			powerUpButtonCooldown.SetActive (true);
			powerUpButtonCooldown.GetComponent<Script_PowerUpCooldown> ().powerUpButtonCooledDown = false;

			// Hide power up once transformed
			togglePowerUps (); 
		}
	}

	// Common routines after transformation
	IEnumerator elementChangeHandler ()
	{
		// currentMode is read after the wait, so if the form changed again in between, the newer
		// form's controls appear.
		yield return new WaitForSeconds (0.6f); 
		if (currentMode == "fireMode") {

			if (fireTransformingEffect.isPlaying) {
				fireTransformingEffect.Stop (true);
			}

			// Fire and water forms both bring back the joystick and the shoot button.
			joystick.SetActive (true);
			fireShootButton.SetActive (true);

		} else if (currentMode == "waterMode") {

			if (waterTransformingEffect.isPlaying) {
				waterTransformingEffect.Stop (true);
			}

			joystick.SetActive (true);
			fireShootButton.SetActive (true);

		} else if (currentMode == "windMode") {

			if (windTransformingEffect.isPlaying) {
				windTransformingEffect.Stop (true);
			}

			windFloatButton.SetActive (true);

		} else if (currentMode == "earthMode") {
		}

		// && binds tighter than ||, so each line pairs one stage's first level with that stage's
		// tutorial flag; in those scenes conversationManager must exist.
		if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level1" && fireModeTutorialDone == false ||
		    SceneManager.GetActiveScene ().name == "Scene_Stage2_Level1" && waterModeTutorialDone == false ||
		    SceneManager.GetActiveScene ().name == "Scene_Stage3_Level1" && windModeTutorialDone == false) {
			conversationManager.startConversation ();
		}
		// Resumes running in the held direction before input is unblocked on the next line.
		checkMovementButtonsPressedAfterAnimation ();
		transformingAnimation = false;
	}

	// Earth element pressed
	public void earthElementButtonPressed ()
	{
	}

	// Trigger character back to normal mode
	public void triggerNormalModeRevert (float angle)
	{
		// Stops any player movement when aiming
		stopPlayerMovement ();

		// Stop charging effect first
		if (currentMode == "fireMode") {
			if (fireAimingEffect.isPlaying) {
				fireAimingEffect.Stop (true);
			}
			// The projectile leaves after 0.4 s, while the form change back happens 1.5 s after
			// this call (1.2 s plus 0.3 s in revertingHandler), so currentMode still names the
			// element when the projectile is chosen.
			StartCoroutine (spawnBigProjectile (angle));
		} else if (currentMode == "waterMode") {
			if (waterAimingEffect.isPlaying) {
				waterAimingEffect.Stop (true);
			}
			StartCoroutine (spawnBigProjectile (angle));
		}

		// Disable joystick and joystick button
		// Wind float should also stop once thrown
		animator.SetBool ("TransformRevert", true);
		// Wind form only loses its float button; fire and water end aiming, block input as
		// attacking until revertToNormalMode, and hide their shooting controls.
		if (currentMode != "windMode") {
			attackingAnimation = true;
			aimingAnimation = false;
			animator.SetBool ("Aiming", false);
			joystick.SetActive (false);
			fireShootButton.SetActive (false);
		} else {
			windFloatButton.SetActive (false);
		}

		revertingAnimation = true;
		// Started by name, so StopCoroutine with the same name can cancel it.
		StartCoroutine ("revertingHandler");
	}

	// Handles animation for reverting to normal state
	IEnumerator revertingHandler ()
	{
		yield return new WaitForSeconds (1.2f); 
		playerAudio.PlayOneShot (revertAudioClip);

		if (currentMode == "fireMode") {
			if (!fireRevertingEffect.isPlaying) {
				fireRevertingEffect.Simulate (0f, true, true);
				fireRevertingEffect.Play (true);
			}
		} else if (currentMode == "waterMode") {
			if (!waterRevertingEffect.isPlaying) {
				waterRevertingEffect.Simulate (0f, true, true);
				waterRevertingEffect.Play (true);
			}
		} else if (currentMode == "windMode") {
			if (!windRevertingEffect.isPlaying) {
				windRevertingEffect.Simulate (0f, true, true);
				windRevertingEffect.Play (true);
			}
		}

		yield return new WaitForSeconds (0.3f);

		if (currentMode == "fireMode") {
			if (fireRevertingEffect.isPlaying) {
				fireRevertingEffect.Stop (true);
			}
		} else if (currentMode == "waterMode") {
			if (waterRevertingEffect.isPlaying) {
				waterRevertingEffect.Stop (true);
			}
		} else if (currentMode == "windMode") {
			if (windRevertingEffect.isPlaying) {
				windRevertingEffect.Stop (true);
			}
		} 

		// revertToNormalMode clears attackingAnimation, so movement input is accepted again from
		// this point.
		revertToNormalMode ();
		revertingAnimation = false;

		// Lets the charge sound play again on the next aim.
		playedChargeSound = false;
			
	}

	// Spawn big projectile
	IEnumerator spawnBigProjectile(float angle) {

		// In normal or wind form no prefab is chosen and bullet stays null.
		yield return new WaitForSeconds (0.4f); 
		GameObject bullet = null;
		playerAudio.PlayOneShot (bigAttackAudioClip, 0.7f);

		if (currentMode == "fireMode") {
			playerAudio.PlayOneShot (bigFireClip);
			bullet = Instantiate (Resources.Load ("Prefabs/Characters/Vanness/FireProjectileBig")) as GameObject;
		} else if (currentMode == "waterMode") {
			playerAudio.PlayOneShot (bigWaterClip, 0.6f);
			bullet = Instantiate (Resources.Load ("Prefabs/Characters/Vanness/WaterProjectileBig")) as GameObject;
		}

		// Keeps the prefab's x and y rotation, uses the aim angle as z, and spawns at the player's
		// position.
		bullet.transform.eulerAngles = new Vector3 (bullet.transform.eulerAngles.x, bullet.transform.eulerAngles.y, angle);
		bullet.transform.position = transform.position;

	}

	// Revert to normal mode
	public void revertToNormalMode ()
	{
		// Turns off whichever form object currentMode names, turns on the normal form and rebinds
		// the animator, in that order for the same reason as in the element handlers.
		animator.SetBool ("TransformRevert", false);

		if (currentMode == "fireMode") {
			fireMode.SetActive (false);
		} else if (currentMode == "waterMode") {
			waterMode.SetActive (false);
		} else if (currentMode == "windMode") {
			windMode.SetActive (false);
		}

		attackingAnimation = false;
		currentMode = "normalMode";
		normalMode.SetActive (true);
		setAnimator ();

		// Revert joystick only if the player actually touch
		checkMovementButtonsPressedAfterAnimation ();

		// Once set, player disappear, so need to just increase alpha
		if (GetComponentInChildren<Spine.Unity.SkeletonAnimator> ().skeleton.a == 0) {
			GetComponentInChildren<Spine.Unity.SkeletonAnimator> ().skeleton.a = 1; 
		}
	}

	// Triggering character attacked
	public void triggerAttacked ()
	{
		// If wind shape, then damage will cancel floating
		if (currentMode == "windMode" && windFloatButton.GetComponent<Script_WindFloat> ().floatButtonHeld) {
			windFloatButton.GetComponent<Script_WindFloat> ().floatButtonReleased ();
		}

		stopPlayerMovement ();
		// A hit during a transform cuts it short: the effect stops, the joystick and shoot button
		// are shown at once and input is unblocked, though elementChangeHandler still finishes
		// later.
		if (transformingAnimation) {

			if (currentMode == "fireMode") {
				if (fireTransformingEffect.isPlaying) {
					fireTransformingEffect.Stop (true);
				}
			} else if (currentMode == "waterMode") {
				if (waterTransformingEffect.isPlaying) {
					waterTransformingEffect.Stop (true);
				}
			} 

			joystick.SetActive (true);
			fireShootButton.SetActive (true);
			transformingAnimation = false;

		} else if (!attackingAnimation && !transformingAnimation && !aimingAnimation) {
			// Only a player who is not aiming, attacking or transforming plays the hurt animation
			// and lockout; the other states just flash.
			attackedAnimation = true;
			StartCoroutine ("attackedAnimationHandler");
			animator.SetTrigger ("Attacked");
		}
			
		playerAudio.PlayOneShot (damagedAudioClip, 0.7f);
		// Alpha toggles every 0.05 s until stopDamagedAnimation cancels it after 1.9 s, about 38
		// toggles.
		InvokeRepeating ("damagedAnimation", 0f, 0.05f);
		StartCoroutine ("stopDamagedAnimation");
	}

	IEnumerator attackedAnimationHandler ()
	{
		// Hurt lockout per form: 0.8 s fire, 0.55 s water, 0.6 s wind and normal; any other
		// currentMode value gives no wait.
		if (currentMode == "fireMode") {
			yield return new WaitForSeconds (0.8f); 
		} else if (currentMode == "waterMode") {
			yield return new WaitForSeconds (0.55f); 
		} else if (currentMode == "windMode") {
			yield return new WaitForSeconds (0.6f); 
		} else if (currentMode == "normalMode") {
			yield return new WaitForSeconds (0.6f); 
		}

		checkMovementButtonsPressedAfterAnimation ();
		attackedAnimation = false;
	}

	// Alternate between alpha 0 to 1
	void damagedAnimation ()
	{
		// Only exact values 0 and 1 are swapped; any other alpha is left unchanged.
		if (skeletonAnimator.skeleton.a == 1) {
			skeletonAnimator.skeleton.a = 0; 
		} else if (skeletonAnimator.skeleton.a == 0) {
			skeletonAnimator.skeleton.a = 1; 
		}
	}

	// Stop animation
	IEnumerator stopDamagedAnimation ()
	{
		yield return new WaitForSeconds (1.9f);
		CancelInvoke ("damagedAnimation");

		// Forces full opacity so a cycle that stops on the transparent step does not leave the
		// player invisible.
		skeletonAnimator.skeleton.a = 1f; 
	}
		
	// Trigger aiming animation and freeze player movement
	public void triggerAiming ()
	{
		// Stops any player movement when aiming
		stopPlayerMovement ();

		if (!playedChargeSound) {
			playerAudio.PlayOneShot (chargeAudioClip, 0.7f);
			playedChargeSound = true;
		}

		// Fire charge effect
		if (currentMode == "fireMode") {
			if (!fireAimingEffect.isPlaying) {
				fireAimingEffect.Simulate (0f, true, true);
				fireAimingEffect.Play (true);
			}
		} else if (currentMode == "waterMode") {
			if (!waterAimingEffect.isPlaying) {
				waterAimingEffect.Simulate (0f, true, true);
				waterAimingEffect.Play (true);
			}
		} 

		// While aimingAnimation is set, movement and jump input are refused.
		aimingAnimation = true;
		animator.SetBool ("Aiming", true);
	}

	// Add force for jump event
	void Jump ()
	{
		// If grounded, the normal jump
		if (grounded) {
			playerAudio.PlayOneShot (jumpAudioClip, 0.7f);
			grounded = false;
			animator.SetBool ("Jumping", true);
			// Replaces the velocity outright, so horizontal speed is zero for this step;
			// FixedUpdate sets it from moveVelocity again on the next one.
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (0f, jumpHeight);
		} else if (!grounded && !doubleJumped && currentMode == "windMode") {
			// In the air, only wind form gets a second jump at 90% height, e.g. jumpHeight 10
			// gives 9; doubleJumped then blocks a third until landing.
			playerAudio.PlayOneShot (jump2AudioClip, 0.7f);
			animator.SetBool ("Jumping", true);
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (0f, jumpHeight * 0.9f);
			doubleJumped = true;
		}
		// Cleared even when no jump was possible, so a press in the air is not stored until
		// landing.
		jumpPressed = false;
	}

	// Stop player movement
	public void stopPlayerMovement ()
	{
		// directionPressed is left as is, so the held direction can resume after an animation.
		moveVelocity = 0f;
		if (animator.GetBool ("Moving")) {
			animator.SetBool ("Moving", false); 
		}
	}

	// Check all button pressed after releasing fire, water and reverting
	public void checkMovementButtonsPressedAfterAnimation ()
	{
		// Re-applies the stored direction, since presses during an animation only updated
		// directionPressed; it checks no lock or gameStart flag, so callers run it as a lock ends.
		if (directionPressed == "Right") {
			moveVelocity = moveSpeed;
			animator.SetBool ("Moving", true); 
			transform.localScale = new Vector3 (1f, 1f, 1f);
		} else if (directionPressed == "Left") {
			moveVelocity = -moveSpeed;
			animator.SetBool ("Moving", true); 
			transform.localScale = new Vector3 (-1f, 1f, 1f);
		} else {
			animator.SetBool ("Moving", false); 
		}
	}

	// Toggle power up button
	public void togglePowerUps ()
	{
		// Does nothing before the game starts; powerUpPressed is set as soon as opening begins but
		// cleared only after the closing tween ends.
		if (levelManager.gameStart) {
			
			TweenPosition[] tweenPositions = powerUps.GetComponentsInChildren<TweenPosition> ();
			if (!powerUpPressed) {
				// Started by name, so the tween array is passed as the single argument.
				StartCoroutine ("showPowerUps", tweenPositions);
				playerAudio.PlayOneShot (powerReadyClip, 0.2f);
				powerUpPressed = true;
			} else {
				StartCoroutine ("resetPowerUpsPositions", tweenPositions);
			}

		}
	}

	// Show power ups after tween
	IEnumerator showPowerUps (TweenPosition[] tweenPositions)
	{
		powerUps.SetActive (true);
		foreach (TweenPosition tempTweenPosition in tweenPositions) {
			tempTweenPosition.PlayForward (); 
		}
		// Waits the first tween's duration for all of them, so the panel needs at least one
		// TweenPosition; buttons become clickable only after the slide-in.
		yield return new WaitForSeconds (tweenPositions [0].duration);

		// Turn on power up button
		togglePowerUpsButton (1);
	}

	// Hide power ups after tween
	IEnumerator resetPowerUpsPositions (TweenPosition[] tweenPositions)
	{
		// Buttons are disabled before the slide-out starts, so none can be pressed while the panel
		// moves.
		togglePowerUpsButton (0);
		foreach (TweenPosition tempTweenPosition in tweenPositions) {
			tempTweenPosition.PlayReverse (); 
		}
		yield return new WaitForSeconds (tweenPositions [0].duration);
		hidePowerUps ();
	}

	// Hide the power ups UI buttons
	void hidePowerUps ()
	{
		powerUps.SetActive (false);
		powerUpPressed = false;
	}

	// Toggle power ups button
	void togglePowerUpsButton (int enableDisable)
	{
		Button[] powerUpButtons = powerUps.GetComponentsInChildren<Button> ();
		// A value of 1 enables every panel button; any other value disables them.
		if (enableDisable == 1) {
			foreach (Button tempButton in powerUpButtons) {
				tempButton.interactable = true;
			}
		} else {
			foreach (Button tempButton in powerUpButtons) {
				tempButton.interactable = false;
			}
		}
	}

}
