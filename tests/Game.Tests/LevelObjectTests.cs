/*
 * Builds level objects at runtime inside a loaded level, under its LevelLayout, and drives them
 * with held control buttons and spawned projectiles, checking positions, particle systems,
 * animator states, recorded sounds, hearts and camera shake. Level must run first in each test: it
 * loads the scene, waits for Go, and stores the layout root and player controller that the
 * builders and P read. The builders compose: Obj places a tagged child, Box gives it a trigger or
 * a solid Ground collider, Fx a looping particle child, Anim a small animator, Area a trigger with
 * a sound source and the script under test, and Platform a solid box with a trigger on top.
 * Private fields the scripts read are filled by name through Common.SetField.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Xunit;

// Level objects built in a level past Go as levels place them; the player and projectiles touch them
public class LevelObjectTests : Harness
{
	// The walks here are not about tutorials
	public LevelObjectTests() { LevelScene.tutorials = false; }

	/// <summary>
	/// Projectile prefab names, loaded from Vanness's prefab folder under Resources.
	/// </summary>
	const string BigFire = "FireProjectileBig", BigWater = "WaterProjectileBig";
	GameObject layout;
	Script_PlayerController p;
	Vector3 P => p.transform.position;
	static int Hp => GameObject.Find("Health").GetComponent<Script_HealthUI>().healthPoint;
	/// <summary>
	/// Non-zero while the camera shakes.
	/// </summary>
	static Vector3 Shake => Script_CameraFunctions.Instance.shakeOffset;

	void Level(int stage, int level)
	{
		SceneManager.LoadScene("Scene_Stage" + stage + "_Level" + level);
		// Read straight after LoadScene, before any step, and used as the default parent by every
		// builder.
		layout = GameObject.Find("LevelLayout");
		Script_LevelManager m = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
		Assert.True(Engine.RunUntil(() => m.gameStart, 10f));
		// Taken once the game has started, for P and the parent checks.
		p = m.playerController;
	}

	// Holds a control button (right: walks)
	static void Hold(float seconds, string button = "Button_Right")
	{
		// The same event data serves the press and the release; the button counts as held for the
		// whole run.
		EventTrigger t = GameObject.Find(button).GetComponent<EventTrigger>();
		BaseEventData tap = new BaseEventData(EventSystem.current);
		t.OnPointerDown(tap);
		Run(seconds);
		t.OnPointerUp(tap);
	}

	// A projectile from 1.2 left of the target, flying right into it
	static void Shoot(string prefab, Component target)
	{
		GameObject ball = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Characters/Vanness/" + prefab));
		// 1.2 to the left of the target's centre; 0.1 s of flight carries it into the target.
		ball.transform.position = target.transform.position - V(1.2f, 0f);
		Run(0.1f);
	}

	static void Run(float seconds) => Engine.Run(seconds);
	static Vector3 V(float x, float y) => new Vector3(x, y, 0f);
	static void Set(object o, string field, object value) => Common.SetField(o, field, value);
	/// <summary>
	/// Counts how often a clip name appears in the source's played record.
	/// </summary>
	static int Played(Component c, string clip) => c.GetComponent<AudioSource>().played.Count(n => n == clip);
	/// <summary>
	/// Checks the current state of animator layer 0 by name.
	/// </summary>
	static bool In(Component c, string state) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
	/// <summary>
	/// Passes within ±0.1 of the expected value.
	/// </summary>
	static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.1f, expected + 0.1f);
	/// <summary>
	/// Accepts a GameObject or any Component; anything else fails the cast.
	/// </summary>
	static GameObject G(Object o) => o as GameObject ?? ((Component)o).gameObject;

	// Builders: objects under LevelLayout or a parent; solid boxes are ground
	GameObject Obj(string name, float x, float y, Object parent = null, string tag = "Untagged")
	{
		// With no parent the object goes under the level layout, and x, y are local to its parent.
		GameObject go = Common.Child(G(parent ?? layout), name);
		go.transform.localPosition = V(x, y);
		go.tag = tag;
		return go;
	}

	static BoxCollider2D Box(Object o, float w, float h, bool trigger = true)
	{
		BoxCollider2D box = G(o).AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		// Solid boxes go on the Ground layer, which the player's ground check uses; trigger boxes
		// go on layer 0.
		G(o).layer = trigger ? 0 : LayerMask.NameToLayer("Ground");
		return box;
	}

	ParticleSystem Fx(Object parent)
	{
		ParticleSystem fx = Obj("Fx", 0f, 0f, parent).AddComponent<ParticleSystem>();
		// Looping keeps isPlaying true until a script stops the system.
		fx.loop = true;
		return fx;
	}

	// The entry state, then pairs of trigger and state (1 s long)
	static Animator Anim(Object o, string entry, params string[] pairs)
	{
		// The entry state loops; every other state lasts 1 s and is reached by its trigger, e.g.
		// Anim(o, "idle", "Burn", "burned") adds idle, then burned on Burn.
		Animator a = G(o).AddComponent<Animator>();
		a.AddState(entry, 1f, true);
		for (int i = 0; i < pairs.Length; i += 2) {
			a.AddState(pairs[i + 1], 1f);
			a.AddTransition(pairs[i], pairs[i + 1]);
		}
		return a;
	}

	// A trigger with its script and sound; a fireball switch with its flame field
	T Area<T>(float x, float y, string flame = null, string tag = "Untagged", Object parent = null) where T : Component
	{
		// A flame field name overrides the tag with FireTrigger and stores a new particle child in
		// that field.
		GameObject go = Obj(typeof(T).Name, x, y, parent, flame != null ? "FireTrigger" : tag);
		// A 1 wide, 2 tall trigger box.
		Box(go, 1f, 2f);
		go.AddComponent<AudioSource>();
		T script = go.AddComponent<T>();
		if (flame != null)
			Set(script, flame, Fx(go));
		return script;
	}

	// A ground-level platform at x 3 (T on it) whose top trigger holds U
	T Platform<T, U>(out U top) where T : Component where U : Component
	{
		// At x 3, y −1, a few steps right of the player's start.
		GameObject go = Obj(typeof(T).Name, 3f, -1f);
		Box(go, 2f, 1f, false);
		go.AddComponent<AudioSource>();
		// The top trigger sits 0.5 above the centre, on the platform's upper edge, 0.4 thick,
		// where a landed player stands.
		GameObject trigger = Obj("Top", 0f, 0.5f, go);
		Box(trigger, 2f, 0.4f);
		top = trigger.AddComponent<U>();
		// Reuses T when the object already has it (Transform always), otherwise adds it.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	[Fact]
	public void PlatformMovementGoesBackAndForthAt2PerSecond()
	{
		Level(1, 2);
		PlatformMovement h = Obj("Platform", 5f, 2f).AddComponent<PlatformMovement>();
		h.isHorizontal = true;
		h.endPosX = 7f;
		PlatformMovement v = Obj("Lift", 10f, 0f).AddComponent<PlatformMovement>();
		v.endPosY = 3f;
		// At speed 2 the horizontal platform goes 5 → 7 in 1 s, and the lift climbs 0 → 2 by then.
		Run(1f);
		Assert.Equal(new[] { V(7f, 2f), V(10f, 2f) }, new[] { h.transform.position, v.transform.position });
		// The second second brings the platform back to x 5; the lift reaches y 3 at 1.5 s and is
		// back at y 2 at 2 s.
		Run(1f);
		Near(5f, h.transform.position.x);
		Near(2f, v.transform.position.y);
	}

	[Fact]
	public void Level5SwitchStartsTheLiftOnceItCarriesThePlayer()
	{
		Level(1, 5);
		Transform lift = Platform<Transform, Script_MovingPlatform>(out Script_MovingPlatform pf);
		pf.targetPosition = V(6f, 3f);
		pf.Speed = 2f;
		var sw = Area<Script_Level5Trigger>(-3f, 4f, "fire");
		sw.targetPlatform = pf;
		// 0.6 s of walking puts the player onto the platform at x 3.
		Hold(0.6f);
		// The first shot lights the switch's flame and shakes the camera.
		Shoot(BigFire, sw);
		Assert.True(sw.fire.isPlaying);
		Assert.NotEqual(Vector3.zero, Shake);
		// The lift's trip from (3, −1) to (6, 3) is 5 long, 2.5 s at speed 2.
		Run(2.6f);
		// A second shot replays no move sound: the lift started only once.
		Shoot(BigFire, sw);
		Assert.Equal(1, Played(sw, "BigObjectMove"));
		Assert.Equal(V(6f, 3f), lift.position);
		Assert.InRange(P.x, 5.3f, 6.7f);
		Near(3f, Camera.main.transform.position.x);
		Hold(0.5f);
		// The lift had taken the player as a child; walking off puts it back under the layout.
		Assert.Equal(layout.transform, p.transform.parent);
	}

	[Fact]
	public void FirePlatformCarriesALandedFirePlayerAndReturns()
	{
		Level(1, 3);
		var pf = Platform<Script_FireMovingPlatform, Script_FireMovingPlatformTrigger>(out var top);
		// Under a parent away from the origin; the platform stays at x 3, y -1
		pf.transform.SetParent(Obj("Holder", 2f, 1f).transform, true);
		pf.targetPosition = V(9f, -1f);
		pf.moveSpeed = 2f;
		pf.fire = Fx(top);
		Hold(0.6f);
		// A short jump, then fire mode: the platform waits for a landed fire-form player.
		Hold(0.04f, "Button_Jump");
		Common.Click(GameObject.Find("Button_FireMode"));
		Run(0.3f);
		Assert.False(pf.platformActivated);
		// The trip from x 3 to 9 is 6 long, 3 s at speed 2, inside the 3.7 s run.
		Run(3.7f);
		Assert.Equal(V(9f, -1f), pf.transform.position);
		Assert.InRange(P.x, 8.3f, 9.7f);
		Assert.True(pf.fire.isPlaying);
		Hold(0.6f);
		Run(3.2f);
		Assert.Equal(V(3f, -1f), pf.transform.position);
		// Once the player walks off, the platform returns to x 3 and its flame stops.
		Assert.False(pf.fire.isPlaying);
	}

	[Fact]
	public void Level4PuzzleRoundsLightTorchesAndRaiseThePlatform()
	{
		Level(1, 4);
		var puzzle = Area<Script_BrightForestLevel4Puzzle>(3f, 0f);
		ParticleSystem[] fires = new ParticleSystem[3], torches = new ParticleSystem[3];
		for (int i = 0; i < 3; i++) {
			torches[i] = Fx(layout);
			// Statues at x 10, 13 and 16, y 3, each with its own flame.
			var statue = Area<Script_Level4PuzzleStatues>(10f + 3f * i, 3f, "fire");
			fires[i] = statue.GetComponentInChildren<ParticleSystem>();
			Set(statue, "mainScript", puzzle);
		}
		EdgeCollider2D edge = Obj("PuzzlePlatform", 20f, -3f).AddComponent<EdgeCollider2D>();
		edge.enabled = false;
		var pf = edge.gameObject.AddComponent<Script_Level4PuzzleFireMovingPlatform>();
		pf.targetPosition = V(20f, 1f);
		pf.moveSpeed = 2f;
		Set(puzzle, "torches", torches);
		Set(puzzle, "statues", fires);
		Set(puzzle, "movingPlatform", pf);

		// A shot before the puzzle starts leaves the statue dark.
		Shoot(BigFire, fires[0]);
		Assert.False(fires[0].isPlaying);
		Hold(1.6f);
		Assert.False(fires.Any(f => f.isPlaying) || puzzle.puzzleInitialized);
		// Coming back left through the puzzle area starts the rounds.
		Hold(1f, "Button_Left");
		for (int round = 1; round <= 3; round++) {
			// Each round two statues burn; the dark one's shot lights one more torch, so after
			// round r, r torches burn.
			Assert.Equal(2, fires.Count(f => f.isPlaying));
			Shoot(BigFire, fires.First(f => !f.isPlaying));
			Assert.Equal(round, torches.Count(t => t.isPlaying));
		}
		// The platform rises 4, from y −3 to 1, in 2 s at speed 2, and only then is its collider
		// enabled.
		Run(2.2f);
		Assert.Equal(V(20f, 1f), edge.transform.position);
		Assert.True(edge.enabled);
	}

	[Fact]
	public void WaterWheelMovesThePlatformWithThePlayerOn()
	{
		Level(2, 2);
		var pf = Platform<Script_WaterPlatform, Script_WaterPlatformGround>(out _);
		pf.targetPosition = V(9f, -1f);
		AudioSource audio = pf.GetComponent<AudioSource>();
		audio.clip = Resources.Load<AudioClip>("Audio/Object/WaterWheel");
		audio.loop = true;
		// Local −1.2 under the platform puts the wheel at world x 1.8, tagged WaterTrigger.
		var turn = Area<Script_WaterPlatformWheel>(-1.2f, 0f, null, "WaterTrigger", pf);
		Anim(turn, "idle", "Spin", "spin").AddTransition("Spin", false, "idle");

		Shoot(BigWater, turn);
		Hold(0.6f);
		// A shot while nobody stands on the platform does not start it.
		Assert.False(pf.platformActivated);
		Shoot(BigWater, turn);
		Run(0.1f);
		Assert.True(In(turn, "spin") && audio.isPlaying);
		Run(3f);
		Assert.Equal(V(9f, -1f), pf.transform.position);
		Assert.InRange(P.x, 8.3f, 9.7f);
		// At the end of the trip the wheel stops spinning and its looping sound stops.
		Assert.False(In(turn, "spin") || audio.isPlaying);
		Hold(0.6f);
		Run(3.3f);
		Assert.Equal(V(3f, -1f), pf.transform.position);
	}

	[Fact]
	public void JumpingUpThroughAOneWayPlatformClearsIsAbovePlatform()
	{
		Level(1, 2);
		// Solid one-way platform spanning y 1.0 to 1.2 above the start.
		Box(Obj("OneWayPlatform", 0f, 1.1f), 2f, 0.2f, false);
		// Pivot at a standing player's centre, box around the platform
		Area<Script_PlatformOneWayTrigger>(0f, 2.2f).GetComponent<BoxCollider2D>().offset = new Vector2(0f, -1.6f);
		Hold(0.04f, "Button_Jump");
		// isAbovePlatform clears while the player rises through the platform, then sets once the
		// player is above it.
		Assert.True(Engine.RunUntil(() => !p.isAbovePlatform, 0.5f));
		Assert.True(Engine.RunUntil(() => p.isAbovePlatform, 1f));
		Run(1f);
		// Landed on it, the player's centre is at y 2.2.
		Near(2.2f, P.y);
		Assert.True(p.isAbovePlatform && p.grounded);
	}

	[Fact]
	public void SpikesCycleOnEntryHurtNearTheTopSoundInView()
	{
		Level(1, 2);
		var trap = Area<Script_ActivateSpikes>(3f, 0f);
		var spikes = new Script_Spikes[2];
		for (int i = 0; i < 2; i++) {
			// Children of the trap at local x 0 and 40: one near the player, one far out of view.
			spikes[i] = Area<Script_Spikes>(40f * i, 0f, null, "Damager", trap);
			Set(spikes[i], "animator", Anim(spikes[i], "Spike_Idle", "Up", "Spike_Up", "Down", "Spike_Down"));
			Set(spikes[i], "boxCollider", spikes[i].GetComponent<BoxCollider2D>());
			Obj("SpikeObject", 0f, 0f, spikes[i]).AddComponent<SpriteRenderer>();
			Fx(spikes[i]);
		}
		Hold(0.6f);
		// Walking into the trap raises the spikes.
		Assert.True(In(spikes[0], "Spike_Up"));
		Run(0.6f);
		// Still 3 hearts at 0.6 s; the hit lands by 1.1 s, near the top of the rise.
		Assert.Equal(3, Hp);
		Run(0.5f);
		Assert.Equal(2, Hp);
		Run(0.8f);
		Assert.True(In(spikes[0], "Spike_Down"));
		Run(1.8f);
		// The cycle runs on while the player stays: down, then up again.
		Assert.True(In(spikes[0], "Spike_Up") && In(spikes[1], "Spike_Up"));
		// Only the spike in view plays its sound, twice; the far one stays silent.
		Assert.Equal(new[] { 2, 0 }, spikes.Select(s => Played(s, "SpikeUp")));
	}

	[Fact]
	public void FireBlockLightsOnEntryAndGoesOutAfterFiveWaterballs()
	{
		Level(2, 2);
		GameObject group = Obj("FireBlocks", 6f, 0.5f);
		// The blocks start hidden; the trigger at x 2 shows them.
		group.SetActive(false);
		GameObject block = Obj("FireBlock", 0f, 0f, group, "FireMonster");
		block.AddComponent<AudioSource>();
		var script = block.AddComponent<Script_FireBlock>();
		Set(script, "boxCollider", Box(block, 1f, 2f, false));
		Set(script, "damagerBoxCollider", Box(Obj("Damager", 0f, 0f, block, "Damager"), 1.4f, 2.2f));
		Set(script, "fireBlockBody", Fx(block));
		GameObject flash = Obj("FireDamaged", 0f, 0f, block);
		flash.SetActive(false);
		Set(script, "fireDamaged", flash);
		Area<Script_FireBlockTrigger>(2f, 0f).fireObject = group;

		Hold(0.5f);
		Assert.Equal(1, Played(script, "LightUp"));
		Common.Click(GameObject.Find("Button_WaterMode"));
		Run(0.8f);
		// Each of five waterballs sizzles and shows the damage flash.
		for (int i = 1; i <= 5; i++) {
			Common.Click(GameObject.Find("Button_FireShoot"));
			Run(0.4f);
			Assert.Equal(i, Played(script, "Sizzle"));
			Assert.True(flash.activeSelf);
		}
		Run(0.5f);
		// The destroyed group compares equal to null through Unity's == on objects.
		Assert.True(group == null);
	}

	[Fact]
	public void VinesPutThePlayerBackAtTheStartForOneHeart()
	{
		Level(1, 5);
		Area<Script_Level5Vines>(3f, 0f);
		Hold(0.5f);
		// Touching the vines puts the player back near the start, x 0 to 0.5.
		Assert.InRange(P.x, 0f, 0.5f);
		// It costs one of the three hearts.
		Assert.Equal(2, Hp);
	}

	[Fact]
	public void FireSwitchesLowerPulleyDropBoulderSlidePlatformOnce()
	{
		Level(3, 4);
		// A solid pulley at x 20 blocks the way until it lowers.
		BoxCollider2D pulley = Box(Obj("Pulley", 20f, 1f), 1f, 3f, false);
		ParticleSystem dust = Fx(pulley);
		pulley.gameObject.AddComponent<Script_Level2Pulley>();
		var sw = Area<Script_SwitchTrigger>(9f, 1f, "tailFlame");
		Set(sw, "triggerTargetObjectAnimator", Anim(pulley, "idle", "Activated", "scroll down"));
		var boulder = Area<Script_Stage3Level4BoulderTrigger>(5f, 1f, "tailFlame");
		GameObject rock = Obj("Boulder", 12f, 3f);
		Box(rock, 1f, 1f, false);
		boulder.boulderRigidBody2D = rock.AddComponent<Rigidbody2D>();
		boulder.boulderRigidBody2D.isKinematic = true;
		var slide = Area<Script_Stage3Level5PlatformTrigger>(5f, 4f, "tailFlame");
		TweenPosition tween = slide.platformTweenPosition = Obj("Platform", 16f, 2f).AddComponent<TweenPosition>();
		tween.from = tween.transform.position;
		tween.to = V(16f, 5f);
		tween.enabled = false;
		for (int shot = 0; shot < 2; shot++) {
			Run(0.5f);
			// The boulder sits at y 3 before the first shot and has fallen to y 0 before the
			// second.
			Near(3f - 3f * shot, rock.transform.position.y);
			Shoot(BigFire, sw);
			// The pulley's collider is still on right after the first shot; after the second
			// nothing shakes.
			Assert.True(dust.isPlaying && pulley.enabled == (shot == 0));
			Assert.Equal(shot == 0, Shake != Vector3.zero);
			Shoot(BigFire, boulder);
			Shoot(BigFire, slide);
			Run(1.2f);
			// 1.2 s later the pulley's collider is off and the shake has ended.
			Assert.False(pulley.enabled || Shake != Vector3.zero);
			Assert.Equal(V(16f, 5f), tween.transform.position);
		}
		// Across both rounds the boulder switch lights and breaks only once.
		Assert.Equal(new[] { "LightUp", "WoodBreak" }, boulder.GetComponent<AudioSource>().played);
		Assert.Equal(new[] { 1, 1 }, new[] { Played(sw, "BigObjectMove"), Played(slide, "BigObjectMove") });
	}

	[Fact]
	public void PalmTreeBurnsAwayPlantShrinksOrGrowsFromTheOtherState()
	{
		Level(2, 2);
		var palm = Area<Script_PalmTree>(3f, 3f, null, "Tree");
		BoxCollider2D tree = palm.GetComponent<BoxCollider2D>();
		tree.isTrigger = false;
		palm.gameObject.AddComponent<SkeletonAnimator>();
		Anim(palm, "idle", "Burn", "burned");
		var plant = Area<Script_ShrinkgrowPlant>(6f, 0.5f, null, "Tree");
		Anim(plant, "idle", "Shrink", "shrink", "Grow", "grow");
		EdgeCollider2D edge = Obj("Platform", 0f, 0f, plant).AddComponent<EdgeCollider2D>();
		edge.offset = new Vector2(0f, 1.05f);
		GameObject oneWay = Obj("OneWayTrigger", 0f, 2.53f, plant);
		Set(plant, "plantPlatform", edge);
		Set(plant, "plantPlatformOneWayTrigger", oneWay);

		Shoot(BigFire, tree);
		// Burning turns the tree's solid collider off at once.
		Assert.False(tree.enabled);
		Assert.Equal(1, Played(tree, "Burning"));
		Shoot(BigFire, plant);
		Run(0.3f);
		// The shrink moves the platform's edge down from its offset of 1.05; 0.3 s in it is
		// between 0.2 and 0.8.
		Assert.InRange(edge.offset.y, 0.2f, 0.8f);
		Run(0.5f);
		Near(0f, edge.offset.y);
		// The one-way trigger drops about as far: 2.53 − 1.05 = 1.48, within 0.1 of 1.47.
		Near(1.47f, oneWay.transform.localPosition.y);
		// Fire on a shrunk plant does nothing; water grows it back to 1.05 and 2.53.
		Shoot(BigFire, plant);
		Shoot(BigWater, plant);
		Run(0.8f);
		Near(1.05f, edge.offset.y);
		Near(2.53f, oneWay.transform.localPosition.y);
		Shoot(BigWater, plant);
		// Water on a grown plant adds no sound: only one shrink and one grow.
		Assert.Equal(new[] { "Shrink", "Grow" }, plant.GetComponent<AudioSource>().played);
		// The burned tree is destroyed by the end.
		Assert.True(tree == null);
	}

	[Fact]
	public void BatsFlyUnlessFlyingDoorPortalOpensAndCloses()
	{
		Level(1, 2);
		var batTrigger = Area<Script_BatTrigger>(2f, 0f);
		ParticleSystem bats = Fx(batTrigger);
		bats.loop = false;
		// A 3 s burst that does not loop.
		bats.duration = 3f;
		Set(batTrigger, "bats", bats);
		var door = Area<Script_DoorPortal>(5f, 0f);
		ParticleSystem vortex = Fx(door);
		vortex.name = "Vortex";
		Hold(1f);
		Assert.True(bats.isPlaying && vortex.isPlaying);
		Hold(0.4f);
		Assert.False(vortex.isPlaying);
		// Walking past the door opens, then closes, its vortex.
		Assert.Equal(new[] { "Open", "Close" }, door.GetComponent<AudioSource>().played);
		// Passing back through the bat trigger while the burst still plays does not restart it, so
		// it ends on time.
		Hold(1.2f, "Button_Left");
		Run(0.5f);
		Assert.True(bats.isPlaying);
		Run(0.3f);
		Assert.False(bats.isPlaying);
		Hold(0.6f);
		// Entering once the burst is over plays it again.
		Assert.True(bats.isPlaying);
	}

	[Fact]
	public void RubbishIsCollectedAndDisableGameObjectHidesAfterAFrame()
	{
		Level(1, 2);
		// A 10 wide collector at y −5 spans x −25 to −15, under both falling boxes.
		Area<Script_GarbageCollector>(-20f, -5f).GetComponent<BoxCollider2D>().size = new Vector2(10f, 1f);
		GameObject rubbish = Obj("Rock", -21f, 0f, null, "Rubbish"), crate = Obj("Crate", -19f, 0f);
		foreach (GameObject go in new[] { rubbish, crate }) {
			Box(go, 0.5f, 0.5f, false);
			go.AddComponent<Rigidbody2D>();
		}
		Obj("Hint", 2f, 2f).AddComponent<Script_DisableGameObject>();
		Engine.Step();
		// One step hides the hint, and GameObject.Find skips inactive objects.
		Assert.Null(GameObject.Find("Hint"));
		Run(1.5f);
		// Only the object tagged Rubbish is destroyed; the crate stays.
		Assert.True(rubbish == null && crate != null);
	}
}
