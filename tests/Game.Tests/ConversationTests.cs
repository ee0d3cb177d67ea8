/*
 * Plays level scenes through their conversations and tutorials using simulated taps, skips, button
 * holds and power-up clicks. It checks the shown lines, the boxes, the sounds, the level timer,
 * the movement lock and the tutorial flags. Open loads a level and waits for a talk or Go, Line
 * waits until a line is fully typed, and Read taps through a talk while collecting each line
 * through Shown. ToFireStone and ToHalfHealth bring a level to a known point that several tests
 * start from. The lookup properties search the current scene on each access.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// Conversations and tutorials (Script_Conversation), as the level scenes start them: the opening
// fade, Go, the tutorial triggers on the way, the form changes and the bosses.
public class ConversationTests : Harness
{
	static Script_Conversation Talk => GameObject.Find("Conversation").GetComponent<Script_Conversation>();
	static Script_LevelManager Level => GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
	static Script_PlayerController Player => GameObject.Find("Player").GetComponent<Script_PlayerController>();
	/// <summary>
	/// This is the list of clip names played by the shared sound-effects object.
	/// </summary>
	static List<string> Sfx => GameObject.Find("SFXObject").GetComponent<AudioSource>().played;
	/// <summary>
	/// The level timer's text. The tests compare it before and after a wait to tell whether time is
	/// running.
	/// </summary>
	static string Timer => GameObject.Find("Text_Timer").GetComponent<Text>().text;
	static bool Won => GameObject.Find("WinUI") != null;

	// Loads a level and waits for its opening conversation or for Go
	static Script_Conversation Open(string scene)
	{
		SceneManager.LoadScene(scene);
		// c is captured once, so one frame is stepped first; the lookup then finds the newly
		// loaded scene's Conversation.
		Engine.Step();
		Script_Conversation c = Talk;
		Assert.True(Engine.RunUntil(() => c.conversationOn || Level.gameStart, 10f));
		return c;
	}

	// Until the line is typed out and waits for a tap, or the end
	static void Line(Script_Conversation c)
	{
		// && binds tighter than ||, so this reads !on || (stopped && typing finished).
		Assert.True(Engine.RunUntil(() => !c.conversationOn || c.stopConversation && !c.animatingText, 10f));
	}

	// The line in the box that types now
	static string Shown(Script_Conversation c)
	{
		// The pointer sits in the box that is in use, so the box that shares its parent holds the
		// current line. If no box does, the result is null.
		foreach (Text t in new[] { c.chatBoxChat, c.redBoxChat, c.tutorialBoxChat })
			if (t.transform.parent == c.pointer.transform.parent)
				return t.text;
		return null;
	}

	static void Tap(Script_Conversation c)
	{
		Common.Click(c.bg);
		Engine.Step();
	}

	// Reads to the end as a player does: a tap shows a typing line whole, the next goes on
	static List<string> Read(Script_Conversation c)
	{
		List<string> lines = new List<string>();
		while (true) {
			// Waits until a line is waiting for a tap or the talk is over.
			Assert.True(Engine.RunUntil(() => !c.conversationOn || c.stopConversation, 10f));
			if (!c.conversationOn)
				return lines;
			// A line still being typed is first shown whole, so the recorded text is always the
			// full line.
			if (c.animatingText)
				Tap(c);
			lines.Add(Shown(c));
			Tap(c);
		}
	}

	static void Skip(Script_Conversation c)
	{
		Assert.True(c.skipButton.activeInHierarchy);
		Common.Click(c.skipButton);
		// 0.5 s is enough for the talk to close after a skip.
		Engine.Run(0.5f);
		Assert.False(c.conversationOn);
	}

	static void Hold(string button, bool down)
	{
		EventTrigger trigger = GameObject.Find(button).GetComponent<EventTrigger>();
		(down ? (System.Action<BaseEventData>)trigger.OnPointerDown : trigger.OnPointerUp)(new BaseEventData(EventSystem.current));
	}

	// Holds right until a conversation starts or the level is won
	static void Walk(Script_Conversation c)
	{
		Hold("Button_Right", true);
		// There is no assertion here: on a timeout the walk just stops, and callers check what
		// followed.
		Engine.RunUntil(() => c.conversationOn || Won, 20f);
		Hold("Button_Right", false);
	}

	// Clicks a power-up button once the menu shows it
	static void Form(string button)
	{
		Button b = null;
		// The assignment inside the lambda keeps the button found, so it can be clicked once it is
		// interactable.
		Assert.True(Engine.RunUntil(() => (b = GameObject.Find(button)?.GetComponent<Button>()) != null && b.interactable, 5f));
		Common.Click(b.gameObject);
		Engine.Run(1f);
	}

	// Scene_Stage1_Level1 up to the fire stone's first line
	static Script_Conversation ToFireStone()
	{
		Script_Conversation c = Open("Scene_Stage1_Level1");
		// After the opening, the controls tutorial comes at Go and is skipped. The walk then
		// reaches the dimension talk, which is skipped, and the next walk reaches the fire stone.
		Read(c);
		Assert.True(Engine.RunUntil(() => c.conversationOn, 10f));
		Skip(c);
		Walk(c);
		Skip(c);
		Walk(c);
		Line(c);
		Assert.Equal("What's this?", Shown(c));
		return c;
	}

	[Fact]
	public void ConversationStopsTheLevelTypesEachLineAndTapsShowItWholeThenGoOn()
	{
		Script_Conversation c = Open("Scene_Stage1_Level2");
		Walk(c);
		// The talk halts the player.
		Assert.Equal(0f, Player.moveVelocity);
		Assert.Contains("OpenBook", Sfx);
		string time = Timer;
		// The wait holds until a few characters are typed, so the line is caught partway.
		Assert.True(Engine.RunUntil(() => c.chatBoxChat.text.Length > 3, 2f));
		Assert.True(c.bg.activeSelf);
		Assert.Equal(Vector3.one, c.chatBox.transform.localScale);
		Assert.Equal("bepop_01", c.character2.sprite.name);
		Assert.NotEqual("Help! Somebody help me!", c.chatBoxChat.text);
		// xUnit's StartsWith takes the prefix first, so this checks that the typed text is a
		// prefix of the full line.
		Assert.StartsWith(c.chatBoxChat.text, "Help! Somebody help me!");

		Tap(c);
		// The first tap shows the line whole and brings up the pointer. Only the second tap, which
		// moves on, plays the button sound.
		Assert.Equal("Help! Somebody help me!", c.chatBoxChat.text);
		Assert.True(c.chatBoxPointer.activeSelf);
		Assert.DoesNotContain("ConversationButton", Sfx);
		Tap(c);
		Assert.Contains("ConversationButton", Sfx);
		Line(c);
		Assert.Equal("Bepop! Don't worry, I'll save you with my magic!", c.chatBoxChat.text);
		Assert.Equal("V_H04", c.character1.sprite.name);
		Engine.Run(2f);
		// The timer did not move during 2 s of talk.
		Assert.Equal(time, Timer);

		// Seven lines are left after the two already read.
		Assert.Equal(7, Read(c).Count);
		Assert.False(c.bg.activeSelf);
		Assert.False(c.skipButton.activeSelf);
		Assert.Equal(Vector3.zero, c.chatBox.transform.localScale);
		Assert.Equal(Vector3.zero, c.tutorialBox.transform.localScale);
		Assert.Equal(0f, c.character1.color.a);
		Assert.Contains("CloseBook", Sfx);
		Engine.Run(2f);
		// Once the talk closes the timer runs again.
		Assert.NotEqual(time, Timer);
	}

	[Fact]
	public void EachLevelWithAHandlerStartsItsOwnNextConversation()
	{
		var first = new Dictionary<string, string> {
			{ "Stage1_Level1", "Whoa..." }, { "Stage1_Level2", "Help! Somebody help" }, { "Stage1_Level3", "Hey look! That's a fire" },
			{ "Stage1_Level4", "Look out!" }, { "Stage1_LevelBoss", "Vanness, be careful!" }, { "Stage2_Level1", "Hey, it's another" },
			{ "Stage2_Level3", "Hey! A waterwheel" }, { "Stage2_Level4", "Help! Somebody save us!" }, { "Stage2_LevelBoss", "Be careful," },
			{ "Stage3_Level1", "Heheheh..." }, { "Stage3_Level3", "There's a Mud Golem" }, { "Stage3_LevelBoss", "Ack! Another boss" } };
		// A level with no opening talk walks right to its first trigger instead.
		foreach (KeyValuePair<string, string> level in first) {
			Script_Conversation c = Open("Scene_" + level.Key);
			if (!c.conversationOn)
				Walk(c);
			Line(c);
			Assert.StartsWith(level.Value, Shown(c));
		}
	}

	[Fact]
	public void OpeningThenControlsAtGoThenTriggersStoneFireFormAndGateMakeTheStage1Level1Chain()
	{
		Script_Conversation c = Open("Scene_Stage1_Level1");
		Assert.False(Level.gameStart);
		List<string> firsts = new List<string> { Read(c)[0] };
		// The controls tutorial starts at Go with the finger showing.
		Assert.True(Engine.RunUntil(() => Level.gameStart, 5f));
		Assert.True(c.conversationOn);
		Line(c);
		Assert.True(c.tutorialFingerDirection.activeSelf);
		while (!Won) {
			firsts.Add(Read(c)[0]);
			// The fire stone's talk leaves movement locked. Holding right for 0.5 s does not move
			// the player, and taking fire form starts its tutorial, which clears the lock.
			if (c.stopAllMovements) {
				Hold("Button_Right", true);
				Engine.Run(0.5f);
				Assert.Equal(0f, Player.moveVelocity);
				Hold("Button_Right", false);
				Form("Button_FireMode");
				Assert.True(c.conversationOn);
				firsts.Add(Read(c)[0]);
				Assert.True(Player.fireModeTutorialDone);
				Assert.False(c.stopAllMovements);
			}
			Walk(c);
		}
		string[] expected = { "Whoa...", "Press on the left", "Hey look! A Dimension", "What's this?", "Whoa, awesome!", "Eeek!", "There's the Dimensional Gate!" };
		// Seven talks are read in order, each checked by the start of its first line.
		Assert.Equal(expected.Length, firsts.Count);
		for (int i = 0; i < expected.Length; i++)
			Assert.StartsWith(expected[i], firsts[i]);
	}

	[Fact]
	public void WaterAndWindStonesShowOnlyTheNewButtonAndTheirFormsGiveTheirTutorials()
	{
		Script_Conversation c = Open("Scene_Stage2_Level1");
		Walk(c);
		Read(c);
		GameObject fire = GameObject.Find("PowerUps").transform.Find("Button_FireMode").gameObject;
		TweenPosition water = GameObject.Find("Button_WaterMode").GetComponent<TweenPosition>();
		Assert.False(fire.activeSelf);
		// The water button alone slides to the first slot, (0, 80, 0), and the fire button is
		// hidden. After the form both return and water moves to (0, 142, 0).
		Assert.Equal(new Vector3(0, 80, 0), water.to);
		Form("Button_WaterMode");
		Assert.True(fire.activeSelf);
		Assert.StartsWith("Whoa! First fire, and now I control water too!", Read(c)[0]);
		Assert.True(Player.waterModeTutorialDone);
		Assert.False(c.stopAllMovements);
		Assert.Equal(new Vector3(0, 142, 0), water.to);

		c = Open("Scene_Stage3_Level1");
		Read(c);
		// In Stage3_Level1 the opening is followed by Go before the wind stone is reached.
		Assert.True(Engine.RunUntil(() => Level.gameStart, 5f));
		Walk(c);
		Read(c);
		Assert.True(c.stopAllMovements);
		Form("Button_WindMode");
		Assert.StartsWith("Whoa! Wind power makes me feel", Read(c)[0]);
		Assert.True(Player.windModeTutorialDone);
	}

	[Fact]
	public void AFormStartsATutorialOnlyOnItsFirstLevelWhileItsTutorialIsNotDone()
	{
		Script_Conversation c = ToFireStone();
		Read(c);
		Form("Button_FireMode");
		Read(c);
		// Back to normal as the aim joystick does, then fire again once the cooldown brings the menu
		Player.triggerAiming();
		Player.triggerNormalModeRevert(0f);
		Engine.Run(2f);
		Assert.Equal("normalMode", Player.currentMode);
		Assert.True(Engine.RunUntil(() => GameObject.Find("Button_FireMode") != null, 10f));
		Form("Button_FireMode");
		Assert.Equal("fireMode", Player.currentMode);
		// The second fire form on this level starts no tutorial, and neither does the first fire
		// form on Stage1_Level2, since the tutorial is already done.
		Assert.False(c.conversationOn);

		c = Open("Scene_Stage1_Level2");
		Form("Button_FireMode");
		Assert.False(c.conversationOn);
	}

	[Fact]
	public void SkipEndsTheFireTalksAtOnceAndStillShowsThePowerUpsHoldsMovementAndStartsTheCooldown()
	{
		Script_Conversation c = ToFireStone();
		Common.Click(c.skipButton);
		// The skip button hides at once, but the lock and the finger on the power-up stay.
		Assert.False(c.skipButton.activeSelf);
		Assert.True(c.stopAllMovements);
		Assert.True(c.tutorialFingerPowerUp.activeSelf);
		Engine.Run(0.5f);
		Assert.False(c.conversationOn);
		Player.rightButtonPressed();
		Assert.Equal(0f, Player.moveVelocity);

		Form("Button_FireMode");
		Line(c);
		Skip(c);
		Assert.True(Player.fireModeTutorialDone);
		// The skip still marks the tutorial as done and starts the cooldown. It hides the
		// power-ups and frees movement to full speed.
		Assert.False(Player.powerUpButtonCooldown.GetComponent<Script_PowerUpCooldown>().powerUpButtonCooledDown);
		Assert.Null(GameObject.Find("PowerUps"));
		Player.rightButtonPressed();
		Assert.Equal(Player.moveSpeed, Player.moveVelocity);
	}

	[Fact]
	public void SkipAfterTheTalkHasShownThePowerUpsDoesNotHideThemAgain()
	{
		Script_Conversation c = ToFireStone();
		// Taps on through at most three lines until the tutorial box has text, that is, until the
		// line that shows the buttons.
		for (int i = 0; i < 3 && c.tutorialBoxChat.text == ""; i++) {
			Tap(c);
			Line(c);
		}
		Assert.Equal("Press the 'Fire' button to transform! Go on, give it a try!", Shown(c));
		Skip(c);
		Engine.Run(1f);
		// Skipping now leaves the fire button usable and movement still locked until the form is
		// taken.
		Assert.True(GameObject.Find("Button_FireMode").GetComponent<Button>().interactable);
		Assert.True(c.stopAllMovements);
	}

	[Fact]
	public void SkipOfTheWaterAndWindStoneTalksStillHidesTheOtherButtonsAndEndsTheirTutorials()
	{
		Script_Conversation c = Open("Scene_Stage2_Level1");
		Walk(c);
		Line(c);
		Skip(c);
		// As with the fire stone, a skip leaves only the new button, in the first slot.
		Assert.False(GameObject.Find("Button_FireMode") != null);
		Assert.Equal(new Vector3(0, 80, 0), GameObject.Find("Button_WaterMode").GetComponent<TweenPosition>().to);
		Assert.True(c.stopAllMovements);
		Assert.True(c.tutorialFingerPowerUp.activeSelf);
		Form("Button_WaterMode");
		Line(c);
		Skip(c);
		Assert.True(Player.waterModeTutorialDone);
		Assert.False(c.stopAllMovements);

		c = Open("Scene_Stage3_Level1");
		Line(c);
		Skip(c);
		Assert.True(Engine.RunUntil(() => Level.gameStart, 5f));
		Walk(c);
		Line(c);
		Skip(c);
		Assert.Equal(new Vector3(0, 80, 0), GameObject.Find("Button_WindMode").GetComponent<TweenPosition>().to);
		Assert.True(c.stopAllMovements);
		Form("Button_WindMode");
		Line(c);
		Skip(c);
		Assert.True(Player.windModeTutorialDone);
		Assert.False(c.stopAllMovements);
	}

	[Fact]
	public void TutorialTriggerStartsTheNextConversationOnceAndAStonePlaysItsSound()
	{
		Script_Conversation c = Open("Scene_Stage2_Level1");
		GameObject stone = GameObject.Find("WaterStone");
		Walk(c);
		Assert.True(c.conversationOn);
		Assert.Contains("Touched", stone.GetComponent<AudioSource>().played);
		// The stone's collider is off once the talk starts, so it cannot be triggered a second
		// time.
		Assert.False(stone.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void TutorialTriggerHeedsOnlyThePlayersFeetAndOnlyTheFirstTime()
	{
		Script_Conversation c = Open("Scene_Stage1_Level3");
		EdgeCollider2D feet = Player.GetComponent<EdgeCollider2D>();
		// With the feet collider off the player passes the trigger at x 8 and nothing starts.
		feet.enabled = false;
		Hold("Button_Right", true);
		Engine.RunUntil(() => Player.transform.position.x > 8f, 5f);
		Hold("Button_Right", false);
		Assert.False(c.conversationOn);

		feet.enabled = true;
		Hold("Button_Left", true);
		// Walking back with feet on starts the talk, after which the same trigger stays silent
		// through the walk to the win.
		Engine.RunUntil(() => c.conversationOn || Player.transform.position.x < 2f, 5f);
		Hold("Button_Left", false);
		Assert.Equal("Hey look! That's a fire platform!", Read(c)[0]);
		Hold("Button_Left", true);
		Engine.Run(1f);
		Hold("Button_Left", false);
		Walk(c);
		// Walk ends on a talk or a win, so reaching the win here shows that no second talk began.
		Assert.True(Won);
	}

	[Fact]
	public void FirstTalksOfStage1Level4AndStage3Level3LetKongJuniorAndTheMudMonsterLoose()
	{
		Script_Conversation c = Open("Scene_Stage1_Level4");
		Script_KongJunior kong = GameObject.Find("KongJunior").GetComponent<Script_KongJunior>();
		Assert.False(kong.activated);
		Walk(c);
		Read(c);
		// Kong Junior is activated only once that first talk has been read.
		Assert.True(kong.activated);

		c = Open("Scene_Stage3_Level3");
		Script_MudMonster mud = GameObject.Find("MudMonster").GetComponent<Script_MudMonster>();
		Assert.False(mud.activated);
		Walk(c);
		Read(c);
		Assert.True(mud.activated);
	}

	// Opens a boss level, reads the opening and takes two bars off the boss as his hits would
	static Script_Conversation ToHalfHealth(string scene, string boss)
	{
		Script_Conversation c = Open(scene);
		Read(c);
		Assert.True(Engine.RunUntil(() => Level.gameStart, 5f));
		// Each call with 25 stands for one bar's worth of hits. The 1.5 s between the calls
		// separates them.
		GameObject.Find(boss).SendMessage("triggerAttackedAnimation", 25);
		Engine.Run(1.5f);
		GameObject.Find(boss).SendMessage("triggerAttackedAnimation", 25);
		Assert.True(Engine.RunUntil(() => c.conversationOn, 3f));
		Engine.Run(3f);
		// The talk is still on after 3 s, because the boss does not end it by himself.
		Assert.True(c.conversationOn);
		return c;
	}

	[Fact]
	public void Stage2And3BossesWaitForTheirHalfHealthTalkAndGoOnWhenItEnds()
	{
		Script_Conversation c = ToHalfHealth("Scene_Stage2_LevelBoss", "CikguNoodle");
		Script_CikguNoodle noodle = GameObject.Find("CikguNoodle").GetComponent<Script_CikguNoodle>();
		TweenAlpha skies = GameObject.Find("FierySkies").GetComponent<TweenAlpha>();
		Assert.False(noodle.hasFinishedConversation);
		Assert.False(skies.enabled);
		Read(c);
		Assert.True(noodle.hasFinishedConversation);
		// The angry sky starts fading in only after the talk ends.
		Assert.True(skies.enabled);

		c = ToHalfHealth("Scene_Stage3_LevelBoss", "Tiger");
		Script_Tiger tiger = GameObject.Find("Tiger").GetComponent<Script_Tiger>();
		Assert.False(tiger.hasFinishedConversation);
		Read(c);
		Assert.True(tiger.hasFinishedConversation);
		Engine.Run(2.5f);
		// 2.5 s after the talk the tiger has put on his armour ("FireMonster").
		Assert.Equal("FireMonster", tiger.gameObject.tag);
	}

	[Fact]
	public void SkippedReleasingTalksStillLetKongJuniorTheMudMonsterAndTheBossesGoOn()
	{
		Script_Conversation c = Open("Scene_Stage1_Level4");
		Walk(c);
		Line(c);
		Skip(c);
		// A skip still activates Kong Junior, and likewise the mud monster and the bosses below.
		Assert.True(GameObject.Find("KongJunior").GetComponent<Script_KongJunior>().activated);

		c = Open("Scene_Stage3_Level3");
		Walk(c);
		Line(c);
		Skip(c);
		Assert.True(GameObject.Find("MudMonster").GetComponent<Script_MudMonster>().activated);

		c = ToHalfHealth("Scene_Stage2_LevelBoss", "CikguNoodle");
		Line(c);
		Skip(c);
		Assert.True(GameObject.Find("CikguNoodle").GetComponent<Script_CikguNoodle>().hasFinishedConversation);

		c = ToHalfHealth("Scene_Stage3_LevelBoss", "Tiger");
		Line(c);
		Skip(c);
		Assert.True(GameObject.Find("Tiger").GetComponent<Script_Tiger>().hasFinishedConversation);
	}
}
