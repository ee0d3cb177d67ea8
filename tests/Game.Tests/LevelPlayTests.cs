/*
 * Plays the example's levels through their buttons, arrow keys and physics, checking intro timing,
 * movement, jumps, falls, checkpoints, damage, continues and fragments. Helpers look objects up by
 * name on every call, so they follow a reload to the new scene's objects; Panel goes through the
 * canvas's transform to reach hidden panels. Play waits through the intro until Go, and Thing
 * drops a tagged box into the level so a checkpoint, damager or monster is met by walking into it.
 * Waits go through Until, which steps the engine up to a given number of simulated seconds and
 * fails the test if the condition is still false.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Playing the example's levels: intro, controls, falls, checkpoints, damage, continues, fragments.
// Checkpoints, damagers and fragments are built in the level here and touched through the physics.
public class LevelPlayTests : Harness
{
	// The walks here are not about tutorials
	public LevelPlayTests() { LevelScene.tutorials = false; }

	const string Level2 = "Scene_Stage1_Level2";
	static GameObject Find(string name) => GameObject.Find(name);
	/// <summary>
	/// Looked up each time, so after a reload it finds the new level's manager.
	/// </summary>
	static Script_LevelManager Level => Find("ScriptContainer").GetComponent<Script_LevelManager>();
	static GameObject Player => Find("Player");
	static Script_PlayerController Controller => Player.GetComponent<Script_PlayerController>();
	static Script_HealthUI Health => Find("Health").GetComponent<Script_HealthUI>();
	static float X => Player.transform.position.x;
	static float Y => Player.transform.position.y;
	static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();
	static bool InState(string state) => Controller.animator.GetCurrentAnimatorStateInfo(0).IsName(state);
	static AudioSource Music => Find("BGMObject").GetComponent<AudioSource>();
	static string Label(string name) => Find(name).GetComponent<Text>().text;
	/// <summary>
	/// transform.Find also reaches inactive direct children, which GameObject.Find skips.
	/// </summary>
	static GameObject Panel(string name) => Find("Canvas").transform.Find(name).gameObject;
	static int Played(GameObject go, string clip) => go.GetComponent<AudioSource>().played.Count(c => c == clip);

	static EventTrigger Trigger(string button) => Find(button).GetComponent<EventTrigger>();
	/// <summary>
	/// A fresh event object for each call.
	/// </summary>
	static BaseEventData Touch => new BaseEventData(EventSystem.current);
	static void Down(string button) { Trigger(button).OnPointerDown(Touch); }
	static void Up(string button) { Trigger(button).OnPointerUp(Touch); }
	static void Tap(string button) { Trigger(button).OnPointerClick(Touch); }
	static void Until(System.Func<bool> condition, float seconds) { Assert.True(Engine.RunUntil(condition, seconds)); }

	// Loads the level and waits through the intro until Go has started the game
	static void Play(string scene)
	{
		SceneManager.LoadScene(scene);
		// 8 s covers the whole Ready and Go intro.
		Until(() => Level.gameStart, 8f);
	}

	// A box in the level at x on the ground (y 0.5), tagged
	static GameObject Thing(string name, string tag, float x, float width, bool trigger)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(Find("LevelLayout").transform, false);
		// x is local to the layout; y 0.5 puts a 2 tall box on the ground the player stands on.
		go.transform.localPosition = new Vector3(x, 0.5f, 0f);
		go.tag = tag;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, 2f);
		box.isTrigger = trigger;
		return go;
	}

	// A damager around the player until the last heart is gone
	static void LoseAllHealth()
	{
		// A 6 wide trigger centred on the player keeps contact through the knockbacks; hits come
		// about 2 s apart, so three hearts take about 4 s, inside 6.
		GameObject damager = Thing("Damager", "Damager", X, 6f, true);
		Until(() => Panel("ContinueUI").activeSelf, 6f);
		Object.Destroy(damager);
		// One step lets the Destroy take effect before the test goes on.
		Engine.Step();
	}

	[Fact]
	public void IntroSlidesReadyThenGoThenStartsTheGameTimerAndStageMusic()
	{
		SceneManager.LoadScene(Level2);
		TweenPosition ready = Find("Text_Ready").GetComponent<TweenPosition>();
		TweenPosition go = Find("Text_Go").GetComponent<TweenPosition>();

		Until(() => ready.enabled, 1.5f);
		// Ready starts sliding no earlier than 1 s after the load.
		Assert.True(Time.time >= 1f);
		Until(() => go.enabled, 3f);
		// Go is shown before the game starts.
		Assert.False(Level.gameStart);
		Until(() => Level.gameStart, 3f);
		Assert.Equal("00:00", Label("Text_Timer"));
		Engine.Run(2.1f);
		// The timer starts at Go: 2.1 s shows 00:02.
		Assert.Equal("00:02", Label("Text_Timer"));
		Assert.Equal("Stage1", Music.clip.name);
		Assert.True(Music.isPlaying && Music.loop);
	}

	[Fact]
	public void StageMusicIsTheStagesOrItsBossMusicAndNoneForLaterBosses()
	{
		SceneManager.LoadScene("Scene_Stage2_LevelBoss");
		// One step lets the boss scene set its music.
		Engine.Step();
		Assert.Equal("Stage2_Boss", Music.clip.name);
		SceneManager.LoadScene("Scene_Stage4_LevelBoss");
		Engine.Step();
		// Loading the stage 4 boss leaves the clip at the stage 2 boss music.
		Assert.Equal("Stage2_Boss", Music.clip.name);
	}

	[Fact]
	public void ALevelThatStartsWithAConversationRunsTheIntroAfterIt()
	{
		SceneManager.LoadScene("Scene_Stage1_Level1");
		Script_Conversation conversation = Find("Conversation").GetComponent<Script_Conversation>();
		TweenPosition ready = Find("Text_Ready").GetComponent<TweenPosition>();

		Until(() => conversation.conversationOn, 1.5f);
		Engine.Run(2f);
		// Ready waits while the conversation runs.
		Assert.False(ready.enabled);
		Until(() => conversation.skipButton.activeSelf, 1f);
		Common.Click(conversation.skipButton);
		Until(() => ready.enabled, 1f);
		Assert.False(conversation.conversationOn);
		Until(() => Level.gameStart, 5f);
	}

	[Fact]
	public void ButtonsAndArrowKeysMoveAndTurnThePlayerAndReleasingStops()
	{
		Play(Level2);
		Down("Button_Right");
		Engine.Run(1f);
		// 1 s of walking covers about 5.
		Assert.InRange(X, 4.5f, 5.5f);
		Assert.Equal(1f, Player.transform.localScale.x);
		Assert.True(InState("run"));
		Up("Button_Right");
		// One step lets the release take effect; after that the player stays where it stopped.
		Engine.Step();
		float x = X;
		Engine.Run(0.5f);
		Assert.Equal(x, X);

		Engine.PressKey(KeyCode.LeftArrow);
		Engine.Run(1f);
		Assert.InRange(X, x - 5.5f, x - 4.5f);
		// Walking left flips the scale to −1.
		Assert.Equal(-1f, Player.transform.localScale.x);
		Engine.ReleaseKey(KeyCode.LeftArrow);
		Engine.Step();
		x = X;
		Engine.Run(0.5f);
		Assert.Equal(x, X);
	}

	[Fact]
	public void InALevelWithoutAConversationTheButtonsMoveAndJumpAndTheMenuButtonLeaves()
	{
		SceneManager.LoadScene(Level2);
		// Hidden before it starts, so the level runs its intro without it.
		Find("Conversation").SetActive(false);
		Until(() => Level.gameStart, 8f);
		Down("Button_Right");
		Engine.Run(1f);
		Assert.InRange(X, 4.5f, 5.5f);
		Down("Button_Jump");
		Until(() => Y > 1f, 1f);
		Up("Button_Right");

		Common.Click(Find("Button_Pause"));
		Tap("Button_PauseMenu");
		Until(() => Scene == "Scene_MainMenu", 2f);
	}

	[Fact]
	public void NothingMovesBeforeGoOrWhileTransformingAndAHeldDirectionGoesOnAfter()
	{
		SceneManager.LoadScene(Level2);
		Engine.Run(1.5f);
		Down("Button_Right");
		Engine.Run(1f);
		// Input before Go moves nothing: x stays 0.
		Assert.Equal(0f, X, 2);
		Until(() => Level.gameStart, 5f);
		Engine.Run(0.5f);
		// A button held since before Go moves the player once the game starts: 0.5 s covers 2 to
		// 3.
		Assert.InRange(X, 2f, 3f);
		Up("Button_Right");

		Button fire = Find("Button_FireMode").GetComponent<Button>();
		Until(() => fire.interactable, 1f);
		Common.Click(fire.gameObject);
		Down("Button_Left");
		Engine.Run(0.5f);
		float x = X;
		// The held direction is kept through the transform animation and moves the player once it
		// ends.
		Assert.True(Controller.transformingAnimation);
		Engine.Run(0.5f);
		Assert.False(Controller.transformingAnimation);
		Assert.True(X < x - 1f);
		Assert.Equal(-1f, Player.transform.localScale.x);
	}

	[Fact]
	public void AConversationThatHoldsMovementsStopsTheButtonsUntilItLetsGo()
	{
		Play("Scene_Stage2_Level1");
		Script_Conversation conversation = Find("Conversation").GetComponent<Script_Conversation>();
		// A trigger at x 2 that the walk runs into, starting the tutorial conversation.
		Thing("TutorialTrigger", "Untagged", 2f, 1f, true).AddComponent<Script_TriggerTutorial>();
		Down("Button_Right");
		Until(() => conversation.conversationOn, 1f);
		Up("Button_Right");
		Until(() => conversation.skipButton.activeSelf, 1f);
		Common.Click(conversation.skipButton);
		Until(() => !conversation.conversationOn, 1f);
		Assert.True(conversation.stopAllMovements);

		float x = X;
		Down("Button_Right");
		Down("Button_Jump");
		Engine.Run(1f);
		Up("Button_Right");
		// With stopAllMovements set, neither walk nor jump does anything.
		Assert.Equal(x, X);
		Assert.Equal(0.5f, Y, 1);

		// The water form the tutorial asks for, then its conversation, lets go
		Button water = Find("Button_WaterMode").GetComponent<Button>();
		Until(() => water.interactable, 1f);
		Common.Click(water.gameObject);
		Until(() => conversation.conversationOn, 1f);
		Until(() => conversation.skipButton.activeSelf, 1f);
		Common.Click(conversation.skipButton);
		Until(() => !conversation.conversationOn, 1f);
		// The tutorial's second conversation clears stopAllMovements.
		Assert.False(conversation.stopAllMovements);
		Down("Button_Right");
		Engine.Run(0.5f);
		Assert.True(X > x + 2f);
	}

	[Fact]
	public void JumpButtonOrSpaceJumpsFromTheGroundWithItsSoundAndAnimationUntilLanding()
	{
		Play(Level2);
		Engine.Run(0.2f);
		Down("Button_Jump");
		Engine.Step(2);
		// Two steps after the press the player rises faster than 10.
		Assert.True(Body.velocity.y > 10f);
		Assert.Equal(1, Played(Player, "Jump"));
		Assert.True(InState("jump"));

		// No second jump in the air
		Engine.Run(0.3f);
		Down("Button_Jump");
		Engine.Step(2);
		// A press in the air adds no upward speed and no sound.
		Assert.True(Body.velocity.y < 5f);
		Assert.Equal(1, Played(Player, "Jump"));

		Until(() => Controller.grounded, 2f);
		// One step after landing lets the animator return to idle.
		Engine.Step();
		Assert.True(InState("idle"));
		Engine.PressKey(KeyCode.Space);
		Engine.Step(2);
		Engine.ReleaseKey(KeyCode.Space);
		Assert.Equal(2, Played(Player, "Jump"));
	}

	[Fact]
	public void OnlyGroundOfTheGroundLayerUnderTheFeetLetsThePlayerJump()
	{
		Play(Level2);
		// A solid box 2 wide at x 5 with its top at y 1.5, not on the Ground layer yet.
		GameObject crate = Thing("Crate", "Untagged", 5f, 2f, false);
		Player.transform.position = new Vector3(5f, 4f, 0f);
		Until(() => Y < 3f && Body.velocity.y == 0f, 2f);
		Engine.Step(2);
		Down("Button_Jump");
		Engine.Step(2);
		// Standing on a collider outside the Ground layer gives no jump.
		Assert.Equal(0, Played(Player, "Jump"));

		// Moved onto the Ground layer, the same box lets the player jump.
		crate.layer = LayerMask.NameToLayer("Ground");
		Engine.Step(2);
		Down("Button_Jump");
		Engine.Step(2);
		Assert.Equal(1, Played(Player, "Jump"));
	}

	[Fact]
	public void WindFormJumpsOnceMoreInTheAirAtNinetyPercentUntilLanding()
	{
		Play("Scene_Stage3_Level2");
		Button wind = Find("Button_WindMode").GetComponent<Button>();
		Until(() => wind.interactable, 1f);
		Common.Click(wind.gameObject);
		// Jumps wait until the wind transform has finished.
		Until(() => !Controller.transformingAnimation, 1f);
		for (int round = 1; round <= 2; round++) {
			Until(() => Controller.grounded, 2f);
			Down("Button_Jump");
			Engine.Step(2);
			Engine.Run(0.3f);
			Down("Button_Jump");
			Engine.Step();
			// The expected value is 0.9 × jumpHeight less one 0.02 s step of gravity 9.81 at scale
			// 3, i.e. less 0.5886.
			Assert.Equal(0.9f * Controller.jumpHeight - 9.81f * 3f * 0.02f, Body.velocity.y, 3);
			Down("Button_Jump");
			Engine.Step(2);
			// A third press adds no Jump2; landing gives the extra jump back, one per round.
			Assert.Equal(round, Played(Player, "Jump2"));
		}
	}

	[Fact]
	public void FallingBelowTheLevelRespawnsAtTheStartForOneHPWithTheCameraResetAndOneFlicker()
	{
		Play(Level2);
		Camera camera = Camera.main;
		// A zoomed-out camera, to check that the respawn resets it.
		Script_CameraFunctions.ChangeCameraSize(8f);
		Down("Button_Left");
		// Walking off the left end falls below the level and costs one heart.
		Until(() => Health.healthPoint == 2, 5f);
		Up("Button_Left");
		// The player respawns at the start, x 0, y 0.5.
		Assert.Equal(0f, X, 0);
		Assert.Equal(0.5f, Y, 1);
		Engine.Step();
		// After one step the camera is centred on the player again.
		Assert.Equal(X, camera.transform.position.x, 1);

		SkeletonAnimator skeleton = Player.GetComponentInChildren<SkeletonAnimator>();
		int flickers = 0;
		float alpha = skeleton.skeleton.a;
		for (int i = 0; i < 100; i++) {
			Engine.Step();
			if (skeleton.skeleton.a != alpha)
				flickers++;
			alpha = skeleton.skeleton.a;
		}
		// Over 100 steps the alpha changes 30 to 40 times, then ends at 1 with the damage flicker
		// over.
		Assert.InRange(flickers, 30, 40);
		Assert.Equal(1f, alpha);
		Assert.False(Controller.IsInvoking("damagedAnimation"));
		// The camera size is back at 5.
		Assert.Equal(5f, camera.orthographicSize, 3);
	}

	[Fact]
	public void ACheckpointMovesTheStartWithOneBannerAndALaterFallRespawnsThere()
	{
		Play(Level2);
		// A checkpoint trigger at x 4 on the player's way right.
		Thing("Checkpoint", "Untagged", 4f, 1f, true).AddComponent<Script_Checkpoint>();
		TweenPosition banner = Find("Text_Checkpoint").GetComponent<TweenPosition>();
		int shown = 0;
		// Counts each time the checkpoint banner finishes its slide.
		banner.AddOnFinished(new EventDelegate(() => shown++));
		Down("Button_Right");
		Until(() => banner.enabled, 2f);
		// The starting point moves to the checkpoint's place, (4, 0.5).
		Assert.Equal(new Vector3(4f, 0.5f, 0f), Find("StartingPoint").transform.position);
		Until(() => X > 6f, 1f);
		Up("Button_Right");
		Until(() => !banner.enabled, 1f);

		// Back through it and off the left end
		Down("Button_Left");
		Until(() => Health.healthPoint == 2, 6f);
		// The fall respawns the player at the checkpoint's x 4.
		Assert.Equal(4f, X, 0);
		Engine.Run(0.5f);
		Up("Button_Left");
		// Passing back through the checkpoint shows no second banner.
		Assert.Equal(1, shown);
		Assert.Equal(new Vector3(4f, 0.5f, 0f), Find("StartingPoint").transform.position);
	}

	[Fact]
	public void AMonsterHurtsWithAKickAwayTheHitAnimationAndOneHP()
	{
		Play(Level2);
		// A solid monster box at x 3 that the walk runs into.
		Thing("Treant", "PlantMonster", 3f, 1f, false);
		Down("Button_Right");
		Until(() => Health.healthPoint == 2, 2f);
		float x = X;
		Engine.Step(2);
		// The hit kicks the player back left, more than 0.5 in two steps.
		Assert.True(X < x - 0.5f);
		Assert.True(InState("attacked"));
		// The third heart's object is destroyed.
		Assert.Null(Find("Heart3"));

		// The right button, held through the hit, moves the player again once it is over
		x = X;
		Engine.Run(0.4f);
		Assert.Equal(x, X);
		Engine.Run(0.4f);
		Assert.True(X > x + 0.5f);
		Up("Button_Right");
	}

	[Fact]
	public void ADamagerHurtsAgainOnlyAfterTwoSecondsInContactAndOtherTagsDoNot()
	{
		Play(Level2);
		// A wide untagged trigger around the player does no harm.
		GameObject other = Thing("Sign", "Untagged", 0f, 6f, true);
		Engine.Run(0.5f);
		Assert.Equal(3, Health.healthPoint);
		Object.Destroy(other);

		// Spans x −4 to 2, around the player, which stands right of its centre.
		Thing("Damager", "Damager", -1f, 6f, true);
		Until(() => Health.healthPoint == 2, 0.5f);
		float x = X;
		Engine.Step(2);
		// The kick is away from the damager, to the right.
		Assert.True(X > x + 0.5f);
		Engine.Run(1.8f);
		Assert.Equal(2, Health.healthPoint);
		// The second hit comes about 2 s after the first: not at 1.8 s, but within the next 0.5 s.
		Until(() => Health.healthPoint == 1, 0.5f);
	}

	[Fact]
	public void AtNoHealthYesWithACoinContinuesFromTheStartWithFullHealthAndANewTimer()
	{
		PlayerPrefs.SetInt("coinAmount", 1);
		Play(Level2);
		Down("Button_Right");
		Until(() => X > 6f, 2f);
		Up("Button_Right");
		LoseAllHealth();
		// At no health the game stops: the timer and the walk stay still while the continue panel
		// shows.
		Assert.False(Level.gameStart);
		Engine.Run(1f);
		string time = Label("Text_Timer");
		float x = X;
		Down("Button_Right");
		Engine.Run(1.5f);
		Up("Button_Right");
		Assert.Equal(time, Label("Text_Timer"));
		Assert.Equal(x, X);

		Tap("Button_ContinueYes");
		Assert.False(Panel("ContinueUI").activeSelf);
		// Continuing costs the one coin.
		Assert.Equal(0, PlayerPrefs.GetInt("coinAmount"));
		Assert.Equal(0f, X, 1);
		Assert.Equal(3, Health.healthPoint);
		// The continue restarts at x 0 with three hearts and the timer back at 00:00.
		Assert.Equal("00:00", Label("Text_Timer"));
		Engine.Run(1.1f);
		Assert.Equal("00:01", Label("Text_Timer"));
		Down("Button_Right");
		Engine.Run(0.5f);
		Assert.True(X > 2f);
	}

	[Fact]
	public void AtNoHealthYesWithoutCoinsShowsTheErrorWhoseOKLosesAndRetryReloads()
	{
		Play(Level2);
		LoseAllHealth();
		Tap("Button_ContinueYes");
		// With no coins, Yes shows the error panel.
		Assert.True(Panel("ErrorUI").activeSelf);
		Engine.Run(0.5f);
		Tap("Button_ErrorOK");
		Assert.False(Panel("ErrorUI").activeSelf);
		Assert.False(Panel("ContinueUI").activeSelf);
		Assert.True(Panel("LoseUI").activeSelf);
		// Its OK closes both panels, shows the lose panel and plays the lose music.
		Assert.Equal("Lose", Music.clip.name);

		Script_LevelManager before = Level;
		Engine.Run(0.5f);
		Tap("Button_LoseRetry");
		// The old manager tells the reloaded scene apart, since Level is looked up again each
		// time.
		Until(() => Find("ScriptContainer") != null && Level != before, 2f);
		Assert.Equal(Level2, Scene);
		Until(() => Level.gameStart, 8f);
		Assert.Equal(3, Health.healthPoint);
	}

	[Fact]
	public void AtNoHealthNoLosesAndKeepsTheCoins()
	{
		PlayerPrefs.SetInt("coinAmount", 2);
		Play(Level2);
		LoseAllHealth();
		Tap("Button_ContinueNo");
		Assert.False(Panel("ContinueUI").activeSelf);
		Assert.True(Panel("LoseUI").activeSelf);
		// No keeps both coins.
		Assert.Equal(2, PlayerPrefs.GetInt("coinAmount"));
	}

	[Fact]
	public void AFragmentFliesToTheTopRightCountsInTheUIGoesAndCountsOnTheWinScreen()
	{
		Play(Level2);
		// The first of the level's three on the way to the door
		GameObject fragment = GameObject.FindGameObjectsWithTag("Fragment").OrderBy(f => f.transform.position.x).First();
		SpriteRenderer sprite = fragment.GetComponentInChildren<SpriteRenderer>();
		GameObject glow = sprite.transform.Find("GlowEffect").gameObject;
		Script_DimensionFragment script = fragment.GetComponent<Script_DimensionFragment>();

		Down("Button_Right");
		Until(() => script.collected, 3f);
		Up("Button_Right");
		Assert.Equal(1, Played(fragment, "FragmentCollected"));
		Engine.Step();
		// One step after collection the glow child is destroyed.
		Assert.True(glow == null);
		// The count does not change until the fragment reaches the corner.
		Assert.Equal("0 / 3", Label("Text_Fragments"));

		Until(() => Label("Text_Fragments") == "1 / 3", 2f);
		// The corner: 75 % of the screen's width and 80 % of its height, turned into world space.
		Vector3 corner = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.75f, Screen.height * 0.8f, 0f));
		Assert.True((fragment.transform.position - corner).magnitude < 0.5f);
		Assert.False(sprite.enabled);
		// Once counted, the fragment is destroyed.
		Until(() => fragment == null, 2f);

		Down("Button_Right");
		Until(() => Panel("WinUI").activeSelf, 10f);
		// The walk on to the door takes the other two, so the win panel shows 3 / 3.
		Assert.Equal("3 / 3", Label("Text_FinalFragments"));
	}
}
