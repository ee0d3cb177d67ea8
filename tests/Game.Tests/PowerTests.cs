/*
 * Each Fact drives a level scene through the Harness's Engine clock and checks the player's forms,
 * shots and hits. Play loads the scene, keeps the level manager and player controller in lm and p,
 * and waits for the game to start, so it must run before any helper that reads those fields.
 * Buttons are pressed through their EventTrigger or Button components, and targets are built with
 * the tags and components the game scripts react to. Projectile prefabs are then spawned beside
 * those targets. Results are read from the recorded AudioSource clip lists, GameObject.Find
 * visibility, animator states and timings checked by running the clock in exact slices.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The player's powers in the example's level scenes: forms, power-up menu, shots, aim, projectiles,
// wind float, hits.
public class PowerTests : Harness
{
	/// <summary>
	/// Set only by Play. The Stage1 tutorial test assigns p itself and leaves lm unset, so nothing
	/// there may read lm.
	/// </summary>
	Script_PlayerController p;
	Script_LevelManager lm;

	// Loads a level, waits for Go and for the power-up menu to slide in
	void Play(string scene)
	{
		SceneManager.LoadScene(scene);
		lm = Find("ScriptContainer").GetComponent<Script_LevelManager>();
		p = Find("Player").GetComponent<Script_PlayerController>();
		// RunUntil returns false if gameStart is still unset after 10 s of engine time, which
		// fails the test.
		Assert.True(Engine.RunUntil(() => lm.gameStart, 10f));
		Engine.Run(0.4f);
	}

	static GameObject Find(string name) => GameObject.Find(name);
	/// <summary>
	/// GameObject.Find returns only active objects, so false means the object is either inactive or
	/// absent.
	/// </summary>
	static bool Shown(string name) => Find(name) != null;
	/// <summary>
	/// The played list holds every clip name in order. Heard compares it whole, so an extra or
	/// missing sound fails.
	/// </summary>
	static List<string> Sounds(GameObject go) => go.GetComponent<AudioSource>().played;
	static bool Playing(string effect) => Find(effect).GetComponent<ParticleSystem>().isPlaying;
	static bool In(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);
	/// <summary>
	/// Down and Up call the pointer handlers directly, so a button can be held across engine steps
	/// until a matching Up (or forever if none comes).
	/// </summary>
	static void Down(string name) => Find(name).GetComponent<EventTrigger>().OnPointerDown(new BaseEventData(EventSystem.current));
	static void Up(string name) => Find(name).GetComponent<EventTrigger>().OnPointerUp(new BaseEventData(EventSystem.current));
	static bool Enabled(string button) => Find(button).GetComponent<Button>().interactable;

	// A tap on a power-up button (only an enabled one takes it), then a wait
	static void Tap(string button, float wait = 0f)
	{
		// A disabled button fails the test here instead of silently ignoring the click.
		Assert.True(Enabled(button));
		Common.Click(Find(button));
		Engine.Run(wait);
	}

	/// <summary>
	/// With no clips given, this asserts that the object played nothing at all.
	/// </summary>
	static void Heard(GameObject go, params string[] clips) => Assert.Equal(clips, Sounds(go));

	// Spikes under the player for a frame: the player's DamageCheck takes the hit
	void Hurt()
	{
		GameObject spikes = new GameObject("Spikes");
		spikes.tag = "Damager";
		spikes.transform.position = p.transform.position;
		spikes.AddComponent<BoxCollider2D>().isTrigger = true;
		// The trigger overlaps the player for one engine step only, then is destroyed so it cannot
		// hit again.
		Engine.Step();
		Object.Destroy(spikes);
	}

	// A target: a body, a sound, a skeleton, an animator with the "burned" state the scripts wait for
	static GameObject Target(string tag, float x)
	{
		GameObject go = new GameObject(tag + "Target");
		go.tag = tag;
		// With a 1×2 collider, a target at x spans x−0.5 to x+0.5 horizontally.
		go.transform.position = new Vector3(x, 0.4f, 0f);
		go.AddComponent<AudioSource>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
		Animator animator = go.AddComponent<Animator>();
		animator.AddState("idle", 1f, true);
		animator.AddState("burned", 1f);
		// Whichever of these triggers a game script sets, the animator can reach "burned".
		foreach (string trigger in new[] { "Burned", "Burn", "Grow", "Activated" })
			animator.AddTransition(trigger, "burned");
		go.AddComponent<SkeletonAnimator>();
		return go;
	}

	static GameObject BokChoy(float x, string tag = "PlantMonster")
	{
		GameObject go = Target(tag, x);
		// The plant script's hit effect is looked up as a child called "Hit".
		Common.Child(go, "Hit").AddComponent<ParticleSystem>();
		go.AddComponent<Script_BokChoy>();
		return go;
	}

	static GameObject Switch(string tag, float x)
	{
		GameObject go = Target(tag, x);
		Script_SwitchTrigger script = go.AddComponent<Script_SwitchTrigger>();
		// SetField fills serialized fields by name, wiring the flame and the animator the switch
		// script drives.
		Common.SetField(script, "tailFlame", Common.Child(go, "TailFlame").AddComponent<ParticleSystem>());
		Common.SetField(script, "triggerTargetObjectAnimator", go.GetComponent<Animator>());
		return go;
	}

	// A projectile prefab spawned as the player's scripts spawn it, 1.5 left of the target
	static GameObject Fly(string prefab, GameObject target)
	{
		GameObject ball = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Characters/Vanness/" + prefab));
		ball.transform.position = target.transform.position - new Vector3(1.5f, 0f, 0f);
		// 0.3 s is enough for the projectile to cross the 1.5 gap and for the hit to resolve
		// before the caller asserts.
		Engine.Run(0.3f);
		return ball;
	}

	[Fact]
	public void FireButtonTransformsShowsTheShotControlsAndCoolsDownThePowerUpMenu()
	{
		Play("Scene_Stage2_Level2");
		Tap("Button_FireMode");
		Assert.True(p.fireMode.activeSelf && !p.normalMode.activeSelf && Playing("FireTransformingEffect"));
		Assert.Same(p.fireMode.GetComponent<Animator>(), p.animator);
		Heard(p.gameObject, "PowerReady", "BigFire");
		Assert.False(Enabled("Button_FireMode"));
		Down("Button_Right");
		Engine.Run(0.5f);
		// Half a second after the tap, holding right still gives no movement and the controls are
		// hidden, because the transform is still playing.
		Assert.False(p.moveVelocity != 0f || Shown("Joystick") || Shown("PowerUps"));
		// By 0.64 s after the tap the transform has ended, the fire controls are shown (wind float
		// is not), and the held right button now moves at full speed.
		Engine.Run(0.14f);
		Assert.True(Shown("Joystick") && Shown("Button_FireShoot") && !Shown("Button_WindFloat") && !Playing("FireTransformingEffect"));
		Assert.Equal(p.moveSpeed, p.moveVelocity);
		Up("Button_Right");

		// A fill of 0.9–0.93 at 0.64 s is consistent with a linear drain over 8 s (1 − 0.64/8 =
		// 0.92).
		Assert.InRange(Find("Button_PowerUpCooldown").GetComponent<Image>().fillAmount, 0.9f, 0.93f);
		Engine.Run(7.2f);
		// At 7.84 s after the tap the menu is still hidden, and by 8.04 s it is back.
		Assert.False(Shown("PowerUps"));
		Engine.Run(0.2f);
		// The menu reappears first. The form buttons only become tappable 0.3 s later.
		Assert.True(Shown("PowerUps") && !Shown("Button_PowerUpCooldown") && !Enabled("Button_FireMode"));
		Engine.Run(0.3f);
		Assert.True(Enabled("Button_FireMode") && Enabled("Button_WaterMode"));
	}

	[Fact]
	public void FormButtonsSwapFormsAndTheCurrentFormOrEarthDoNothing()
	{
		Play("Scene_Stage3_Level2");
		Tap("Button_WindMode", 0.7f);
		Assert.True(Shown("Button_WindFloat") && !Shown("Joystick") && Shown("Button_PowerUpCooldown"));
		Engine.Run(8.4f);

		// Tapping the current form again, or earth, changes nothing. Only one BigWind is heard,
		// and water stays enabled, so no cooldown was started.
		Tap("Button_WindMode");
		p.earthElementButtonPressed();
		Engine.Run(0.7f);
		Assert.True(p.currentMode == "windMode" && Enabled("Button_WaterMode"));
		Heard(p.gameObject, "PowerReady", "BigWind", "PowerReady");

		Tap("Button_WaterMode");
		Assert.True(p.waterMode.activeSelf && !p.windMode.activeSelf && !Shown("Button_WindFloat"));
		Assert.Same(p.waterMode.GetComponent<Animator>(), p.animator);
		Engine.Run(0.7f);
		Assert.True(Shown("Joystick") && Shown("Button_FireShoot") && Shown("Button_PowerUpCooldown"));
	}

	[Fact]
	public void FireInStage1Level1KeepsThePowerUpsBackUntilTheFireTutorialIsDone()
	{
		SceneManager.LoadScene("Scene_Stage1_Level1");
		Script_Conversation talk = Find("Conversation").GetComponent<Script_Conversation>();
		p = Find("Player").GetComponent<Script_PlayerController>();
		// Skipped: the opening, the controls tutorial, then the fragment and fire-stone triggers' ones
		for (int i = 0; i < 4; i++) {
			// The first two conversations start on their own, while the last two are started by
			// hand in place of their triggers.
			if (i >= 2)
				talk.startConversation();
			Assert.True(Engine.RunUntil(() => talk.conversationOn && talk.skipButton.activeSelf, 10f));
			Common.Click(talk.skipButton);
			Assert.True(Engine.RunUntil(() => !talk.conversationOn, 5f));
		}

		Tap("Button_FireMode", 0.7f);
		// While the fire tutorial talk runs, the menu stays up and no cooldown starts.
		Assert.True(Shown("PowerUps") && !Shown("Button_PowerUpCooldown") && talk.conversationOn);
		Common.Click(talk.skipButton);
		Engine.Run(0.4f);
		// Skipping the talk marks the tutorial done and only then starts the usual cooldown.
		Assert.True(p.fireModeTutorialDone && Shown("Button_PowerUpCooldown") && !Shown("PowerUps"));
		Engine.Run(8f);
		Assert.True(Shown("PowerUps"));
	}

	[Fact]
	public void ShootButtonFiresAFireballInFrontOfThePlayer()
	{
		Play("Scene_Stage2_Level2");
		Tap("Button_FireMode", 0.7f);
		Common.Click(Find("Button_FireShoot"));

		GameObject ball = Find("FireProjectile(Clone)");
		// Facing right, the shot spawns 0.3 ahead of and 0.1 below the player, unrotated.
		Assert.Equal(p.transform.position + new Vector3(0.3f, -0.1f, 0f), ball.transform.position);
		Assert.Equal(0f, ball.transform.eulerAngles.z);
		Heard(Find("Button_FireShoot"), "BigFire");
		Assert.True(In(p.animator, "shoot"));
		Engine.Run(0.2f);
		Assert.Equal(new Vector2(10f, 0f), ball.GetComponent<Rigidbody2D>().velocity);
		// Out of the camera's view it goes
		Assert.True(Engine.RunUntil(() => ball == null, 1f));
	}

	[Fact]
	public void ShotsFaceThePlayerKeepTheFiringRateAndStopWithTheGame()
	{
		Play("Scene_Stage2_Level2");
		Tap("Button_WaterMode", 0.7f);
		Down("Button_Left");
		// One step with left held turns the player to face left before the shot.
		Engine.Step();
		GameObject shoot = Find("Button_FireShoot");
		Common.Click(shoot);
		GameObject ball = Find("WaterProjectile(Clone)");
		// Facing left mirrors the spawn: 0.3 behind in x and rotated 180°.
		Assert.Equal(p.transform.position.x - 0.3f, ball.transform.position.x, 4);
		Assert.Equal(180f, ball.transform.eulerAngles.z);
		Assert.True(In(p.animator, "shoot"));

		Engine.Run(0.26f);
		Common.Click(shoot);
		Engine.Run(0.06f);
		Common.Click(shoot);
		// Clicks at 0, 0.26 and 0.32 s give only two sounds, so a minimum gap between shots
		// rejects one of them.
		Heard(shoot, "BigWater", "BigWater");
		Engine.Run(0.4f);
		// Once the continue prompt is up, a shot click plays nothing more.
		lm.askPlayerContinue();
		Common.Click(shoot);
		Assert.Equal(2, Sounds(shoot).Count);
	}

	[Fact]
	public void AimingAndReleasingFiresTheBigShotAndRevertsToNormalThenChargesAgain()
	{
		Play("Scene_Stage2_Level2");
		Tap("Button_FireMode", 0.7f);
		Down("Button_Right");
		// Aiming stops movement even with right held, and starts the charge effect and the aim
		// pose.
		p.triggerAiming();
		Assert.True(p.moveVelocity == 0f && Playing("FireAimingEffect") && In(p.animator, "aim"));
		lm.setupPointer();
		lm.updatePointerRotation(30f);
		Transform pointer = Find("Pointer").transform;
		Assert.True(pointer.eulerAngles.z == 30f && pointer.position == p.transform.position);
		Down("Button_Right");
		Engine.Run(0.3f);
		p.triggerAiming();
		lm.removePointer();
		Assert.True(p.moveVelocity == 0f && !Shown("Pointer"));
		// The argument is the release angle in degrees; it becomes the big shot's rotation.
		p.triggerNormalModeRevert(30f);
		Assert.False(Shown("Joystick") || Shown("Button_FireShoot") || Playing("FireAimingEffect"));

		// The big shot appears between 0.36 and 0.42 s after release.
		Engine.Run(0.36f);
		Assert.False(Shown("FireProjectileBig(Clone)"));
		Engine.Run(0.06f);
		Assert.Equal(30f, Find("FireProjectileBig(Clone)").transform.eulerAngles.z, 3);
		// By 1.26 s the revert effect plays and movement is locked, and by 1.56 s the normal form
		// is back with full speed.
		Engine.Run(0.84f);
		Assert.True(Playing("FireRevertingEffect") && p.moveVelocity == 0f);
		Engine.Run(0.3f);
		Assert.True(p.normalMode.activeSelf && !p.fireMode.activeSelf && p.currentMode == "normalMode");
		Assert.Equal(p.moveSpeed, p.moveVelocity);
		Up("Button_Right");
		Heard(p.gameObject, "PowerReady", "BigFire", "Charge", "BigAttack", "BigFire", "Revert");

		// After the cooldown, water: its charge sounds again and its big shot is the waterball
		Engine.Run(6.6f);
		Tap("Button_WaterMode", 0.7f);
		p.triggerAiming();
		p.triggerNormalModeRevert(180f);
		Engine.Run(0.5f);
		Assert.Equal(180f, Find("WaterProjectileBig(Clone)").transform.eulerAngles.z, 3);
		// Water aiming plays Charge again, giving two in the whole list.
		Assert.Equal(2, Sounds(p.gameObject).FindAll(s => s == "Charge").Count);
	}

	[Fact]
	public void FireballFromTheButtonPassesFriendsHurtsAPlantMonsterExplodesAndGoes()
	{
		Play("Scene_Stage2_Level2");
		string[] friends = { "Player", "Fragment", "MonsterBullet", "Untagged", "Damager" };
		// Friendly and neutral tags sit at x 1.5 to 3.5 on the shot's path and must not stop it.
		for (int i = 0; i < friends.Length; i++)
			Target(friends[i], 1.5f + i * 0.5f);
		GameObject bokChoy = BokChoy(5f);
		Tap("Button_FireMode", 0.7f);
		Common.Click(Find("Button_FireShoot"));
		GameObject ball = Find("FireProjectile(Clone)");
		Engine.Run(0.6f);

		Heard(bokChoy, "Damage");
		Assert.Equal(Vector2.zero, ball.GetComponent<Rigidbody2D>().velocity);
		// The bok choy at x 5 has its left edge at 4.5, so the ball stops just short of it.
		Assert.InRange(ball.transform.position.x, 4f, 4.5f);
		Assert.True(In(ball.GetComponentInChildren<Animator>(), "explo"));
		Engine.Run(0.5f);
		Assert.True(ball == null);
	}

	[Fact]
	public void BigFireballsKillBurnTreesAndFlipFireTriggersSmallOnesOnlyHurt()
	{
		Play("Scene_Stage2_Level2");
		Fly("FireProjectileBig", BokChoy(3f));
		Assert.Equal(1, lm.monstersKilled);
		// Raising this damage lets a small fireball kill the second bok choy, bringing the count
		// to 2.
		PlayerPrefs.SetInt("FireballDamage", 5);
		Fly("FireProjectile", BokChoy(3f));
		Assert.Equal(2, lm.monstersKilled);

		GameObject tree = Target("Tree", 3f);
		tree.AddComponent<Script_PalmTree>();
		GameObject small = Fly("FireProjectile", tree);
		// A small fireball stops at the tree without burning it; only the big one burns it.
		Assert.True(tree.GetComponent<BoxCollider2D>().enabled && small.GetComponent<Rigidbody2D>().velocity == Vector2.zero);
		Fly("FireProjectileBig", tree);
		Heard(tree, "Burning");

		GameObject fireSwitch = Switch("FireTrigger", 6f);
		Fly("FireProjectile", fireSwitch);
		// A small fireball at a fire trigger plays nothing; a big one moves the object.
		Heard(fireSwitch);
		Fly("FireProjectileBig", fireSwitch);
		Heard(fireSwitch, "BigObjectMove");
	}

	[Fact]
	public void WaterballsHurtFireMonstersAndBigOnesGrowTreesAndFlipWaterTriggers()
	{
		Play("Scene_Stage2_Level2");
		GameObject monster = BokChoy(3f, "FireMonster");
		Fly("WaterProjectile", monster);
		Heard(monster, "Damage");
		Fly("WaterProjectileBig", monster);
		Assert.Equal(1, lm.monstersKilled);

		GameObject plant = Target("Tree", 6f);
		Script_ShrinkgrowPlant grow = plant.AddComponent<Script_ShrinkgrowPlant>();
		grow.isShrunk = true;
		Common.SetField(grow, "plantPlatform", Common.Child(plant, "Platform").AddComponent<EdgeCollider2D>());
		Common.SetField(grow, "plantPlatformOneWayTrigger", Common.Child(plant, "OneWay"));
		Fly("WaterProjectile", plant);
		// A small waterball leaves the plant shrunk; the big one makes it grow.
		Assert.True(grow.isShrunk);
		Fly("WaterProjectileBig", plant);
		Heard(plant, "Grow");

		GameObject waterSwitch = Switch("WaterTrigger", 9f);
		Fly("WaterProjectile", waterSwitch);
		Heard(waterSwitch);
		GameObject big = Fly("WaterProjectileBig", waterSwitch);
		Heard(waterSwitch, "BigObjectMove");
		// After hitting the switch, the big waterball is removed within 0.6 s.
		Assert.True(Engine.RunUntil(() => big == null, 0.6f));
	}

	[Fact]
	public void HoldingWindFloatInTheAirHoldsTheFallUntilLanding()
	{
		Play("Scene_Stage3_Level2");
		Tap("Button_WindMode", 0.7f);
		Rigidbody2D body = p.GetComponent<Rigidbody2D>();
		AudioSource sound = Find("Button_WindFloat").GetComponent<AudioSource>();
		Down("Button_Jump");
		Engine.Run(0.2f);
		Down("Button_WindFloat");
		// Pressing float while still rising already starts the float sound.
		Assert.True(sound.isPlaying);
		Assert.True(Engine.RunUntil(() => body.velocity.y < 0f, 1f));
		Engine.Run(0.2f);
		Down("Button_WindFloat");
		for (int i = 0; i < 5; i++, Engine.Step()) {
			Assert.True(p.animator.GetBool("Float"));
			// Held at 2.5 down in FixedUpdate, before the physics step adds one step of gravity
			Assert.InRange(body.velocity.y, -2.5f - 9.81f * 3f * Time.fixedDeltaTime - 0.01f, -2.5f);
		}
		// The second press while the sound is already going does not add another Float clip.
		Assert.Equal(new[] { "Float" }, sound.played);
		Assert.True(Engine.RunUntil(() => p.grounded, 2f));
		Engine.Run(0.1f);
		// Landing clears the Float flag shortly after grounding.
		Assert.False(p.animator.GetBool("Float"));

		// A throw in wind form ends with the normal form alone
		p.triggerNormalModeRevert(0f);
		Engine.Run(1.6f);
		Assert.True(p.normalMode.activeSelf && !p.windMode.activeSelf);
		Assert.Same(p.normalMode.GetComponent<Animator>(), p.animator);
	}

	[Fact]
	public void ReleasingOrAHitStopsTheFloatAndTheGroundGivesNone()
	{
		Play("Scene_Stage3_Level2");
		Tap("Button_WindMode", 0.7f);
		Script_WindFloat wind = Find("Button_WindFloat").GetComponent<Script_WindFloat>();
		AudioSource sound = wind.GetComponent<AudioSource>();
		Rigidbody2D body = p.GetComponent<Rigidbody2D>();
		Down("Button_WindFloat");
		// On the ground, pressing float does nothing: it is not held and no sound plays.
		Assert.False(wind.floatButtonHeld || sound.isPlaying);

		Down("Button_Jump");
		Assert.True(Engine.RunUntil(() => body.velocity.y < -1f, 2f));
		Down("Button_WindFloat");
		Engine.Run(0.1f);
		Up("Button_WindFloat");
		Engine.Run(0.2f);
		Assert.False(p.animator.GetBool("Float") || sound.isPlaying);
		// After release, the fall speeds up past the −2.5 hold.
		Assert.True(body.velocity.y < -4f);

		Down("Button_WindFloat");
		Engine.Run(0.1f);
		Hurt();
		// A hit clears the held state, the float pose and the sound at once.
		Assert.False(wind.floatButtonHeld || p.animator.GetBool("Float") || sound.isPlaying);
	}

	[Fact]
	public void AHitLocksInputForTheFormsTimeAndTheFlickerEndsVisible()
	{
		Play("Scene_Stage2_Level2");
		Tap("Button_FireMode", 0.7f);
		Hurt();
		Down("Button_Right");
		Spine.Skeleton skin = p.fireMode.GetComponent<SkeletonAnimator>().skeleton;
		Assert.True(In(p.animator, "attacked") && Sounds(p.gameObject).Contains("Damaged"));
		Engine.Run(0.74f);
		// In fire form, input stays locked at 0.74 s after the hit and is free by 0.80 s.
		Assert.Equal(0f, p.moveVelocity);
		Engine.Run(0.06f);
		Assert.Equal(p.moveSpeed, p.moveVelocity);
		bool flickered = false;
		for (int i = 0; i < 50; i++, Engine.Step())
			flickered |= skin.a == 0f;
		Assert.True(flickered);
		Engine.Run(0.1f);
		// After the flicker, the skeleton stays fully visible.
		for (int i = 0; i < 5; i++, Engine.Step())
			Assert.Equal(1f, skin.a);
	}

	[Fact]
	public void AHitWhileTransformingEndsItAtOnceAndTheLockFollowsTheForm()
	{
		Play("Scene_Stage3_Level2");
		Tap("Button_WindMode");
		Engine.Run(0.3f);
		Hurt();
		// A hit 0.3 s into the wind transform ends it immediately.
		Assert.False(p.transformingAnimation);
		Engine.Run(8.4f);

		Tap("Button_WaterMode");
		Engine.Run(0.3f);
		Hurt();
		Assert.False(p.transformingAnimation || Playing("WaterTransformingEffect"));
		// Ending the water transform early still shows the water controls right away.
		Assert.True(Shown("Joystick") && Shown("Button_FireShoot"));
		Engine.Run(2f);
		Hurt();
		Down("Button_Right");
		Engine.Run(0.5f);
		// In water form the lock ends between 0.5 and 0.56 s, sooner than fire's 0.74–0.8 s.
		Assert.Equal(0f, p.moveVelocity);
		Engine.Run(0.06f);
		Assert.Equal(p.moveSpeed, p.moveVelocity);
	}
}
