/*
 * Connects this level's on-screen UI to the game logic by finding named scene objects once, in
 * Awake, and attaching callbacks to their buttons, event triggers and tweens. Tween-finished
 * callbacks step the level through its intro and win sequence on the level manager, or start a
 * conversation instead. Pause, win, lose, continue, error and ads buttons go through thin handlers
 * to the level manager, and the movement, jump and element buttons go to the player controller.
 * All references must be found before any listener is wired, so Awake does the lookups first and
 * the wiring last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Script_Canvas : MonoBehaviour {

	/// <summary>
	/// Receives almost every UI action, and supplies the methods that run when the intro and win
	/// tweens finish.
	/// </summary>
	private Script_LevelManager levelManager;
	/// <summary>
	/// Stays null when the scene has no object named "Conversation".
	/// </summary>
	private Script_Conversation conversationManager;
	private Script_PlayerController playerController;

	//Intro
	private TweenAlpha faderTweenAlpha;
	/// <summary>
	/// Both text tweens get the same finished callback, which starts the game.
	/// </summary>
	private TweenPosition readyTweenPosition;
	private TweenPosition goTweenPosition;

	//Pause
	private Button pauseButton;
	/// <summary>
	/// Wired by PointerClick entries added at runtime, not by Button.onClick.
	/// </summary>
	private EventTrigger pauseMuteButtonTrigger;
	private EventTrigger pauseReplayButtonTrigger;
	private EventTrigger pauseMenuButtonTrigger;
	private EventTrigger pausePlayButtonTrigger;

	//Win
	private EventTrigger winMenuButtonTrigger;
	private EventTrigger winReplayButtonTrigger;
	private EventTrigger winNextButtonTrigger;
	/// <summary>
	/// The frame tween starts the fragment animation when it finishes; each diamond tween then
	/// updates the fragment picture when it finishes.
	/// </summary>
	private TweenScale winUITweenScale;
	private TweenScale star1TweenScale;
	private TweenScale star2TweenScale;
	private TweenScale star3TweenScale;

	//Lose
	private EventTrigger loseMenuButtonTrigger;
	private EventTrigger loseReplayButtonTrigger;

	//Control
	private EventTrigger leftButtonTrigger;
	/// <summary>
	/// Left and right use separate press and release entries so that holding the button keeps the
	/// player moving.
	/// </summary>
	private EventTrigger rightButtonTrigger;
	private EventTrigger jumpButtonTrigger;

	//Element
	private Button fireElementButton;
	/// <summary>
	/// Only assigned when the matching element button exists in the scene, so any of these can stay
	/// null.
	/// </summary>
	private Button waterElementButton;
	private Button windElementButton;
	private Button earthElementButton;

	//Continue
	private EventTrigger continueYesButtonTrigger;
	private EventTrigger continueNoButtonTrigger;
	private EventTrigger errorOkayButtonTrigger;

	//Ads
	private EventTrigger watchAdsButtonTrigger;
	private EventTrigger removeAdsButtonTrigger;
	private EventTrigger adsErrorOKButtonTrigger;

	void Awake () {

		// GameObject.Find returns only active objects and returns null when none matches, so every
		// required panel and button must exist and be active when Awake runs, or GetComponent on
		// null throws here.
		levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();

		// The conversation object is optional, so it is looked up only after checking that it
		// exists.
		if(GameObject.Find("Conversation") != null){
			conversationManager = GameObject.Find("Conversation").GetComponent<Script_Conversation>();
		}

		//Intro
		faderTweenAlpha = GameObject.Find("Fader").GetComponent<TweenAlpha>();
		readyTweenPosition = GameObject.Find("Text_Ready").GetComponent<TweenPosition>();
		goTweenPosition = GameObject.Find("Text_Go").GetComponent<TweenPosition>();

		//Pause
		pauseButton = GameObject.Find("Button_Pause").GetComponent<Button>();
		pauseMuteButtonTrigger = GameObject.Find("Button_PauseMute").GetComponent<EventTrigger>();
		pauseReplayButtonTrigger = GameObject.Find("Button_PauseReplay").GetComponent<EventTrigger>();
		pauseMenuButtonTrigger = GameObject.Find("Button_PauseMenu").GetComponent<EventTrigger>();
		pausePlayButtonTrigger = GameObject.Find("Button_PausePlay").GetComponent<EventTrigger>();

		//Win
		winMenuButtonTrigger = GameObject.Find("Button_WinMainMenu").GetComponent<EventTrigger>();
		winReplayButtonTrigger = GameObject.Find("Button_WinRetry").GetComponent<EventTrigger>();
		winNextButtonTrigger = GameObject.Find("Button_WinNext").GetComponent<EventTrigger>();
		winUITweenScale = GameObject.Find("WinFrame").GetComponent<TweenScale>();
		star1TweenScale = GameObject.Find("Diamond1").GetComponent<TweenScale>();
		star2TweenScale = GameObject.Find("Diamond2").GetComponent<TweenScale>();
		star3TweenScale = GameObject.Find("Diamond3").GetComponent<TweenScale>();


		//Lose
		loseMenuButtonTrigger = GameObject.Find("Button_LoseMainMenu").GetComponent<EventTrigger>();
		loseReplayButtonTrigger = GameObject.Find("Button_LoseRetry").GetComponent<EventTrigger>();

		//Player
		playerController = GameObject.Find("Player").GetComponent<Script_PlayerController>(); 
		leftButtonTrigger = GameObject.Find("Button_Left").GetComponent<EventTrigger>();
		rightButtonTrigger = GameObject.Find("Button_Right").GetComponent<EventTrigger>();
		jumpButtonTrigger = GameObject.Find("Button_Jump").GetComponent<EventTrigger>();

		//Error
		continueYesButtonTrigger = GameObject.Find("Button_ContinueYes").GetComponent<EventTrigger>();
		continueNoButtonTrigger = GameObject.Find("Button_ContinueNo").GetComponent<EventTrigger>();
		errorOkayButtonTrigger = GameObject.Find("Button_ErrorOK").GetComponent<EventTrigger>();

		//Ads
		watchAdsButtonTrigger = GameObject.Find("Button_WatchAds").GetComponent<EventTrigger>();
		removeAdsButtonTrigger = GameObject.Find("Button_RemoveAds").GetComponent<EventTrigger>();
		adsErrorOKButtonTrigger = GameObject.Find("Button_AdsErrorOK").GetComponent<EventTrigger>();

		// Runs only after every lookup above, because the wiring methods use the cached fields.
		uiButtonsAndObjectsEventHandler();
		playerButtonsEventHandler();
	}

	//UI
	void uiButtonsAndObjectsEventHandler() {

		//Intro
		if(GameObject.Find("Conversation") != null){
			// With a conversation present, startWithConversation chooses whether the fader's end
			// starts the conversation or the normal intro fade. Without one, the fader always
			// leads to the intro fade.
			if(!conversationManager.startWithConversation){
				faderTweenAlpha.AddOnFinished(new EventDelegate(levelManager.fadeInIntro));
			}
			else{
				faderTweenAlpha.AddOnFinished(new EventDelegate(conversationManager.startConversation));
			}
		}
		else{
			faderTweenAlpha.AddOnFinished(new EventDelegate(levelManager.fadeInIntro));
		}
		// startGame is attached to both tweens, so it runs once for each of them that finishes.
		readyTweenPosition.AddOnFinished(new EventDelegate(levelManager.startGame));
		goTweenPosition.AddOnFinished(new EventDelegate(levelManager.startGame));

		//Pause
		pauseButton.onClick.AddListener(levelManager.pauseGame);

		// The pause menu's replay button calls the same handler as the lose screen's replay.
		AddEventTriggerListener(pauseMuteButtonTrigger,EventTriggerType.PointerClick, pauseMuteButtonPressed);
		AddEventTriggerListener(pauseReplayButtonTrigger,EventTriggerType.PointerClick, losereplayButtonPressed);
		AddEventTriggerListener(pauseMenuButtonTrigger,EventTriggerType.PointerClick, menuButtonPressed);
		AddEventTriggerListener(pausePlayButtonTrigger,EventTriggerType.PointerClick, pausePlayButtonPressed);

		//Win
		AddEventTriggerListener(pausePlayButtonTrigger,EventTriggerType.PointerClick, pausePlayButtonPressed);
		AddEventTriggerListener(pausePlayButtonTrigger,EventTriggerType.PointerClick, pausePlayButtonPressed);

		// Chains the win sequence: the frame finishes scaling first, then each of the three
		// diamond tweens reports its own end.
		winUITweenScale.AddOnFinished(new EventDelegate(levelManager.startAnimateFragments));
		star1TweenScale.AddOnFinished(new EventDelegate(levelManager.changeFragmentPicture));
		star2TweenScale.AddOnFinished(new EventDelegate(levelManager.changeFragmentPicture));
		star3TweenScale.AddOnFinished(new EventDelegate(levelManager.changeFragmentPicture));

		// Win and lose replay use separate level manager methods, while every menu button shares
		// one handler.
		AddEventTriggerListener(winReplayButtonTrigger, EventTriggerType.PointerClick, winreplayButtonPressed);
		AddEventTriggerListener(winMenuButtonTrigger, EventTriggerType.PointerClick, menuButtonPressed);
		AddEventTriggerListener(winNextButtonTrigger, EventTriggerType.PointerClick, winNextButtonPressed);

		//Lose
		AddEventTriggerListener(loseReplayButtonTrigger, EventTriggerType.PointerClick, losereplayButtonPressed);
		AddEventTriggerListener(loseMenuButtonTrigger, EventTriggerType.PointerClick, menuButtonPressed);

		//Error
		AddEventTriggerListener(continueYesButtonTrigger, EventTriggerType.PointerClick, continueYesPressed);
		AddEventTriggerListener(continueNoButtonTrigger, EventTriggerType.PointerClick, continueNoPressed);
		AddEventTriggerListener(errorOkayButtonTrigger, EventTriggerType.PointerClick, errorOKPressed);

		//Ads
		AddEventTriggerListener(watchAdsButtonTrigger, EventTriggerType.PointerClick, watchAdsPressed);
		AddEventTriggerListener(removeAdsButtonTrigger, EventTriggerType.PointerClick, removeAdsPressed);
		AddEventTriggerListener(adsErrorOKButtonTrigger, EventTriggerType.PointerClick, adsErrorOKPressed);
	}

	/// <summary>
	/// Each handler ignores the event data and forwards the click to one level manager method with
	/// no arguments.
	/// </summary>
	void watchAdsPressed(BaseEventData eventData) {
		levelManager.watchAds();
	}
	void removeAdsPressed(BaseEventData eventData) {
		levelManager.removeAds();
	}
	void adsErrorOKPressed(BaseEventData eventData) {
		levelManager.closeAdsError();
	}


	void continueYesPressed(BaseEventData eventData) {
		levelManager.continueYes();
	}
	void continueNoPressed(BaseEventData eventData) {
		levelManager.continueNo();
	}
	void errorOKPressed(BaseEventData eventData) {
		levelManager.errorOK();
	}

	/// <summary>
	/// Sound toggling is reachable only from the pause menu's mute button.
	/// </summary>
	void pauseMuteButtonPressed(BaseEventData eventData) {
		levelManager.toggleSound();
	}

	void pausePlayButtonPressed(BaseEventData eventData) {
		levelManager.unPauseGame();
	}

	/// <summary>
	/// Shared by the pause, win and lose menu buttons.
	/// </summary>
	void menuButtonPressed(BaseEventData eventData) {
		levelManager.backToMainMenu();
	}
	void winreplayButtonPressed(BaseEventData eventData) {
		levelManager.winReloadButtonPressed();
	}
	void losereplayButtonPressed(BaseEventData eventData) {
		levelManager.loseReloadButtonPressed();
	}
	void winNextButtonPressed(BaseEventData eventData) {
		levelManager.winNextButtonPressed();
	}

	/// <summary>
	/// Wires player input. Movement and jump use trigger entries, and element buttons use onClick,
	/// so these inputs reach the player controller rather than the level manager.
	/// </summary>
	void playerButtonsEventHandler() {
		// Pressing left or right starts movement on PointerDown, and releasing either button calls
		// the same stop method on PointerUp.
		AddEventTriggerListener(leftButtonTrigger , EventTriggerType.PointerDown, leftButtonPressed);
		AddEventTriggerListener(leftButtonTrigger , EventTriggerType.PointerUp, directionButtonReleased);
		AddEventTriggerListener(rightButtonTrigger ,EventTriggerType.PointerDown, rightButtonPressed);
		AddEventTriggerListener(rightButtonTrigger ,EventTriggerType.PointerUp, directionButtonReleased);
		// Jump fires only on PointerDown and has no release entry.
		AddEventTriggerListener(jumpButtonTrigger ,EventTriggerType.PointerDown, jumpButtonPressed);

		// Each element button is optional, so a level can offer any subset of the four modes. A
		// missing one leaves its field null and adds no listener.
		if(GameObject.Find("Button_FireMode") != null){
			fireElementButton = GameObject.Find("Button_FireMode").GetComponent<Button>();
			fireElementButton.onClick.AddListener(playerController.fireElementButtonPressed);
		}
		if(GameObject.Find("Button_WaterMode") != null){
			waterElementButton = GameObject.Find("Button_WaterMode").GetComponent<Button>();
			waterElementButton.onClick.AddListener(playerController.waterElementButtonPressed);
		}
		if(GameObject.Find("Button_WindMode") != null){
			windElementButton = GameObject.Find("Button_WindMode").GetComponent<Button>();
			windElementButton.onClick.AddListener(playerController.windElementButtonPressed);
		}
		if(GameObject.Find("Button_EarthMode") != null){
			earthElementButton = GameObject.Find("Button_EarthMode").GetComponent<Button>();
			earthElementButton.onClick.AddListener(playerController.earthElementButtonPressed);
		}

	}

	/// <summary>
	/// These wrappers adapt the player controller's parameterless methods to the BaseEventData
	/// signature that trigger entries need.
	/// </summary>
	void leftButtonPressed(BaseEventData eventData) {
		playerController.leftButtonPressed();
	}

	void rightButtonPressed(BaseEventData eventData) {
		playerController.rightButtonPressed();
	}

	void directionButtonReleased(BaseEventData eventData) {
		playerController.directionButtonsReleased();
	}

	void jumpButtonPressed(BaseEventData eventData) {
		playerController.jumpButtonPressed();
	}

	/// <summary>
	/// Builds a new trigger entry for one event type and appends it to the trigger's list.
	/// </summary>
	public static void AddEventTriggerListener(EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData> callback)
	{
		// A fresh TriggerEvent is created because the entry needs its own callback event before a
		// listener can be added.
		var entry = new EventTrigger.Entry { eventID = eventType };
		entry.callback = new EventTrigger.TriggerEvent();
		// Wraps the Action in a UnityAction, the delegate type the trigger event accepts.
		entry.callback.AddListener(new UnityEngine.Events.UnityAction<BaseEventData>(callback));
		// Entries are appended, never merged, so each call adds its own entry, and every entry
		// matching an event runs, once for each time it was added.
		trigger.triggers.Add(entry);
	}
}
