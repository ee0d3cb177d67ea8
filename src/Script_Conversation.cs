/*
 * Runs the scripted dialogue and tutorial pop-ups that pause play in the listed level scenes. Each
 * call to startConversation stops the timer and the player, counts up currentConversation, and
 * starts the handler coroutine named for the active scene. That handler picks a block by the count
 * and steps through its lines with animateText and waitForNextPressed. A first nextConversation
 * call finishes the typing and a second one releases the wait. skipConversation stops everything
 * and applies any gameplay changes the block had not made yet. Every block, and every skip, ends
 * in endConversation, which fades the panels out and restarts the timer once the level has
 * started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//This script is supposed to be for the conversation bit before the start of level. However this is too hard coded so
//the conversation script can only be used for this game or another game with exactly similar features and components

//ALSO: This script tends to affect and trigger the tutorial aspect of the game too.

public class Script_Conversation : MonoBehaviour {

	/// <summary>
	/// Found by name in Start; endConversation reads its gameStart flag and may call fadeInIntro on
	/// it.
	/// </summary>
	private Script_LevelManager levelManager;
	/// <summary>
	/// Stopped by every startConversation call and restarted only in endConversation.
	/// </summary>
	private Script_TimerUI timerController;
	/// <summary>
	/// Plays the open and close book sounds around each conversation and the button sound when a
	/// finished line is advanced.
	/// </summary>
	private Script_SFX sfxObject;
	private Camera mainCamera;

	/// <summary>
	/// Both are overwritten in Start from the object named "Player", so any values set in the
	/// Inspector are replaced.
	/// </summary>
	public GameObject player;
	public Script_PlayerController playerController;
	/// <summary>
	/// When true, endConversation asks the level manager to fade in the intro after the backdrop
	/// has faded out.
	/// </summary>
	public bool startWithConversation;
	/// <summary>
	/// Portrait that changeCharacter1Image fills from the Vanness art folder; character2 is filled
	/// by changeCharacter2Image from any character's folder.
	/// </summary>
	public Image character1;
	public Image character2;
	/// <summary>
	/// Fade tweens for the two portraits; they are replayed from the start on every image change
	/// and reversed when a chat section or conversation closes.
	/// </summary>
	public TweenAlpha character1TweenAlpha;
	public TweenAlpha character2TweenAlpha;
	/// <summary>
	/// Three panels, opened with PlayForward and closed with PlayReverse; handlers wait for a panel
	/// tween's duration after opening it, so text only starts typing once the panel has finished
	/// appearing.
	/// </summary>
	public TweenScale chatBox;
	public TweenScale redBox;
	public TweenScale tutorialBox;
	/// <summary>
	/// Backdrop turned on at the start of every handler and turned off by endConversation only
	/// after its fade-out tween has run for its full duration.
	/// </summary>
	public GameObject bg;
	public TweenAlpha bgTweenAlpha;
	/// <summary>
	/// Next-line indicators, one per panel; animateText copies the right one into pointer by the
	/// text box's parent name and shows it once typing ends.
	/// </summary>
	public GameObject chatBoxPointer;
	public GameObject redBoxPointer;
	public GameObject tutorialBoxPointer;
	/// <summary>
	/// The pointer belonging to the line being typed; nextConversation hides it when that line is
	/// advanced.
	/// </summary>
	public GameObject pointer;

	/// <summary>
	/// Turned on by each block as it starts and turned off by endConversation.
	/// </summary>
	public GameObject skipButton;

	/// <summary>
	/// Hand hints found by name and hidden in Awake; handlers show one for the lines that explain
	/// the matching button and hide it before the next hint.
	/// </summary>
	public GameObject tutorialFingerDirection;
	public GameObject tutorialFingerJump;
	public GameObject tutorialFingerPowerUp;
	public GameObject tutorialFingerAttack;
	public GameObject tutorialFingerAim;

	/// <summary>
	/// waterButton and windButton are looked up in Awake; the stage 2 and stage 3 tutorials and
	/// skipConversation move the end points of their TweenPosition components.
	/// </summary>
	public GameObject waterButton;
	public GameObject windButton;
	public GameObject earthButton;

	public Text chatBoxTextName;
	public Text chatBoxChat;
	public Text redBoxChat;
	public Text tutorialBoxChat;
	/// <summary>
	/// Copy of the line most recently passed to animateText, its text box and its coroutine, so
	/// nextConversation can stop the typing and write the whole line at once. Only the latest line
	/// is kept.
	/// </summary>
	private string tempString;
	private Text tempTextBox;
	private Coroutine tempCoroutine;
	/// <summary>
	/// Cleared by startConversation and set by a handler once it has changed state outside this
	/// script, such as power-up toggles, enemy activation or boss flags. skipConversation applies
	/// those changes only while this is still false, so a skip does not apply them a second time.
	/// </summary>
	private bool hasAffectedOtherCodes;

	/// <summary>
	/// True from waitForNextPressed until the typing finishes or is cut short; it decides whether a
	/// press completes the current line or moves on to the next.
	/// </summary>
	public bool animatingText;
	/// <summary>
	/// Keeps waitForNextPressed looping; nextConversation clears it to let the handler continue
	/// with its next line.
	/// </summary>
	public bool stopConversation;
	/// <summary>
	/// True from startConversation until endConversation has finished fading the backdrop.
	/// </summary>
	public bool conversationOn;
	/// <summary>
	/// Set by skipConversation and cleared by startConversation; while it is set, nextConversation
	/// can no longer release a wait.
	/// </summary>
	public bool skippedConversation;
	public int numberOfConversation;
	/// <summary>
	/// Number of conversations started in this scene, 1 after the first call; each handler compares
	/// it to pick which block to play. Only Start sets it back to 0.
	/// </summary>
	private int currentConversation;
	/// <summary>
	/// Raised while a power-up tutorial waits for the player to press a mode button, and lowered
	/// when that tutorial finishes or is skipped past.
	/// </summary>
	public bool stopAllMovements;

	/// <summary>
	/// Hides the tutorial fingers at load. GameObject.Find returns only active objects, so each
	/// finger and the two mode buttons must be active in the scene when this runs; a finger that is
	/// not found throws on SetActive.
	/// </summary>
	void Awake(){
		tutorialFingerDirection = GameObject.Find ("FingerDirection");
		tutorialFingerJump = GameObject.Find ("FingerJump");
		tutorialFingerPowerUp = GameObject.Find ("FingerPowerUp");
		tutorialFingerAttack = GameObject.Find ("FingerAttack");
		tutorialFingerAim = GameObject.Find ("FingerAim");

		tutorialFingerDirection.SetActive (false);
		tutorialFingerJump.SetActive (false);
		tutorialFingerPowerUp.SetActive (false);
		tutorialFingerAttack.SetActive (false);
		tutorialFingerAim.SetActive (false);

		// Cached for the stage 2 and stage 3 handlers and for skipConversation, which change the
		// end points of these buttons' TweenPosition components.
		waterButton = GameObject.Find ("Button_WaterMode");
		windButton = GameObject.Find ("Button_WindMode");
	}

	/// <summary>
	/// Looks up shared objects by their scene names and resets the text boxes and flags. Each name
	/// must match an active object carrying the expected component, or the GetComponent call or a
	/// later use fails.
	/// </summary>
	void Start () {

		mainCamera = GameObject.Find ("Main Camera").GetComponent<Camera>();

		hasAffectedOtherCodes = false;

		conversationOn = false;

		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager> ();
		timerController = GameObject.Find ("Text_Timer").GetComponent<Script_TimerUI> ();
		sfxObject = GameObject.Find ("SFXObject").GetComponent<Script_SFX>();
		player = GameObject.Find ("Player");
		playerController = player.GetComponent<Script_PlayerController> ();

		// Starting with empty boxes means no text shows in any panel before the first animateText
		// call fills it.
		redBoxChat.text = string.Empty;
		chatBoxChat.text = string.Empty;
		tutorialBoxChat.text = string.Empty;

		animatingText = false;
		stopConversation = false;
		skippedConversation = false;
		stopAllMovements = false;
		// Starting at 0 means the first startConversation call in the scene raises the count to 1
		// and plays block 1.
		currentConversation = 0;
	}

	/// <summary>
	/// Begins the next conversation for the active scene. Each call stops the timer and the player,
	/// then, for a recognised scene name, raises currentConversation by one and starts that scene's
	/// handler. For example, the third call in Scene_Stage1_Level1 plays block 3 of
	/// stage1level1Handler. A scene name not listed starts no handler and leaves the count
	/// unchanged. Handlers are started by their name as a string, so renaming a handler needs the
	/// matching string changed too.
	/// </summary>
	public void startConversation(){
		conversationOn = true;
		// Cleared per conversation, so skipConversation judges only the block that is about to
		// play.
		hasAffectedOtherCodes = false;
		skippedConversation = false;

		timerController.stopTimer ();
		playerController.stopPlayerMovement ();
		sfxObject.playOpenBookSound ();

		// The active scene's name is read again for each comparison, and only an exact match
		// selects a handler.
		if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level1") {
			currentConversation++;
			StartCoroutine ("stage1level1Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level2") {
			currentConversation++;
			StartCoroutine ("stage1level2Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level3") {
			currentConversation++;
			StartCoroutine ("stage1level3Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level4") {
			currentConversation++;
			StartCoroutine ("stage1level4Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage1_LevelBoss") {
			currentConversation++;
			StartCoroutine ("stage1levelBossHandler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage2_Level1") {
			currentConversation++;
			StartCoroutine ("stage2level1Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage2_Level3") {
			currentConversation++;
			StartCoroutine ("stage2level3Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage2_Level4") {
			currentConversation++;
			StartCoroutine ("stage2level4Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage2_LevelBoss") {
			currentConversation++;
			StartCoroutine ("stage2levelBossHandler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage3_Level1") {
			currentConversation++;
			StartCoroutine ("stage3level1Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage3_Level3") {
			currentConversation++;
			StartCoroutine ("stage3level3Handler");
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage3_LevelBoss") {
			currentConversation++;
			StartCoroutine ("stage3levelBossHandler");
		}
	}

	/// <summary>
	/// Seven blocks for the first level, chosen by currentConversation: the opening story, a
	/// movement tutorial, a fragment hint, the fire element award, the fire mode tutorial, a
	/// monster warning and a gate hint. Each block opens a panel, waits for its tween, then pairs
	/// an animateText call with waitForNextPressed, so every line needs its own press. Blocks 4 and
	/// 5 change player state and set hasAffectedOtherCodes.
	/// </summary>
	IEnumerator stage1level1Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			redBoxChat.text = string.Empty;
			chatBoxChat.text = string.Empty;

			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			// Waiting for the tween's duration lets the box finish scaling in before any character
			// is typed.
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image("V_w02");
			// The typing coroutine is stored in tempCoroutine so a press during typing can stop
			// it; the handler then sits in waitForNextPressed until the line is advanced.
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Whoa...this isn't the science fair! W-what happened?!"));
			yield return StartCoroutine ("waitForNextPressed");
			redBox.PlayForward ();
			yield return new WaitForSeconds (redBox.duration);

			tempCoroutine = StartCoroutine (animateText (redBoxChat, "Ahahahahahaha.... Vanness, welcome to my world! Would you like to play a game?"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "I would! Oh, fyi I sabotaged your helmet, that's why everyone is here!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_w03");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Who are you?!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "Wouldn't you like to know? Who and where I am is for me to know and you to find out... Mwahahahaa!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_A01");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Ugh, how annoying... Look, if you wanted a helmet of your own I can make you one, OK?"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "What? Don't get carried away!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "Only I know the way out of this world, and you'll have to sucessfully beat each level in order to get to me!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "As for your friends... I have them tucked away all over this world. So, either leave alone, or play the hero, you decide...."));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_H05");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Oooh! Be a hero, huh? Yeah I can do that! Either way, I'm gonna make it outta here!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "I knew you'd come around...."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "Ahead, you will encounter numerous challenges and trials, in addition to clues to my whereabouts..."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "You can't cut it at school, but let's see what you can do... Hahaha!!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_anger01");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Huh? Ahead? This place is huge! Hey, this is a game isn't it? Don't I at least get an attractive fairy guide or something?!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "Haha! Thought you'd say that! Well, here you go! Let the games... Begin! Hahaha!"));
			yield return StartCoroutine ("waitForNextPressed");
			// The red box closes without a wait here; the chat box stays open for the Xena lines
			// that follow.
			redBox.PlayReverse ();
			changeCharacter2Image("Xena","X_sad01");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Oh Vanness?! I'm scared!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_shock01");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "!!!!!!!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_d02");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Where are we? Huh? Why am I a fairy?"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_shy01");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Hey, Vanness.. Whatcha think? Do I look cute like this? Hehehehe..."));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_sad01");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Why couldn't it be a pretty fairy... Why did it have to be Xena..."));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_w01");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "So who sent you here?"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_sad02");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "I... Don't know... I found myself like this when I woke up here..."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Ow! M-my head's sudenly bursting with information about this crazy world..."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "That man, he asked me to guide you to the final stage... "));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_w01");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Really? Let's get started!... Oh, and no more surprise attacks, understand?!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_sad03");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Okay..."));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			// StopAllCoroutines comes before StartCoroutine, so the new endConversation coroutine
			// is not stopped along with the typing and waiting coroutines.
			StopAllCoroutines ();
			StartCoroutine ("endConversation");

		} else if (currentConversation == 2) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tutorialFingerDirection.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Press on the left or right button to move left or right!"));
			yield return StartCoroutine ("waitForNextPressed");
			tutorialFingerDirection.SetActive (false);

			tutorialFingerJump.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Press on the jump button to jump!"));
			yield return StartCoroutine ("waitForNextPressed");
			tutorialFingerJump.SetActive (false);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Go towards the end of the level to locate the Dimensional Gate to win the level!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "To get more stars, destroy all the monsters, collect all three fragments and finish within the time limit!"));
			yield return StartCoroutine ("waitForNextPressed");

			// The tutorial box finishes closing before endConversation starts the backdrop fade.
			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 3) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Hey look! A Dimension Fragment! Be sure to find and collect all 3!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 4) {
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image("V_w03");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "What's this?"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_love03");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Congratulations! You've earned the fire element!"));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			yield return new WaitForSeconds (chatBox.duration);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);
			stopAllMovements = true;
			playerController.togglePowerUps();
			tutorialFingerPowerUp.SetActive (true);
			// Set straight after the toggle, so a skip from this point on does not toggle
			// power-ups again.
			hasAffectedOtherCodes = true;
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Press the 'Fire' button to transform! Go on, give it a try!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 5) {
			// Hides the finger that block 4 left on.
			tutorialFingerPowerUp.SetActive (false);
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image("V_F_happy");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Whoa, awesome! I can control fire!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_love01");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Fire burns as bright as my love for you!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_died01");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "*Punched by Vanness* ARGHH!!"));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			yield return new WaitForSeconds (chatBox.duration);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "S-s-sorry. No more cheesy remarks!"));
			yield return StartCoroutine ("waitForNextPressed");

			// From here the block makes the changes a skip of block 5 would make: the cooldown is
			// started, power-ups are toggled back, movement is released and the fire tutorial is
			// marked done.
			tutorialFingerPowerUp.SetActive (true);
			playerController.powerUpButtonCooldown.SetActive (true);
			playerController.powerUpButtonCooldown.GetComponent<Script_PowerUpCooldown>().startCooldown();
			playerController.togglePowerUps();
			stopAllMovements = false;
			playerController.fireModeTutorialDone = true;
			hasAffectedOtherCodes = true;
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "After powering up, there will be a short cooldown before you can power up again!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "The power up buttons will appear automatically once it is ready."));
			yield return StartCoroutine ("waitForNextPressed");

			// The attack and aim fingers replace the power-up finger one after another as their
			// buttons are explained.
			tutorialFingerPowerUp.SetActive (false);
			tutorialFingerAttack.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Press this button to shoot small fireballs!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Use this to attack monsters!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialFingerAttack.SetActive (false);
			tutorialFingerAim.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "This button allows you to aim and shoot a huge fireball!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "First, hold it and drag it towards the direction you want to aim."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Then, once you're done aiming at your target, release the button!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Use this to burn big plant obstacles and light up torches!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "This attack will also cause huge damage to monsters and trigger some objects!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "It is very powerful! However, using this attack will make you lose your fire mode so be careful!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Try burning that tree that is blocking your road ahead!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 6) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Eeek! There's a monster up ahead! Hurry! Attack it with your fireball!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Be very careful when approaching! Different monsters behave differently!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Some will walk around and some will even shoot at you!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 7) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "There's the Dimensional Gate! Enter it to finish this level!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// Two blocks: Bepop's rescue introduction followed by the steps to save him, then a hint about
	/// the statue. The player's portrait depends on currentMode, so a player already in fire mode
	/// is drawn with the fire art.
	/// </summary>
	IEnumerator stage1level2Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);

			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "BEPOP :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter2Image("Bepop","bepop_01");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Help! Somebody help me!"));
			yield return StartCoroutine ("waitForNextPressed");
			// currentMode is compared as a string; any value other than "fireMode" falls through
			// to the normal portrait.
			if (playerController.currentMode == "fireMode") {
				changeCharacter1Image ("V_F_happy");
			} else {
				changeCharacter1Image ("V_H04");
			}
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Bepop! Don't worry, I'll save you with my magic!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Bepop","bepop_02");
			chatBoxTextName.text = "BEPOP :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Urgh... how come you're the hero and not me...?"));
			yield return StartCoroutine ("waitForNextPressed");
			if (playerController.currentMode == "fireMode") {
				changeCharacter1Image ("V_F_w01");
			} else {
				changeCharacter1Image ("V_w02");
			}
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "........"));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			// The chat box finishes closing before the tutorial box opens, so the two panels never
			// animate at the same time.
			yield return new WaitForSeconds (chatBox.duration);

			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "To save Bepop, stand directly next to him."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "A circle will appear above his head and it will slowly fill up."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Once the circle is completely filled up, Bepop will be saved!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Go on. Try saving Bepop!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 2) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Hmmm... That stone seems to be blocking the road..."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Try lighting up that monkey statue's tail with your huge fireball!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// A single tutorial block about the fire platform, played on the first call in this scene.
	/// </summary>
	IEnumerator stage1level3Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Hey look! That's a fire platform!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "When you are on that platform with the fire powerup on, it will move!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Try changing to fire mode and activate the platform!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// Block 1 warns about the monkey and then activates it; blocks 2 and 3 are plain hints.
	/// </summary>
	IEnumerator stage1level4Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			// KongJunior is looked up before the panel opens, but its activated flag is set only
			// after the warning box has closed. If the conversation is skipped first,
			// skipConversation sets the same flag.
			Script_KongJunior kongJunior = GameObject.Find ("KongJunior").GetComponent<Script_KongJunior> ();
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "Look out! That monkey looks dangerous!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);

			kongJunior.activated = true;
			hasAffectedOtherCodes = true;
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 2) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "Trust me on this.. Jump down!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 3) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "Hmm... The statues seem to do something.. Try ligthing them up!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// Block 1 introduces the boss using only the chat box; block 2 explains the boss's shield in
	/// the tutorial box. The skip button is turned on both before and inside each block.
	/// </summary>
	IEnumerator stage1levelBossHandler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		skipButton.SetActive (true);
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			redBoxChat.text = string.Empty;
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "XENA :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter2Image("Xena","X_w01");
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Vanness, be careful! The strange man said that this is a boss fight level!!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_anger02");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "I wonder who it could be? Bring it on!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Anthony","anthony1");
			// A timed pause rather than a press: the new portrait's fade duration plus one second
			// passes before Vanness reacts.
			yield return new WaitForSeconds (character2TweenAlpha.duration + 1f);
			changeCharacter1Image("V_w03");
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Anthony?!"));
			yield return StartCoroutine ("waitForNextPressed");

			chatBoxTextName.text = "ANTHONY :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Unacceptable... MY XENA!! WHY IS SHE WITH YOU?!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Froggy","Froggy");
			chatBoxTextName.text = "FROGGY :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Vanness~~ Help!!!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_anger02");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Don't worry, buddy! Let me deal with this guy then I'll release you!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter2Image("Anthony","anthony1");
			chatBoxTextName.text = "ANTHONY :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "COME MY MINIONS! PROTECT ME, YOUR KING!"));
			yield return StartCoroutine ("waitForNextPressed");

			// This block ends without reversing the chat box itself; endConversation reverses the
			// portraits and every panel.
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 2) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "He's using the plant monsters to create a leave shield for himself!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "Destroy all the monsters to bring his shield down before attacking him!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "Don't worry, it's not him you're fighting, he's being manipulated so don't hold back!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// Three blocks: the water stone award, the water mode tutorial and the Shrinkgrow plant hint.
	/// The water button's TweenPosition is fetched on every call, so waterButton must be set, even
	/// though only blocks 1 and 2 change it.
	/// </summary>
	IEnumerator stage2level1Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		TweenPosition tempWaterModeButton = waterButton.GetComponent<TweenPosition> ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image("V_N01");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Hey, it's another one of those stones!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image ("Xena","X_n01");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "You found the water stone!"));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			yield return new WaitForSeconds (chatBox.duration);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);
			// The mode buttons listed by the player controller are hidden and the water button's
			// tween end is moved to (0, 80, 0) while the player is asked to press it; block 2
			// reverses both.
			foreach (GameObject tempObj in playerController.hidePowerModeButton) {
				tempObj.SetActive (false);
			}
			tempWaterModeButton.to = new Vector3 (0, 80, 0);
			playerController.togglePowerUps();
			stopAllMovements = true;
			hasAffectedOtherCodes = true;
			tutorialFingerPowerUp.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Press the 'water' button to harness its power!"));
			yield return StartCoroutine ("waitForNextPressed");
			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 2) {
			tutorialFingerPowerUp.SetActive (false);
			// Undoes block 1 before the first yield: the tween end goes back to (0, 142, 0) and
			// the listed mode buttons are shown again.
			tempWaterModeButton.to = new Vector3 (0, 142, 0);
			foreach (GameObject tempObj in playerController.hidePowerModeButton) {
				tempObj.SetActive (true);
			}
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image("V_Wa_happy");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Whoa! First fire, and now I control water too! Haha! Awesome! I feel like a superhero!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_love01");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "You've always been my hero, Vanness!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_died03");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "*Splashed by Vanness* URGHHH!!"));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			yield return new WaitForSeconds (chatBox.duration);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "L-l-let me explain how the water power works.."));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialFingerAttack.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Press this button to shoot small waterballs!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Use this to attack fire elemental monsters and put out fire!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialFingerAttack.SetActive (false);
			tutorialFingerAim.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "This button allows you to aim and shoot a huge waterball!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "First, hold it and drag it towards the direction you want to aim."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Then, once you're done aiming at your target, release the button!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "This attack will also cause huge damage to fire elemental monsters and trigger some objects!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Using this attack will make you lose your water mode so be careful!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Try hitting that fire elemental monster with your water attack!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			// The water tutorial is marked done and movement is released only after the last box
			// closes; a skip before this point does the same through skipConversation.
			playerController.waterModeTutorialDone = true;
			stopAllMovements = false;
			hasAffectedOtherCodes = true;
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 3) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "This plant is called a Shrinkgrow plant!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "It grows when heavily watered and shrinks when heavily burned. Try using it to get up there!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// A single block about the waterwheel platform.
	/// </summary>
	IEnumerator stage2level3Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Hey! A waterwheel platform!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Aim and shoot your big waterball on the wheels to make it move!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}
	/// <summary>
	/// One short chat before the rescue of Mickey and Sharkhead; the portrait matches fire mode,
	/// water mode or neither.
	/// </summary>
	IEnumerator stage2level4Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "MICKEY & SHARKHEAD :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter2Image ("MS", "ms1");
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Help! Somebody save us! They are burning us alive!!!"));
			yield return StartCoroutine ("waitForNextPressed");
			if (playerController.currentMode == "fireMode") {
				changeCharacter1Image ("V_F_happy");
			} else if (playerController.currentMode == "waterMode") {
				changeCharacter1Image ("V_Wa_happy");
			} else {
				changeCharacter1Image ("V_H04");
			}
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Chillax, my water powers will save you two!"));
			yield return StartCoroutine ("waitForNextPressed");
			// Ends straight after the last press and leaves the chat box for endConversation to
			// close.
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// Block 1 introduces Cikgu Noodle and the captive. Block 2 follows the fight and ends by
	/// setting the boss's hasFinishedConversation flag, which skipConversation also sets if block 2
	/// is skipped before that point.
	/// </summary>
	IEnumerator stage2levelBossHandler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		skipButton.SetActive (true);
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "XENA :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter2Image("Xena","X_w03");
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Be careful, it's another boss level!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_D01");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Why is it so hot here?"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("CikguNoodle","cikgunoodle");
			chatBoxTextName.text = "CIKGU NOODLE :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "In this world, or any other, my handsomeness is undeniable..."));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_d01");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Oh! It's Cikgu Noodle!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_H03");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "I'm gonna enjoy this! *Crack knuckles*"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter2Image("SiKosong","sikosong1");
			chatBoxTextName.text = "SI KOSONG :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Help me! I don't wanna die up here!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_sweat03");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "“Help me!” Seriously? Can't you guys ever say anything else for once?!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("SiKosong","sikosong1");
			chatBoxTextName.text = "SI KOSONG :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "I'm just following the script man... HELP MEEEEE! IT'S HOT HERE!"));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image("V_sweat01");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Fair enough. Lemme deal with Captain Killjoy here first!"));
			yield return StartCoroutine ("waitForNextPressed");

			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 2) {
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			// The same mode check appears three times in this block; only the normal-mode fallback
			// image differs between them.
			if (playerController.currentMode == "fireMode") {
				changeCharacter1Image ("V_F_happy");
			} else if (playerController.currentMode == "waterMode") {
				changeCharacter1Image ("V_Wa_happy");
			} else {
				changeCharacter1Image ("V_H01");
			}
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Too easy!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_E03");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Yeah! We've won! C'mon, on to the next chapter!"));
			yield return StartCoroutine ("waitForNextPressed");
			if (playerController.currentMode == "fireMode") {
				changeCharacter1Image ("V_F_happy");
			} else if (playerController.currentMode == "waterMode") {
				changeCharacter1Image ("V_Wa_happy");
			} else {
				changeCharacter1Image ("V_A01");
			}
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "I thought this was going to be a challenge! Looks like Mr. I'm-So-Handsome isn't that tough after all!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_w04");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Shh! He can hear us! Don't make him make things more difficult or we'll never get home! Although... being trapped here forever with you is...*sigh*~~ <3"));
			yield return StartCoroutine ("waitForNextPressed");
			if (playerController.currentMode == "fireMode") {
				changeCharacter1Image ("V_F_happy");
			} else if (playerController.currentMode == "waterMode") {
				changeCharacter1Image ("V_Wa_happy");
			} else {
				changeCharacter1Image ("V_D02");
			}
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "What? No thanks! I'd rather be trapped here alone!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("CikguNoodle","cikgunoodle2");
			chatBoxTextName.text = "CIKGU NOODLE :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "UNACCEPTABLE! MY MAKE UP! MY HAIR! IT'S RUINED! YOU RUINED IT WITH YOUR WATER!!! YOU WILL PAY FOR THIS!!!"));
			yield return StartCoroutine ("waitForNextPressed");

			// Looked up by name only at the end of block 2, so the object must exist in the scene
			// when the last line is advanced.
			Script_CikguNoodle cikguNoodle = GameObject.Find ("CikguNoodle").GetComponent<Script_CikguNoodle> ();
			cikguNoodle.hasFinishedConversation = true;
			hasAffectedOtherCodes = true;
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// Three blocks: a red box exchange, the wind stone award and the wind tutorial. Block 1 shows
	/// the skip button only after the red box has opened. The wind button's tween end is moved to
	/// (0, 80, 0) in block 2 and to (0, 208, 0) in block 3.
	/// </summary>
	IEnumerator stage3level1Handler(){

		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		TweenPosition tempWindModeButton = windButton.GetComponent<TweenPosition> ();
		if (currentConversation == 1) {
			redBoxChat.text = string.Empty;
			chatBoxChat.text = string.Empty;
			redBox.PlayForward ();
			yield return new WaitForSeconds (redBox.duration);
			skipButton.SetActive (true);
			tempCoroutine = StartCoroutine (animateText (redBoxChat, "Heheheh... Impressive! To have come this far... I heard you say something about it being too easy, hmm?"));
			yield return StartCoroutine ("waitForNextPressed");

			// The chat box opens while the red box is still open; both stay up, and lines
			// alternate between them by the text box passed to animateText.
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image ("V_H02");
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Oh hahaha, y-you must've misheard! I just want to get to where you are so stay put!"));
			yield return StartCoroutine ("waitForNextPressed");

			tempCoroutine = StartCoroutine (animateText (redBoxChat, "Very well, the mountain will be your next test. The difficulty level will, let's put it this way, make you jump. Hahahahaha...."));
			yield return StartCoroutine ("waitForNextPressed");

			changeCharacter1Image ("V_sweat02");
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Hold that thought! Nature calls... BRB!~<3"));
			yield return StartCoroutine ("waitForNextPressed");

			tempCoroutine = StartCoroutine (animateText (redBoxChat, "...."));
			yield return StartCoroutine ("waitForNextPressed");

			StopAllCoroutines ();
			StartCoroutine ("endConversation");

		} else if (currentConversation == 2) {
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image("V_H06");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Hey, it's another one of those stones!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image ("Xena","X_E03");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Ah, the wind element!"));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			yield return new WaitForSeconds (chatBox.duration);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);
			foreach (GameObject tempObj in playerController.hidePowerModeButton) {
				tempObj.SetActive (false);
			}
			// Same sequence as the water award: the listed mode buttons are hidden, the tween end
			// is moved, power-ups are toggled and movement is frozen before the finger points at
			// the wind button.
			tempWindModeButton.to = new Vector3 (0, 80, 0);
			playerController.togglePowerUps();
			stopAllMovements = true;
			hasAffectedOtherCodes = true;
			tutorialFingerPowerUp.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Press the 'wind' button to harness the power of wind!"));
			yield return StartCoroutine ("waitForNextPressed");
			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 3) {

			// Undoes block 2 before the first yield by hiding the finger, restoring the tween end
			// and showing the listed mode buttons again.
			tutorialFingerPowerUp.SetActive (false);
			tempWindModeButton.to = new Vector3 (0, 208, 0);
			foreach (GameObject tempObj in playerController.hidePowerModeButton) {
				tempObj.SetActive (true);
			}
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter1Image("V_Wind_happy");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Whoa! Wind power makes me feel as light as a feather!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_E01");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "Come fly with me, darling! Hehehehe..."));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_died02");
			tempCoroutine = StartCoroutine(animateText (chatBoxChat, "*Blown away by Vanness* AAAAAAAHHHH!!"));
			yield return StartCoroutine ("waitForNextPressed");
			character1TweenAlpha.PlayReverse();
			character2TweenAlpha.PlayReverse();
			chatBox.PlayReverse ();
			yield return new WaitForSeconds (chatBox.duration);
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "I'm sorry I'm sorry.. Let me explain the wind power up!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialFingerJump.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "You can now double jump! Press the jump button again after jumping to jump midair!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Use this to get up to hard to reach platforms or jump over enemies!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialFingerJump.SetActive (false);
			tutorialFingerAttack.SetActive (true);
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "This button allows you to float when you are mid air!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Once you've jumped, quickly hold this button."));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "While holding this button, you will start to slowly float down!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "When you're done, let it go and you will fall down as usual!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Use this to float accross dangerous terrains or to far away platforms!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine(animateText (tutorialBoxChat, "Try jumping up to that platform and grab that Dimensional Fragment!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
			// These three assignments run after endConversation has been started, in the same
			// call, since no yield comes between them.
			stopAllMovements = false;
			playerController.windModeTutorialDone = true;
			hasAffectedOtherCodes = true;
		}
	}

	/// <summary>
	/// A single block warning about the Mud Golem; the monster's activated flag is set once the box
	/// closes, or by skipConversation if the block is skipped first.
	/// </summary>
	IEnumerator stage3level3Handler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			Script_MudMonster mudMonster = GameObject.Find ("MudMonster").GetComponent<Script_MudMonster> ();
			tutorialBoxChat.text = string.Empty;
			tutorialBox.PlayForward ();
			yield return new WaitForSeconds (tutorialBox.duration);

			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "There's a Mud Golem ahead! They won't attack you but they love pushing people off the cliff!"));
			yield return StartCoroutine ("waitForNextPressed");
			tempCoroutine = StartCoroutine (animateText (tutorialBoxChat, "Melt it with your water attacks!"));
			yield return StartCoroutine ("waitForNextPressed");

			tutorialBox.PlayReverse ();
			yield return new WaitForSeconds (tutorialBox.duration);

			mudMonster.activated = true;
			hasAffectedOtherCodes = true;
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}

	/// <summary>
	/// Block 1 introduces Tiger and the captive. Block 2 explains the mud armour and then sets
	/// Tiger's hasFinishedConversation flag, which a skip also sets.
	/// </summary>
	IEnumerator stage3levelBossHandler(){
		bg.SetActive (true);
		bgTweenAlpha.PlayForward ();
		skipButton.SetActive (true);
		if (currentConversation == 1) {
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "XENA :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);
			changeCharacter2Image("Xena","X_w03");
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Ack! Another boss level! Be careful, Vanness darling!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_H04");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Alright!! Now let's get this over with!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Tiger","tiger1");
			chatBoxTextName.text = "TIGER :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Spot check time!!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_w01");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Gah, not Tiger!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_H03");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Ooh, finally! Payback! This is for all the comic books you confiscated!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_sad03");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "That's hardly his fault. You shouldn't have brought them to school..."));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Aditas","aditas1");
			chatBoxTextName.text = "Aditas :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Go Vanness! Defeat him and rescue me!!!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter1Image("V_H02");
			chatBoxTextName.text = "VANNESS :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Alright buddy! Stay there and watch my awesomeness!"));
			yield return StartCoroutine ("waitForNextPressed");
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		} else if (currentConversation == 2) {
			skipButton.SetActive (true);
			chatBoxChat.text = string.Empty;
			chatBoxTextName.text = "VANNESS :";
			chatBox.PlayForward ();
			yield return new WaitForSeconds (chatBox.duration);

			changeCharacter2Image("Xena","X_w02");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "OH NO! This looks bad! He's going berserk!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Tiger","tiger1");
			chatBoxTextName.text = "TIGER :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "ROAARRRR!! MUD ARMOUR!!"));
			yield return StartCoroutine ("waitForNextPressed");
			changeCharacter2Image("Xena","X_w04");
			chatBoxTextName.text = "XENA :";
			tempCoroutine = StartCoroutine (animateText (chatBoxChat, "Hurry! Wash away his mud armour first before attacking him!"));
			yield return StartCoroutine ("waitForNextPressed");

			Script_Tiger tiger = GameObject.Find ("Tiger").GetComponent<Script_Tiger> ();
			tiger.hasFinishedConversation = true;
			hasAffectedOtherCodes = true;
			StopAllCoroutines ();
			StartCoroutine ("endConversation");
		}
	}


	/// <summary>
	/// Restarts the portrait fade and swaps in the sprite loaded from Resources at
	/// Art/Conversation/Vanness/ plus the expression; for example "V_w02" loads
	/// Art/Conversation/Vanness/V_w02. Resources.Load returns null when no asset has that path,
	/// which leaves the image without a sprite.
	/// </summary>
	private void changeCharacter1Image(string expression){
		character1TweenAlpha.ResetToBeginning ();
		character1.sprite = Resources.Load <Sprite>("Art/Conversation/Vanness/" + expression);
		character1TweenAlpha.PlayForward ();
	}

	/// <summary>
	/// Works like changeCharacter1Image but puts the character's folder in the path, so ("Xena",
	/// "X_sad01") loads Art/Conversation/Xena/X_sad01. Resetting the tween first makes every change
	/// fade in again, even if the previous fade had already finished.
	/// </summary>
	private void changeCharacter2Image(string character,string expression){
		character2TweenAlpha.ResetToBeginning ();
		character2.sprite = Resources.Load <Sprite>("Art/Conversation/" + character + "/" + expression);
		character2TweenAlpha.PlayForward ();
	}

	/// <summary>
	/// Types text into textBox one more character per step, after storing the box, the string and
	/// the matching pointer for nextConversation. The loop runs Length + 1 times, so it starts with
	/// an empty string and ends with the whole line: "Okay..." has 7 characters and gives 8 steps,
	/// from "" to "Okay...". The wait is tiny, so each step lasts about one frame.
	/// </summary>
	IEnumerator animateText(Text textBox,string text){
		tempTextBox = textBox;
		tempString = text;
		// The pointer is chosen by the name of the text box's parent object; any parent not named
		// ChatBox or RedBox gets the tutorial pointer.
		if (textBox.transform.parent.name == "ChatBox") {
			pointer = chatBoxPointer;
		} else if (textBox.transform.parent.name == "RedBox") {
			pointer = redBoxPointer;
		} else {
			pointer = tutorialBoxPointer;
		}
		for (int i = 0; i < text.Length + 1; ++i) {
			textBox.text = text.Substring (0, i);
			yield return new WaitForSeconds(0.00001f);
		}
		pointer.SetActive (true);
		// Clearing animatingText here is what makes the next press advance instead of completing
		// the line. This coroutine always yields at least once, even for an empty string, so
		// waitForNextPressed has already set the flag to true before this line runs.
		animatingText = false;
	}
		
	/// <summary>
	/// Holds the calling handler, checking once a frame, until nextConversation clears
	/// stopConversation. It also marks the line just started as still typing; it is started right
	/// after animateText, whose first step has already yielded.
	/// </summary>
	IEnumerator waitForNextPressed(){
		animatingText = true;
		stopConversation = true;
		while (stopConversation) {
			yield return null;
		}
	}

	/// <summary>
	/// Handles one press. If the line has finished typing, it plays the button sound, hides the
	/// pointer and releases waitForNextPressed. If the line is still typing, it stops the typing
	/// and shows the full line with its pointer, so the following press advances. A press while no
	/// line is waiting does nothing.
	/// </summary>
	public void nextConversation(){
		if (stopConversation == true && animatingText == false && skippedConversation == false) {
			sfxObject.playConversationButtonSound ();
			pointer.SetActive (false);
			stopConversation = false;
		} else if (stopConversation == true && animatingText == true) {
			// Stopping the latest animateText run leaves a part-typed line, so the stored string
			// is written in full on the next line.
			StopCoroutine(tempCoroutine);
			tempTextBox.text = tempString;
			pointer.SetActive (true);
			animatingText = false;
		}
	}

	/// <summary>
	/// Ends the current conversation at once. StopAllCoroutines halts the handler, the typing and
	/// the waiting. Then, for the scene and block listed, it makes the gameplay changes that block
	/// would have made, but only if hasAffectedOtherCodes shows they were not made yet. For
	/// example, a skip during Scene_Stage1_Level4 block 1 before the warning box closes still
	/// activates KongJunior. Finally it starts endConversation.
	/// </summary>
	public void skipConversation(){
		skippedConversation = true;
		StopAllCoroutines ();
		// The fire tutorial shows the power-up finger again once it has affected other codes, so a
		// skip from there hides it.
		if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level1" && currentConversation == 5) {
			tutorialFingerPowerUp.SetActive (false);
		}
		// These branches mirror the handler steps that set hasAffectedOtherCodes; a handler step
		// that changes other objects needs a matching branch here, or skipping past it loses that
		// change.
		if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level1" && currentConversation == 4 && hasAffectedOtherCodes == false) {
			stopAllMovements = true;
			playerController.togglePowerUps();
			tutorialFingerPowerUp.SetActive (true);
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level1" && currentConversation == 5 && hasAffectedOtherCodes == false) {
			playerController.powerUpButtonCooldown.SetActive (true);
			playerController.powerUpButtonCooldown.GetComponent<Script_PowerUpCooldown>().startCooldown();
			playerController.togglePowerUps();
			stopAllMovements = false;
			playerController.fireModeTutorialDone = true;
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage1_Level4" && currentConversation == 1 && hasAffectedOtherCodes == false) {
			Script_KongJunior kongJunior = GameObject.Find ("KongJunior").GetComponent<Script_KongJunior> ();
			kongJunior.activated = true;
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage2_Level1" && currentConversation == 1 && hasAffectedOtherCodes == false) {
			foreach (GameObject tempObj in playerController.hidePowerModeButton) {
				tempObj.SetActive (false);
			}
			stopAllMovements = true;
			TweenPosition tempWaterModeButton = waterButton.GetComponent<TweenPosition> ();
			tempWaterModeButton.to = new Vector3 (0, 80, 0);
			playerController.togglePowerUps();
			tutorialFingerPowerUp.SetActive (true);
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage2_Level1" && currentConversation == 2 && hasAffectedOtherCodes == false) {
			stopAllMovements = false;
			playerController.waterModeTutorialDone = true;
		}  else if (SceneManager.GetActiveScene ().name == "Scene_Stage2_LevelBoss" && currentConversation == 2 && hasAffectedOtherCodes == false) {
			Script_CikguNoodle cikguNoodle = GameObject.Find ("CikguNoodle").GetComponent<Script_CikguNoodle> ();
			cikguNoodle.hasFinishedConversation = true;
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage3_Level1" && currentConversation == 2 && hasAffectedOtherCodes == false) {
			foreach (GameObject tempObj in playerController.hidePowerModeButton) {
				tempObj.SetActive (false);
			}
			TweenPosition tempWindModeButton = windButton.GetComponent<TweenPosition> ();
			tempWindModeButton.to = new Vector3 (0, 80, 0);
			stopAllMovements = true;
			playerController.togglePowerUps();
			tutorialFingerPowerUp.SetActive (true);
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage3_Level1" && currentConversation == 3 && hasAffectedOtherCodes == false) {
			stopAllMovements = false;
			playerController.windModeTutorialDone = true;
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage3_Level3" && currentConversation == 1 && hasAffectedOtherCodes == false) {
			Script_MudMonster mudMonster = GameObject.Find ("MudMonster").GetComponent<Script_MudMonster> ();
			mudMonster.activated = true;
		} else if (SceneManager.GetActiveScene ().name == "Scene_Stage3_LevelBoss" && currentConversation == 2 && hasAffectedOtherCodes == false) {
			Script_Tiger tiger = GameObject.Find ("Tiger").GetComponent<Script_Tiger> ();
			tiger.hasFinishedConversation = true;
		}
		// Started after StopAllCoroutines, so the fade-out is not stopped with the rest.
		StartCoroutine ("endConversation");
	}

	/// <summary>
	/// Closes every panel and portrait at once, hides the skip button and every finger except the
	/// power-up one, waits for the backdrop fade, then turns the backdrop off and marks the
	/// conversation over. The power-up finger is left as the handler set it, so a mode tutorial can
	/// keep pointing at its button after the panel closes.
	/// </summary>
	IEnumerator endConversation(){
		sfxObject.playCloseBookSound ();
		tutorialFingerAim.SetActive (false);
		tutorialFingerAttack.SetActive (false);
		tutorialFingerDirection.SetActive (false);
		tutorialFingerJump.SetActive (false);
		skipButton.SetActive (false);
		character1TweenAlpha.PlayReverse();
		character2TweenAlpha.PlayReverse();
		chatBox.PlayReverse ();
		redBox.PlayReverse ();
		tutorialBox.PlayReverse ();
		bgTweenAlpha.PlayReverse ();
		// Only the backdrop's duration is waited for; the other tweens were reversed at the same
		// moment.
		yield return new WaitForSeconds (bgTweenAlpha.duration);
		bg.SetActive (false);
		conversationOn = false;
		// Checked only after the fade, so the intro starts once the backdrop is gone.
		if (startWithConversation) {
			levelManager.fadeInIntro ();			//Fade intro for when you go back to the level
		}
		// If gameStart is false, the timer stays stopped from startConversation.
		if (levelManager.gameStart) {
			timerController.startTimer ();
		}
	}
}
