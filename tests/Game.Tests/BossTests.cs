/*
 * Drives the boss and hostage levels through scene loads and simulated button presses, then
 * asserts on tags, sound records, fragment counts, animations and saved PlayerPrefs. Play loads a
 * scene and reads through any opening conversation until Level.gameStart. WalkTo and Shoot act for
 * the player, and Watch records monster bullets and camera shakes against time. The lookup
 * properties search the loaded scene on every access, so each test loads its level with Boss or
 * Play before using them. The constructor switches tutorials off for each test, and one hostage
 * test switches them back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Boss levels and hostages from the example's scenes; the player's side is the buttons and
// balls from the projectile prefabs aimed at a target.
public class BossTests : Harness
{
	// The walks here are not about tutorials
	public BossTests() { LevelScene.tutorials = false; }

	/// <summary>
	/// These helpers look their object up by name or tag on each access, so they follow the scene
	/// that is loaded at that moment and are never stale after a reload.
	/// </summary>
	static Script_Conversation Talk => GameObject.Find("Conversation").GetComponent<Script_Conversation>();
	static Script_LevelManager Level => GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
	/// <summary>
	/// In the bar loops this reads as the number of bars lost, with a ceiling of 3: after the
	/// fourth bar the level is won instead.
	/// </summary>
	static int Fragments => GameObject.FindGameObjectsWithTag("Fragment").Length;
	/// <summary>
	/// Counts the "Hit" entries in the boss's record of played clips, so a projectile that the boss
	/// ignores adds nothing.
	/// </summary>
	static int Hits(GameObject boss) => boss.GetComponent<AudioSource>().played.Count(c => c == "Hit");
	static string Anim(GameObject go) => go.GetComponentInChildren<SkeletonAnimation>().AnimationName;
	static bool Won => GameObject.Find("WinUI") != null;
	/// <summary>
	/// This is the alpha of the angry-mode sky: 1 while Cikgu Noodle is angry and 0 before that or
	/// after the win.
	/// </summary>
	static float Skies => GameObject.Find("FierySkies").GetComponent<SpriteRenderer>().color.a;
	static Text HostageText => GameObject.Find("Text_Hostage").GetComponent<Text>();
	/// <summary>
	/// Minions and bosses may carry either Spine component, so SkeletonAnimator is tried first and
	/// SkeletonAnimation is the fallback.
	/// </summary>
	static Spine.Skeleton Skin(GameObject go) => go.GetComponentInChildren<SkeletonAnimator>()?.skeleton ?? go.GetComponentInChildren<SkeletonAnimation>().skeleton;
	/// <summary>
	/// A downed minion is inactive or has its collider off, and either one makes it count as down.
	/// </summary>
	static bool Standing(GameObject minion) => minion.activeSelf && minion.GetComponent<BoxCollider2D>().enabled;

	// Reads a conversation through: a tap shows the line whole, the next goes on
	static void Read()
	{
		Script_Conversation c = Talk;
		// Waits until the line is waiting for a tap or the talk has ended. The loop stops when the
		// talk is over or when a 10 s wait runs out.
		while (Engine.RunUntil(() => !c.conversationOn || c.stopConversation, 10f) && c.conversationOn) {
			Common.Click(c.bg);
			// One frame so the tap is handled before the next wait starts; otherwise the same line
			// could still read as waiting.
			Engine.Step();
		}
	}

	// Loads the level and plays its opening (a boss level's conversation, Ready, Go)
	static void Play(string scene)
	{
		SceneManager.LoadScene(scene);
		// Any conversation that appears before Go is read inside the wait, so a boss level's
		// opening talk does not stall it. A level without a talk simply waits for gameStart.
		Assert.True(Engine.RunUntil(() => { if (Talk.conversationOn && !Level.gameStart) Read(); return Level.gameStart; }, 20f));
	}

	/// <summary>
	/// For example, Boss(2) loads "Scene_Stage2_LevelBoss".
	/// </summary>
	static void Boss(int stage) => Play("Scene_Stage" + stage + "_LevelBoss");

	// Holds the left or right button until the player reaches x
	static void WalkTo(float x)
	{
		Transform player = GameObject.Find("Player").transform;
		// The direction comes from where the player stands now. The wait below holds for
		// right-walks until x >= target and for left-walks until x < target, so it ends as soon as
		// the player crosses x.
		bool right = player.position.x < x;
		EventTrigger button = GameObject.Find(right ? "Button_Right" : "Button_Left").GetComponent<EventTrigger>();
		button.OnPointerDown(new BaseEventData(EventSystem.current));
		Assert.True(Engine.RunUntil(() => right == player.position.x >= x, 10f));
		button.OnPointerUp(new BaseEventData(EventSystem.current));
		// The step lets the release take effect before the caller checks the position.
		Engine.Step();
	}

	// Balls from the player's prefab, 2 units left of the target, flying at it until the hit; one
	// that passes through is taken away after a second
	static void Shoot(string prefab, GameObject target, int times = 1)
	{
		for (int i = 0; i < times; i++) {
			// Instantiate returns an Object, hence the cast. The prefab name is appended to the
			// Resources path.
			GameObject ball = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Characters/Vanness/" + prefab));
			// Placing the ball to the left means it travels rightward into the target.
			ball.transform.position = target.transform.position - new Vector3(2f, 0f, 0f);
			// The ball gets one frame to start moving; otherwise a velocity that is still zero at
			// spawn would pass as a hit.
			Engine.Step();
			// A destroyed ball, or one whose x velocity is zero, counts as having hit. The balls
			// go one after another, so times = 5 means five separate hits in sequence.
			if (!Engine.RunUntil(() => ball == null || ball.GetComponent<Rigidbody2D>().velocity.x == 0f, 1f))
				UnityEngine.Object.Destroy(ball);
		}
	}

	// Steps for seconds, noting each new monster bullet and each shake (with the boss's x)
	static List<(float time, string what, float x)> Watch(GameObject boss, float seconds)
	{
		var seen = new List<(float, string, float)>();
		// The set is seeded with bullets already present, so only bullets fired during the watch
		// are noted. HashSet.Add returns false for one already seen, which makes it work as the
		// filter.
		var bullets = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("MonsterBullet"));
		float start = Time.time;
		bool shaking = false;
		Engine.RunUntil(() => {
			foreach (GameObject b in GameObject.FindGameObjectsWithTag("MonsterBullet").Where(bullets.Add))
				seen.Add((Time.time - start, "bullet", b.transform.position.x));
			// A shake is noted only on the frame it starts, because shaking keeps the previous
			// frame's state.
			if (!shaking && Script_CameraFunctions.Instance.shakeOffset != Vector3.zero)
				seen.Add((Time.time - start, "shake", boss.transform.position.x));
			shaking = Script_CameraFunctions.Instance.shakeOffset != Vector3.zero;
			// The condition never holds, so the watch always lasts the full number of seconds.
			return false;
		}, seconds);
		return seen;
	}

	[Fact]
	public void Stage1AnthonyLosesABarEachTimeHisMinionShieldFallsThenFreesFroggyAndTheLevelIsWon()
	{
		Boss(1);
		GameObject anthony = GameObject.Find("Anthony");
		Script_Anthony script = anthony.GetComponent<Script_Anthony>();
		// At Go: the shield is up and the conversation that explains it runs
		Assert.True(Talk.conversationOn);
		Assert.All(script.minions, m => Assert.True(m.activeSelf));
		Read();
		WalkTo(14f);

		// Traced: bars 0, 1, 2 and 3 leave 1, 2, 3 and 3 fragments.
		for (int bar = 0; bar < 4; bar++) {
			// The minions may still be rising from the previous bar, so the test waits until all
			// of them stand.
			Assert.True(Engine.RunUntil(() => script.minions.All(Standing), 10f));
			foreach (GameObject minion in script.minions) {
				// The tag stays "Shield" while any minion stands. The assertion runs before each
				// minion takes its five fireballs.
				Assert.Equal("Shield", anthony.tag);
				Shoot("FireProjectile", minion, 5);
			}
			// Once the last minion falls, Anthony is open, and two big fireballs take a bar.
			Assert.Equal("PlantMonster", anthony.tag);
			Shoot("FireProjectileBig", anthony, 2);
			Assert.Equal(Math.Min(bar + 1, 3), Fragments);
		}

		Assert.True(Engine.RunUntil(() => Won, 10f));
		Assert.Equal(1, PlayerPrefs.GetInt("FroggyUnlocked"));
		// Froggy counts as freed through the saved unlock, and Anthony counts as the level's
		// single kill.
		Assert.Equal(1, Level.monstersKilled);
	}

	[Fact]
	public void MinionsFlashRedToGreenDieAtFiveHitsAndAreRaisedAgainOnlyOnceFaded()
	{
		Boss(1);
		Read();
		WalkTo(14f);
		GameObject anthony = GameObject.Find("Anthony");
		GameObject[] minions = anthony.GetComponent<Script_Anthony>().minions;
		Spine.Skeleton skin = Skin(minions[0]);
		// Green is the resting colour. A hit flashes red, which has cleared again 0.2 s later.
		Assert.Equal(Color.green, skin.GetColor());

		Shoot("FireProjectile", minions[0]);
		Assert.Equal(Color.red, skin.GetColor());
		Engine.Run(0.2f);
		Assert.Equal(Color.green, skin.GetColor());
		// Traced: 1 + 3 = 4 hits and the minion still stands, while the fifth hit brings it down.
		Shoot("FireProjectile", minions[0], 3);
		Assert.True(Standing(minions[0]));
		Shoot("FireProjectile", minions[0]);
		Assert.False(Standing(minions[0]));
		Shoot("FireProjectile", minions[1], 5);

		// One minion stands: his shield takes the big fireballs
		Shoot("FireProjectileBig", anthony, 2);
		// With minions[2] still standing, neither big fireball registers a Hit or drops a
		// fragment.
		Assert.Equal(0, Hits(anthony));
		Assert.Equal(0, Fragments);

		Shoot("FireProjectile", minions[2], 5);
		Shoot("FireProjectileBig", anthony, 2);
		Assert.Equal(2, Hits(anthony));
		Assert.Equal(1, Fragments);
		// He raises the shield only once the last has faded and put itself away
		Spine.Skeleton last = Skin(minions[2]);
		// After 1.5 s the last minion is mid-fade (alpha below 1) and none stand. Within 2 s more
		// all have risen with full alpha.
		Engine.Run(1.5f);
		Assert.True(last.a < 1f);
		Assert.False(minions.Any(Standing));
		Assert.True(Engine.RunUntil(() => minions.All(Standing), 2f));
		Assert.Equal(1f, last.a);
		// The shield is back, so this ball leaves the hit count at 2.
		Shoot("FireProjectileBig", anthony);
		Assert.Equal(2, Hits(anthony));
	}

	[Fact]
	public void Stage2CikguNoodleLosesBarsToWaterballsTurnsAngryAfterTheTalkAndFreesSiKosong()
	{
		Boss(2);
		GameObject noodle = GameObject.Find("CikguNoodle");
		for (int bar = 0; bar < 4; bar++) {
			// Either he is back to "FireMonster" and open to hits, or the half-health talk has
			// started, which happens on the third pass.
			Assert.True(Engine.RunUntil(() => noodle.tag == "FireMonster" || Talk.conversationOn, 10f));
			if (bar == 2) {
				Read();
				Assert.True(Engine.RunUntil(() => noodle.tag == "FireMonster", 10f));
				// The sky alpha is compared to 3 decimals, since it is reached by fading.
				Assert.Equal(1f, Skies, 3);
				Assert.True(GameObject.Find("CFXM3_FireRain").GetComponent<ParticleSystem>().isPlaying);
				Assert.Equal("Idle(angry mode)", Anim(noodle));
			}
			// Traced: five small waterballs leave him tagged "FireMonster", and four big ones then
			// take the bar.
			Shoot("WaterProjectile", noodle, 5);
			Assert.Equal("FireMonster", noodle.tag);
			Shoot("WaterProjectileBig", noodle, 4);
			Assert.Equal(Math.Min(bar + 1, 3), Fragments);
		}

		Assert.True(Engine.RunUntil(() => Won, 10f));
		Assert.Equal(1, PlayerPrefs.GetInt("Si KosongUnlocked"));
		Assert.Equal(1, Level.monstersKilled);
		// After the win the angry sky is gone again.
		Assert.Equal(0f, Skies);
	}

	[Fact]
	public void CikguNoodleShootsThreeThenDashesBetweenBAndCWithShakesAndReturnsToA()
	{
		Boss(2);
		GameObject noodle = GameObject.Find("CikguNoodle");
		// 33 s covers one full cycle: three shots, three dashes, a return and idle time, then the
		// next volley.
		var seen = Watch(noodle, 33f);

		var bullets = seen.Where(e => e.what == "bullet").ToList();
		Assert.Equal(4, bullets.Count);
		// xUnit compares doubles rounded to the given number of decimals, so the 3 s gaps are
		// checked to 0.1.
		Assert.InRange(bullets[0].time, 2f, 2.6f);
		// Every shot is fired from x = 18.
		Assert.All(bullets, b => Assert.Equal(18f, b.x));
		Assert.Equal(3f, bullets[1].time - bullets[0].time, 1);
		Assert.Equal(3f, bullets[2].time - bullets[1].time, 1);
		// Three dashes, a shake each, back to A, idle, the next volley
		var shakes = seen.Where(e => e.what == "shake").ToList();
		// The dashes go to x 12, then 26, then 12, with one shake per dash, and he ends at x 20.
		Assert.Equal(new[] { 12f, 26f, 12f }, shakes.Select(s => s.x));
		Assert.True(shakes[0].time > bullets[2].time);
		// The fourth bullet comes more than 3 s after the last shake, which is the idle time back
		// at x 20.
		Assert.True(bullets[3].time > shakes[2].time + 3f);
		Assert.Equal(20f, noodle.transform.position.x);
	}

	[Fact]
	public void CikguNoodleWaitsForTheTalkThenShootsFasterAndDashesSixTimes()
	{
		Boss(2);
		GameObject noodle = GameObject.Find("CikguNoodle");
		// Five big waterballs take the first bar. After he recovers to "FireMonster", five more
		// take the second bar, which starts the talk.
		Shoot("WaterProjectileBig", noodle, 5);
		Assert.True(Engine.RunUntil(() => noodle.tag == "FireMonster", 10f));
		Shoot("WaterProjectileBig", noodle, 5);

		// The talk holds the fight
		Assert.True(Engine.RunUntil(() => Talk.conversationOn, 3f));
		var held = Watch(noodle, 8f);
		// Only shots from x = 18 are counted. For 8 s of talk he fires none and the sky stays
		// dark.
		Assert.Empty(held.Where(e => e.what == "bullet" && e.x == 18f));
		Assert.Equal(0f, Skies);
		Read();

		var seen = Watch(noodle, 30f);
		var bullets = seen.Where(e => e.what == "bullet" && e.x == 18f).ToList();
		// In angry mode shots come 1.5 s apart, half the 3 s of the calm cycle.
		Assert.Equal(1.5f, bullets[1].time - bullets[0].time, 1);
		Assert.Equal(1.5f, bullets[2].time - bullets[1].time, 1);
		// The power-up shake at A, then six dashes
		Assert.Equal(new[] { 20f, 12f, 26f, 12f, 26f, 12f, 26f }, seen.Where(e => e.what == "shake").Select(s => s.x).Take(7));
	}

	[Fact]
	public void CikguNoodleLosingABarMidDashStopsBlinksDropsAFragmentAndWalksBackToA()
	{
		Boss(2);
		GameObject noodle = GameObject.Find("CikguNoodle");
		Shoot("WaterProjectileBig", noodle, 4);
		// Four big waterballs leave him one short of a bar. The wait holds until he is dashing
		// left past x 19.
		Assert.True(Engine.RunUntil(() => noodle.transform.position.x < 19f, 15f));
		Shoot("WaterProjectileBig", noodle);

		float stoppedAt = noodle.transform.position.x;
		// He stops where the fifth ball hit him, somewhere between the dash's start and its end at
		// 12.
		Assert.InRange(stoppedAt, 12.1f, 19f);
		Assert.Equal(1, Fragments);
		Assert.Equal("PlantMonster", noodle.tag);
		Spine.Skeleton skin = Skin(noodle);
		// The blink drops alpha to 0 within 0.5 s, and 0.6 s later it is back to 1 without his
		// having moved.
		Assert.True(Engine.RunUntil(() => skin.a == 0f, 0.5f));
		Engine.Run(0.6f);
		Assert.Equal(1f, skin.a);
		Assert.Equal(stoppedAt, noodle.transform.position.x);

		// While he recovers waterballs do not count
		int hits = Hits(noodle);
		// While he is tagged "PlantMonster" a waterball plays no "Hit".
		Shoot("WaterProjectile", noodle);
		Assert.Equal(hits, Hits(noodle));
		Assert.True(Engine.RunUntil(() => noodle.tag == "FireMonster", 5f));
		// He walks back to x 20 before he can be hit again.
		Assert.Equal(20f, noodle.transform.position.x);
		Shoot("WaterProjectile", noodle);
		Assert.Equal(hits + 1, Hits(noodle));
	}

	[Fact]
	public void Stage3TigerPutsOnMudArmourAfterTheTalkThatWaterMustWashOffThenFreesAditas()
	{
		Boss(3);
		GameObject tiger = GameObject.Find("Tiger");
		for (int bar = 0; bar < 4; bar++) {
			// He can be untagged for a while between bars, so the wait runs until he has a tag or
			// the talk has started.
			Assert.True(Engine.RunUntil(() => tiger.tag != "Untagged" || Talk.conversationOn, 5f));
			if (bar == 2) {
				Read();
				Assert.True(Engine.RunUntil(() => tiger.tag == "FireMonster", 5f));
				// Fireballs do nothing to the armour; 25 points of water wash it off
				int hits = Hits(tiger);
				Shoot("FireProjectileBig", tiger);
				Assert.Equal(hits, Hits(tiger));
				// Traced: four big waterballs keep the armour on ("FireMonster"), and the fifth
				// washes it off ("PlantMonster").
				Shoot("WaterProjectileBig", tiger, 4);
				Assert.Equal("FireMonster", tiger.tag);
				Shoot("WaterProjectileBig", tiger);
				Assert.Equal("PlantMonster", tiger.tag);
			}
			Assert.Equal("PlantMonster", tiger.tag);
			// Five big fireballs take each bar.
			Shoot("FireProjectileBig", tiger, 5);
			Assert.Equal(Math.Min(bar + 1, 3), Fragments);
		}

		Assert.True(Engine.RunUntil(() => Won, 10f));
		Assert.Equal(1, PlayerPrefs.GetInt("AditasUnlocked"));
		Assert.Equal(1, Level.monstersKilled);
	}

	[Fact]
	public void TigerTakesNoHitsBeforeGoNorWhileRecoveringAndWaitsOutTheTalk()
	{
		// The scene is loaded directly instead of through Play, so the ball below lands while the
		// opening talk runs and before Go.
		SceneManager.LoadScene("Scene_Stage3_LevelBoss");
		Assert.True(Engine.RunUntil(() => Talk.conversationOn, 5f));
		GameObject tiger = GameObject.Find("Tiger");
		Shoot("FireProjectileBig", tiger);
		Assert.Equal(0, Hits(tiger));
		Read();
		Assert.True(Engine.RunUntil(() => Level.gameStart, 10f));

		Shoot("FireProjectileBig", tiger, 5);
		Assert.Equal(5, Hits(tiger));
		// Traced: five big fireballs make five Hits, which is a bar. The sixth lands during
		// recovery and the count stays 5.
		Shoot("FireProjectileBig", tiger);
		Assert.Equal(5, Hits(tiger));
		Assert.True(Engine.RunUntil(() => tiger.tag == "PlantMonster", 2f));

		Shoot("FireProjectileBig", tiger, 5);
		Assert.True(Engine.RunUntil(() => Talk.conversationOn, 2f));
		// With the second bar gone the talk starts. 5 s into it he is still untagged and white, so
		// he has not put the armour on yet.
		Engine.Run(5f);
		Assert.Equal("Untagged", tiger.tag);
		Assert.Equal(Color.white, Skin(tiger).GetColor());
		Read();
		Assert.Equal("Mud armour", Anim(tiger));
	}

	[Fact]
	public void WalkingPastHisCallForHelpAndStandingOnMickeyFiveSecondsFreesHimAndSharkheadForFiveGoldsThenHeFades()
	{
		// Overrides the constructor's setting for this test alone.
		LevelScene.tutorials = true;
		Play("Scene_Stage2_Level4");
		GameObject mickey = GameObject.Find("Mickey");
		GameObject circle = mickey.GetComponent<Script_Hostage>().loadingCircle;
		EventTrigger right = GameObject.Find("Button_Right").GetComponent<EventTrigger>();
		// Right is held until Mickey's call starts the talk, then released.
		right.OnPointerDown(new BaseEventData(EventSystem.current));
		Assert.True(Engine.RunUntil(() => Talk.conversationOn, 5f));
		right.OnPointerUp(new BaseEventData(EventSystem.current));
		Assert.True(Engine.RunUntil(() => Talk.chatBoxChat.text.StartsWith("Help!"), 2f));
		Read();
		Assert.False(circle.activeSelf);
		// The circle appears only once the player is standing at Mickey's spot, not while the call
		// was being read.
		WalkTo(12f);
		Assert.True(circle.activeSelf);
		float start = Time.time;
		Assert.True(Engine.RunUntil(() => mickey.GetComponent<Script_Hostage>().isRescued, 6f));
		// Rescue comes 5 s after the player arrives, checked to whole seconds.
		Assert.Equal(5f, Time.time - start, 0);

		Assert.False(circle.activeSelf);
		Assert.Equal("releasing", Anim(mickey));
		Assert.Equal(1, PlayerPrefs.GetInt("MickeyUnlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("SharkheadUnlocked"));
		// Traced: a first rescue unlocks both hostages, pays 5 golds and says so in the text.
		Assert.Equal(5, PlayerPrefs.GetInt("coinAmount"));
		Assert.Equal("HOSTAGE RESCUED!\n5 GOLDS EARNED!", HostageText.text);
		// At 2.9 s the text is centred and Mickey is fully opaque. By 3.1 s he is fading, and he
		// is destroyed within 2 s more.
		Engine.Run(2.9f);
		Assert.Equal(0f, HostageText.transform.localPosition.x);
		Assert.Equal(1f, Skin(mickey).a);
		Engine.Run(0.2f);
		Assert.True(Skin(mickey).a < 1f);
		Assert.True(Engine.RunUntil(() => mickey == null, 2f));
	}

	[Fact]
	public void SteppingOffResetsTheCircleAndARepeatRescuePaysNoGoldsButShowsTheText()
	{
		// Bepop counts as already freed, so this rescue is a repeat.
		PlayerPrefs.SetInt("BepopUnlocked", 1);
		Play("Scene_Stage1_Level2");
		Script_Hostage bepop = GameObject.Find("Bepop").GetComponent<Script_Hostage>();
		Image circle = bepop.loadingCircle.GetComponent<Image>();
		WalkTo(10f);
		// 3 s spent standing, then the player steps off to x 12.
		Engine.Run(3f);
		WalkTo(12f);
		Assert.False(circle.gameObject.activeSelf);
		// Stepping off hides the circle and refills it.
		Assert.Equal(1f, circle.fillAmount);

		WalkTo(10.2f);
		// Traced: 4 s after coming back he is not yet freed, and 5.1 s after he is. The timer
		// therefore started again from zero instead of going on from the earlier 3 s.
		Engine.Run(4f);
		Assert.False(bepop.isRescued);
		Engine.Run(1.1f);
		Assert.True(bepop.isRescued);
		// A repeat pays nothing.
		Assert.Equal(0, PlayerPrefs.GetInt("coinAmount"));
		Engine.Run(0.6f);
		// The text has no golds line.
		Assert.Equal("HOSTAGE RESCUED!", HostageText.text);
		Assert.Equal(0f, HostageText.transform.localPosition.x);
	}

	[Fact]
	public void StandingOnABossHostageDoesNothing()
	{
		Boss(3);
		Script_Hostage aditas = GameObject.Find("Aditas").GetComponent<Script_Hostage>();
		// The player stops short of the tiger, and then five big fireballs take a bar so he can be
		// passed while he recovers.
		WalkTo(18.4f);
		// Past the tiger while he recovers from a lost bar
		Shoot("FireProjectileBig", GameObject.Find("Tiger"), 5);
		WalkTo(26f);
		// 6 s is longer than the 5 s that frees an ordinary hostage, and still nothing happens.
		Engine.Run(6f);
		Assert.False(aditas.loadingCircle.activeSelf);
		Assert.False(aditas.isRescued);
		Assert.Equal(0, PlayerPrefs.GetInt("AditasUnlocked"));
		Assert.Equal("kidnapped", Anim(aditas.gameObject));
	}
}
