/*
 * Builds monsters from bare GameObjects inside a loaded level, or takes the ones a level scene
 * places, then checks their movement, facing, attacks and deaths by stepping time. Play loads a
 * level and waits for gameStart, and PlayerTo moves the player and runs 0.1 s so triggers and AI
 * can react. Monster, Trigger, Body and Particles assemble the parts a monster script looks up,
 * and the script component is added after them. Shoot, Kill, Touch, Melee, Shooter and Strikes
 * hold the checks the facts reuse, sharing the level, the player and the Health read from the HUD.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using Xunit;

public class MonsterTests : Harness
{
	/// <summary>
	/// Set by Play and read by the helpers, so every test calls Play first, either directly or
	/// through a builder.
	/// </summary>
	Script_LevelManager level;
	GameObject player;

	// A level played past Go; the player stands at x 0
	void Play(string scene = "Scene_Stage1_Level2")
	{
		SceneManager.LoadScene(scene);
		level = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
		player = GameObject.Find("Player");
		// Waits up to 10 s for the level's start, so the checks begin only once play is live.
		Assert.True(Engine.RunUntil(() => level.gameStart, 10f));
	}

	/// <summary>
	/// Hearts left, read from the HUD on each access so that before and after values can be
	/// compared.
	/// </summary>
	int Health => GameObject.Find("Health").GetComponent<Script_HealthUI>().healthPoint;

	void PlayerTo(float x)
	{
		// y 0.5 matches the height of monsters and free-standing triggers, so overlaps depend on x
		// alone.
		player.transform.position = new Vector3(x, 0.5f, 0f);
		Engine.Run(0.1f);
	}

	// Monster parts as a level's prefabs have them

	static GameObject Monster(string name, string tag, float x)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = new Vector3(x, 0.5f, 0f);
		go.AddComponent<AudioSource>();
		// A 1.2 by 2 body collider, which Kill expects to be switched off on death.
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 2f);
		return go;
	}

	static GameObject Trigger(GameObject parent, string name, float x, float width)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		// A child sits at its parent's height, while free-standing triggers such as waypoints and
		// edges get y 0.5 to line up with monsters.
		go.transform.localPosition = new Vector3(x, parent != null ? 0f : 0.5f, 0f);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(width, 2f);
		return go;
	}

	// The skeleton child played by the monster's animator controller
	static Animator Body(GameObject m, string walk = "Walking", string death = "Burned", string dead = "burned")
	{
		GameObject body = Common.Child(m, m.name + "Body");
		Animator a = body.AddComponent<Animator>();
		// The parameter and state names come in as arguments because monsters differ. The fat
		// cactus passes Walk, Attacked and burn2 in place of the defaults.
		a.AddState("idle", 1f, true);
		a.AddState("walk", 1f, true);
		a.AddState("attack", 1f);
		a.AddState(dead, 1f);
		a.AddTransition(walk, "walk");
		a.AddTransition("walk", walk, false, "idle");
		a.AddTransition("Attack", "attack");
		a.AddTransition("Attack", false, "idle");
		a.AddTransition(death, dead);
		// Skin reads the colour from the SkeletonAnimator on this child.
		body.AddComponent<SkeletonAnimator>();
		return a;
	}

	static ParticleSystem Particles(GameObject m, string name = "Hit") => Common.Child(m, name).AddComponent<ParticleSystem>();

	// What a monster shows

	static Spine.Skeleton Skin(GameObject m) =>
		m.GetComponentInChildren<SkeletonAnimator>()?.skeleton ?? m.GetComponentInChildren<SkeletonAnimation>().skeleton;

	/// <summary>
	/// Monsters with an Animator are checked by state name. The mountain kid, which has only a
	/// SkeletonAnimation, is checked by its current animation name.
	/// </summary>
	static bool In(GameObject m, string state) =>
		m.GetComponentInChildren<Animator>() is Animator a ? a.GetCurrentAnimatorStateInfo(0).IsName(state)
			: m.GetComponentInChildren<SkeletonAnimation>().AnimationName == state;

	/// <summary>
	/// Counts how many times a clip name appears in the monster's own source, so repeated sounds
	/// can be counted.
	/// </summary>
	static int Sounds(GameObject m, string clip) => m.GetComponent<AudioSource>().played.Count(c => c == clip);

	// A projectile flies in from the monster's left; true when it flashed red
	bool Shoot(GameObject m, string ball)
	{
		// The projectile comes from the player's prefab folder and is placed 1.5 units to the
		// monster's left.
		GameObject p = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Characters/Vanness/" + ball));
		p.transform.position = m.transform.position - new Vector3(1.5f, 0f, 0f);
		// A hit shows as the skeleton's green channel dropping below 0.5 within 0.4 s. The extra
		// 0.3 s lets the flash and the projectile finish before the next shot.
		bool red = Engine.RunUntil(() => Skin(m).g < 0.5f, 0.4f);
		Engine.Run(0.3f);
		return red;
	}

	// The other element's ball does nothing; its own hurts it (flash, sound) until the last hit
	// kills it: counted once, collider off, the death animation, the fade, then it is gone
	void Kill(GameObject m, int health, string dead)
	{
		// A FireMonster tag takes water, and every other tag used here takes fire.
		string ball = m.tag == "FireMonster" ? "WaterProjectile" : "FireProjectile";
		ParticleSystem hit = m.transform.Find("Hit")?.GetComponent<ParticleSystem>();
		// The monster's own element comes first and must cause no flash.
		Assert.False(Shoot(m, m.tag == "FireMonster" ? "FireProjectile" : "WaterProjectile"));
		// These are the health - 1 non-lethal hits. For example, 5 health gives four flashes and
		// four Damage sounds while monstersKilled stays at 0.
		for (int i = 1; i < health; i++) {
			Assert.True(Shoot(m, ball));
			// Monsters built without a Hit child skip the particle check.
			Assert.True(hit == null || hit.isPlaying);
		}
		Assert.Equal(health - 1, Sounds(m, "Damage"));
		Assert.Equal(0, level.monstersKilled);
		Assert.True(Shoot(m, ball));
		Assert.Equal(1, level.monstersKilled);
		Assert.False(m.GetComponent<BoxCollider2D>().enabled);
		Assert.True(In(m, dead));
		// The fade shows as alpha below 1 within 3 s. After that a shot no longer flashes, and the
		// object is destroyed within another 3 s without being counted a second time.
		Assert.True(Engine.RunUntil(() => Skin(m).a < 1f, 3f));
		Assert.False(Shoot(m, ball));
		Assert.True(Engine.RunUntil(() => m == null, 3f));
		Assert.Equal(1, level.monstersKilled);
	}

	// Touching it costs the player a heart through Script_DamageCheck
	void Touch(GameObject m)
	{
		int before = Health;
		PlayerTo(m.transform.position.x);
		Assert.Equal(before - 1, Health);
	}

	static GameObject[] Bullets() => GameObject.FindGameObjectsWithTag("MonsterBullet");

	// Starts the level's conversation as its trigger does, and skips it
	void Converse()
	{
		Script_Conversation c = GameObject.Find("Conversation").GetComponent<Script_Conversation>();
		// The conversation is started by calling startConversation, skipped after 0.5 s, and must
		// end within 3 s.
		c.startConversation();
		Engine.Run(0.5f);
		Common.Click(c.skipButton);
		Assert.True(Engine.RunUntil(() => !c.conversationOn, 3f));
	}

	// A stationary melee monster: it attacks while the player's feet are in its range child,
	// turned toward him; hit particles on each hit; five health
	GameObject Melee<T>(string tag, string dead) where T : Component
	{
		Play();
		// The monster stands at x 3 with a 4-wide Range child, so its range covers x 1 to 5.
		GameObject m = Monster(typeof(T).Name, tag, 3f);
		Body(m, dead: dead);
		Particles(m);
		Trigger(m, "Range", 0f, 4f).AddComponent<Script_MonsterRange>();
		m.AddComponent<T>();
		Engine.Run(0.2f);
		Assert.True(In(m, "idle"));
		// At 4.5 the player is on its right inside the range, so it attacks and flips to scale x
		// -1. At 1.5, on its left, it turns back to 1.
		PlayerTo(4.5f);
		Assert.True(In(m, "attack"));
		Assert.Equal(-1f, m.transform.localScale.x);
		PlayerTo(1.5f);
		Assert.Equal(1f, m.transform.localScale.x);
		return m;
	}

	void TouchAndKill(GameObject m, int health, string dead)
	{
		Touch(m);
		// Moving the player to x -10 keeps him out of every range while the monster is shot.
		PlayerTo(-10f);
		Kill(m, health, dead);
	}

	[Fact]
	public void BokChoyAttacksThePlayerInItsRangeFacingHimAndBurnsAfterFiveFireballs()
	{
		GameObject m = Melee<Script_BokChoy>("PlantMonster", "burned");
		// At 8 the player is outside the range, so the monster returns to idle.
		PlayerTo(8f);
		Assert.True(In(m, "idle"));
		TouchAndKill(m, 5, "burned");
	}

	[Fact]
	public void TreantSwingsAtThePlayerInItsRangeFacingHimAndBurnsAfterFiveFireballs()
	{
		TouchAndKill(Melee<Script_Treant>("PlantMonster", "burned"), 5, "burned");
	}

	[Fact]
	public void DarkForestTreantSwingsAtThePlayerInItsRangeAndFallsAfterFiveWaterballs()
	{
		TouchAndKill(Melee<Script_DarkForestTreant>("FireMonster", "damage"), 5, "damage");
	}

	// In range it faces the player and shoots every 3 s, 0.5 s after its attack, the way it faces;
	// the bullet flies on its one impulse, hurts the player and goes when out of the camera's view
	void Shooter<T>(string range, string bullet) where T : Component
	{
		Play();
		// The shooter stands at x 4 with a 10-wide range child covering x -1 to 9, so the player
		// at 0 is inside from the start and on its left.
		GameObject m = Monster(typeof(T).Name, "PlantMonster", 4f);
		Body(m);
		Trigger(m, range, 0f, 10f).AddComponent<Script_MonsterRange>();
		m.AddComponent<T>();
		float start = Time.time;
		// By 0.4 s it is attacking, with one Attack sound but no bullet yet. By 0.6 s the bullet
		// exists and moves left at 3.5, the way it faces.
		Engine.Run(0.4f);
		Assert.True(In(m, "attack"));
		Assert.Equal(1, Sounds(m, "Attack"));
		Assert.Empty(Bullets());
		Engine.Run(0.2f);
		GameObject first = Bullets().Single();
		Assert.Equal(bullet + "(Clone)", first.name);
		Assert.Equal(-3.5f, first.GetComponent<Rigidbody2D>().velocity.x, 3);
		// Moving the player to 7 turns it to scale -1 before the next shot.
		PlayerTo(7f);
		Assert.Equal(-1f, m.transform.localScale.x);
		Assert.True(Engine.RunUntil(() => first == null, 2f));
		// The second Attack comes about 3 s after the first. Its bullet flies right at 3.5 and
		// must take a heart.
		Assert.True(Engine.RunUntil(() => Sounds(m, "Attack") == 2, 3f));
		Assert.InRange(Time.time - start, 2.95f, 3.1f);
		Assert.True(Engine.RunUntil(() => Bullets().Length == 1, 0.6f));
		Engine.Step();
		Assert.Equal(3.5f, Bullets()[0].GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.True(Engine.RunUntil(() => Health == 2, 2f));
		// With the player away from the range, the 2 s wait lets any bullet still in flight clear
		// before the touch and kill checks.
		PlayerTo(-10f);
		Engine.Run(2f);
		TouchAndKill(m, 5, "burned");
	}

	[Fact]
	public void ScarecrowShooterShootsLeafBulletsAtThePlayerInRangeEveryThreeSeconds()
	{
		Shooter<Script_ScarecrowShooter>("ScarecrowShooterMonster", "LeafBullet");
	}

	[Fact]
	public void PumpkinShooterShootsFireBulletsAtThePlayerInRangeEveryThreeSeconds()
	{
		Shooter<Script_PumpkinShooter>("PumpkinShooterMonster", "FireBullet");
	}

	// A fat cactus standing on its first waypoint
	GameObject Cactus()
	{
		Play();
		// The cactus starts on WayPointA at x 3. WayPointB is at 7, and a moveSpeed of 1 makes
		// each leg take about 4 s.
		GameObject m = Monster("FatCactus", "PlantMonster", 3f);
		m.AddComponent<Rigidbody2D>();
		Body(m, "Walk", "Attacked", "burn2");
		Particles(m);
		Trigger(null, "WayPointA", 3f, 1f);
		Trigger(null, "WayPointB", 7f, 1f);
		m.AddComponent<Script_FatCactus>().moveSpeed = 1f;
		return m;
	}

	[Fact]
	public void FatCactusPatrolsBetweenItsWayPointsWaitingAndTurningAtEach()
	{
		GameObject m = Cactus();
		for (int turn = 0; turn < 2; turn++) {
			float x = m.transform.position.x, scale = m.transform.localScale.x;
			// At 2.9 s it is still idle in place. By 3.2 s it walks with its scale flipped and
			// moves in the direction of the old scale's sign.
			Engine.Run(2.9f);
			Assert.True(In(m, "idle"));
			Assert.Equal(x, m.transform.position.x, 2);
			Engine.Run(0.3f);
			Assert.True(In(m, "walk"));
			Assert.Equal(-scale, m.transform.localScale.x);
			Assert.Equal(scale, Math.Sign(m.transform.position.x - x));
			// The next waypoint, 4 units away, must be reached and the monster back in idle within
			// 4 s.
			Assert.True(Engine.RunUntil(() => In(m, "idle"), 4f));
		}
		// The fat cactus has three health.
		TouchAndKill(m, 3, "burn2");
	}

	// Walks toward the player until the left edge, strikes with its damager when he comes close
	// (switched on from minSwing of the attack), at most once per 2 s
	void Strikes(GameObject m, float edge, float minSwing, float maxSwing)
	{
		BoxCollider2D damager = m.transform.Find("Damager").GetComponent<BoxCollider2D>();
		Animator a = m.GetComponentInChildren<Animator>();
		// With the player 1.5 units left of the edge, the monster plays InRange once and walks
		// toward him.
		PlayerTo(edge - 1.5f);
		Assert.True(Engine.RunUntil(() => In(m, "walk"), 0.5f));
		Assert.Equal(1, Sounds(m, "InRange"));
		Assert.True(Engine.RunUntil(() => In(m, "idle"), 8f));
		// It stops at edge + 1.1, for example 4.1 for an edge at 3, rather than walking on toward
		// the player.
		Assert.Equal(edge + 1.1f, m.transform.position.x, 1);
		PlayerTo(edge - 0.1f);
		// on records the swing's normalized time at the first moment the damager is enabled, and
		// it must fall inside the monster's window.
		float on = -1f;
		Assert.True(Engine.RunUntil(() => {
			if (damager.enabled && on < 0f)
				on = a.GetCurrentAnimatorStateInfo(0).normalizedTime;
			return Health == 2;
		}, 2f));
		Assert.InRange(on, minSwing, maxSwing);
		Assert.Equal(1, Sounds(m, "Attack"));
		Engine.Run(0.3f);
		// The damager is live once per swing
		Assert.False(damager.enabled);
		// The player is put back in place. About 1.3 s after the hit there is still only one
		// Attack, and the second comes within the following second.
		PlayerTo(edge - 0.1f);
		Engine.Run(0.9f);
		Assert.Equal(1, Sounds(m, "Attack"));
		Assert.True(Engine.RunUntil(() => Health == 1, 1f));
		Assert.Equal(2, Sounds(m, "Attack"));
		// At 15 units left of the edge the player is out of reach, and the monster then takes six
		// health to kill.
		PlayerTo(edge - 15f);
		Kill(m, 6, "burned");
	}

	GameObject Striker<T>(string tag) where T : MonoBehaviour
	{
		Play();
		// The LeftEdge is at 3 and the monster at 6. The body is kinematic, so physics forces do
		// not move it.
		Trigger(null, "LeftEdge", 3f, 1f);
		GameObject m = Monster(typeof(T).Name, tag, 6f);
		m.AddComponent<Rigidbody2D>().isKinematic = true;
		Body(m);
		// The damager starts disabled, one unit to the monster's left and tagged Damager. SetField
		// hands its collider to the script's damagerBoxCollider field.
		GameObject damager = Trigger(m, "Damager", -1f, 1f);
		damager.tag = "Damager";
		damager.GetComponent<BoxCollider2D>().enabled = false;
		Common.SetField(m.AddComponent<T>(), "damagerBoxCollider", damager.GetComponent<BoxCollider2D>());
		return m;
	}

	[Fact]
	public void MountainMonkeyWalksToThePlayerAndStrikesAtMostEveryTwoSeconds()
	{
		Strikes(Striker<Script_MountainMonkey>("PlantMonster"), 3f, 0.5f, 0.55f);
	}

	[Fact]
	public void PunkFireImpWalksToThePlayerStopsAtTheEdgeAndStrikesWithItsDamager()
	{
		Strikes(Striker<Script_PunkFireImp>("FireMonster"), 3f, 0.4f, 0.45f);
	}

	[Fact]
	public void KongJuniorWaitsForItsConversationThenChasesAlongItsLedgeAndStrikesInItsSwingWindow()
	{
		Play("Scene_Stage1_Level4");
		GameObject m = GameObject.Find("KongJunior");
		// Before its conversation it stays at kongX with the player 4 units away, and a big
		// fireball does not hurt it.
		PlayerTo(LevelScene.kongX - 4f);
		Engine.Run(1f);
		Assert.Equal(LevelScene.kongX, m.transform.position.x);
		Assert.False(Shoot(m, "FireProjectileBig"));
		Converse();
		// Its edge lies 3 units left of kongX, so it stops at kongX - 1.9.
		Strikes(m, LevelScene.kongX - 3f, 0.5f, 0.6f);
	}

	// Walks right from the start in the form; skips each tutorial on the way, stops to shoot the
	// monster when it comes within 7 units, and goes on to the door
	void WalkToTheDoorPast(string form, GameObject m)
	{
		Script_Conversation c = GameObject.Find("Conversation").GetComponent<Script_Conversation>();
		Button formButton = GameObject.Find(form).GetComponent<Button>();
		// The form button must become interactable within 5 s, and the test waits 1 s after
		// clicking it.
		Assert.True(Engine.RunUntil(() => formButton.interactable, 5f));
		Common.Click(formButton.gameObject);
		Engine.Run(1f);
		EventTrigger right = GameObject.Find("Button_Right").GetComponent<EventTrigger>();
		GameObject win = GameObject.Find("Canvas").transform.Find("WinUI").gameObject;
		// near is true while nothing has been killed and the monster is less than 7 units ahead of
		// the player.
		Func<bool> near = () => level.monstersKilled == 0 && m.transform.position.x - player.transform.position.x < 7f;
		while (!win.activeSelf) {
			// The test holds right until a conversation starts, the level is won, or the monster
			// is near, allowing up to 20 s for each stretch.
			right.OnPointerDown(new BaseEventData(EventSystem.current));
			Assert.True(Engine.RunUntil(() => c.conversationOn || win.activeSelf || near(), 20f));
			right.OnPointerUp(new BaseEventData(EventSystem.current));
			if (c.conversationOn) {
				Assert.True(Engine.RunUntil(() => c.skipButton.activeInHierarchy, 2f));
				Common.Click(c.skipButton);
				Assert.True(Engine.RunUntil(() => !c.conversationOn, 3f));
			}
			// The test fires up to 20 shots 0.35 s apart at each stop, and the loop ends as soon
			// as the kill counter moves.
			for (int shot = 0; shot < 20 && near(); shot++) {
				Common.Click(GameObject.Find("Button_FireShoot"));
				Engine.Run(0.35f);
			}
		}
	}

	[Fact]
	public void KongJuniorAndTheMudMonsterStandBeforeTheDoorAndKillingThemOnTheWayMeetsEveryTarget()
	{
		// Each run pairs a level with the form button to pick and the monster the walk stops for.
		foreach ((string scene, string form, string monster) in new[] {
			("Scene_Stage1_Level4", "Button_FireMode", "KongJunior"), ("Scene_Stage3_Level3", "Button_WaterMode", "MudMonster") }) {
			Play(scene);
			WalkToTheDoorPast(form, GameObject.Find(monster));
			// The test waits 2 s before reading the win screen's counters.
			Engine.Run(2f);
			// All three fragments and the one monster are expected, giving the level 3 stars.
			Assert.Equal("3 / 3", GameObject.Find("Text_FinalFragments").GetComponent<Text>().text);
			Assert.Equal("1 / 1", GameObject.Find("Text_FinalMonsters").GetComponent<Text>().text);
			Assert.Equal(3, PlayerPrefs.GetInt(scene + "TotalStars"));
		}
	}

	[Fact]
	public void MountainKidWindsUpChargesToAnEdgeAttacksThereAndChargesAgainOnlyAwayFromIt()
	{
		Play();
		// The edges are at 2 and 12. The kid starts at 6 with gravity scale 3 and Dust particles,
		// and with no Animator, so In reads its SkeletonAnimation.
		Trigger(null, "LeftEdge", 2f, 1f);
		Trigger(null, "RightEdge", 12f, 1f);
		GameObject m = Monster("MountainKid", "PlantMonster", 6f);
		m.AddComponent<Rigidbody2D>().gravityScale = 3f;
		Common.Child(m, "Body").AddComponent<SkeletonAnimation>();
		Particles(m, "Dust");
		m.AddComponent<Script_MountainKid>();
		// At 1.9 s it is winding up in place, and within 0.2 s more it runs. The player at 0 is on
		// its left, so it charges and attacks at about x 3, one unit inside the left edge.
		Engine.Run(1.9f);
		Assert.True(In(m, "ready to attack"));
		Assert.Equal(6f, m.transform.position.x, 2);
		Assert.True(Engine.RunUntil(() => In(m, "run"), 0.2f));
		Assert.True(Engine.RunUntil(() => In(m, "attack"), 1f));
		Assert.InRange(m.transform.position.x, 2.9f, 3.2f);
		// It then idles, and with the player still on the edge's side it stays idle.
		Engine.Run(1.1f);
		Assert.True(In(m, "Idle"));
		Engine.Run(1f);
		Assert.True(In(m, "Idle"));
		// The player at 8 is on its right, away from the edge, so it winds up turned to scale -1.
		PlayerTo(8f);
		Assert.True(In(m, "ready to attack"));
		Assert.Equal(-1f, m.transform.localScale.x);
		// Passing it to the edge's side during the wind-up does not turn the charge off the edge
		PlayerTo(0f);
		Assert.True(Engine.RunUntil(() => In(m, "run"), 2f));
		// Back at 8, the player is hit by the charge within 3 s, and the charge then ends in an
		// attack.
		PlayerTo(8f);
		Assert.True(Engine.RunUntil(() => Health == 2, 3f));
		Assert.True(Engine.RunUntil(() => In(m, "attack"), 1f));
		PlayerTo(-10f);
		// The mountain kid has eight health.
		Kill(m, 8, "burned");
	}

	[Fact]
	public void MudMonsterWaitsForItsConversationThenWalksToThePlayerAndBackHomeAndMeltsAtHalfHealth()
	{
		Play("Scene_Stage3_Level3");
		GameObject m = GameObject.Find("MudMonster");
		// With the player six units short of mudX, it does not move before its conversation, and a
		// big waterball does not hurt it.
		PlayerTo(LevelScene.mudX - 6f);
		Engine.Run(1f);
		Assert.Equal(LevelScene.mudX, m.transform.position.x, 2);
		Assert.False(Shoot(m, "WaterProjectileBig"));
		Converse();
		// After the conversation it walks in stone form and reaches the player within 6 s.
		Assert.True(In(m, "stone_walk"));
		Assert.True(Engine.RunUntil(() => Health == 2, 6f));
		// With the player 60 units away, it returns to within 1 unit of mudX and idles as rock.
		PlayerTo(60f);
		Assert.True(Engine.RunUntil(() => In(m, "Rock_Idle"), 12f));
		Assert.InRange(m.transform.position.x, LevelScene.mudX - 1f, LevelScene.mudX + 1f);
		// The next big waterball makes it melt, with one Melt sound and the melted idle, and Kill
		// then needs five more water hits.
		Assert.True(Shoot(m, "WaterProjectileBig"));
		Assert.Equal(1, Sounds(m, "Melt"));
		Assert.True(In(m, "melted_idle"));
		Kill(m, 5, "died");
	}

	[Fact]
	public void MudMonsterOnlyMeltsOnTheHitThatFirstTakesItToFiveOrBelow()
	{
		Play("Scene_Stage3_Level3");
		GameObject m = GameObject.Find("MudMonster");
		Converse();
		// Big waterball damage is raised to 10, so the first hit takes it to five or below at
		// once. It melts but is not killed and keeps its collider, and one small waterball then
		// kills it.
		PlayerPrefs.SetInt("BigWaterballDamage", 10);
		Assert.True(Shoot(m, "WaterProjectileBig"));
		Assert.Equal(0, level.monstersKilled);
		Assert.True(m.GetComponent<BoxCollider2D>().enabled);
		Assert.True(Shoot(m, "WaterProjectile"));
		Assert.Equal(1, level.monstersKilled);
		Assert.True(In(m, "died"));
		// The player coming into its range while it dies neither wakes nor moves it
		float x = m.transform.position.x;
		PlayerTo(LevelScene.mudX - 5f);
		Engine.Run(0.3f);
		Assert.True(In(m, "died"));
		Assert.Equal(x, m.transform.position.x, 2);
	}

	[Fact]
	public void AFatCactusKilledWhileWaitingAtAWayPointNeitherTurnsNorWalksOn()
	{
		GameObject m = Cactus();
		// After 2 s it is still waiting at WayPointA, and one big fireball kills it.
		Engine.Run(2f);
		Assert.True(Shoot(m, "FireProjectileBig"));
		Assert.Equal(1, level.monstersKilled);
		// Past its usual 3 s wait it stays in burn2, unturned at scale 1 and still at x 3.
		Engine.Run(1.5f);
		Assert.True(In(m, "burn2"));
		Assert.Equal(1f, m.transform.localScale.x);
		Assert.Equal(3f, m.transform.position.x, 2);
	}
}
