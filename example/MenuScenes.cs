using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Builders of the scenes before the levels: only the objects their scripts look up by name or are
/// wired to, with the inspector values the scenes give them. Scripts sit on "ScriptContainer".
/// Popups are inactive and their tweens disabled until the scripts play them; the faders are
/// enabled, so each scene fades in on entry and the scripts play them back to leave.
/// </summary>
public static class MenuScenes
{
	public static void BuildSplash()
	{
		Common.EnsurePersistentObjects();
		GameObject canvas = new GameObject("Canvas");
		Script_Splash splash = new GameObject("ScriptContainer").AddComponent<Script_Splash>();
		splash.talraraStarzLogo = addLogo(canvas, "TalraraStarzLogo", false);
		splash.gamesLogo = addLogo(canvas, "GamesLogo", false);
		splash.mscLogo = addLogo(canvas, "MSCLogo", false);
		splash.fundedText = addLogo(canvas, "FundedText", true);
	}

	public static void BuildIntroVideo()
	{
		Common.EnsurePersistentObjects();
		new GameObject("ScriptContainer").AddComponent<Script_IntroVideo>();
	}

	public static void BuildStart()
	{
		Common.EnsurePersistentObjects();
		GameObject canvas = new GameObject("Canvas");
		Script_Start start = new GameObject("ScriptContainer").AddComponent<Script_Start>();
		// The title is tapped anywhere: one screen-wide button
		addButton(canvas, "Button_Start", start.goToMainMenu);
		Common.SetField(start, "faderAlpha", addFader(canvas));
	}

	public static void BuildMainMenu()
	{
		Common.EnsurePersistentObjects();
		GameObject canvas = new GameObject("Canvas");
		Script_MainMenu menu = new GameObject("ScriptContainer").AddComponent<Script_MainMenu>();

		menu.lockedButtonSprite = new Sprite("LevelLocked");
		menu.unlockedButtonSprite = new Sprite("LevelUnlocked");
		menu.star1Glow = new Sprite("Star1Glow");
		menu.star2Glow = new Sprite("Star2Glow");
		menu.star3Glow = new Sprite("Star3Glow");
		menu.mute = new Sprite("Mute");
		menu.unMute = new Sprite("UnMute");

		// Coin label
		GameObject coin = Common.Child(canvas, "Coin");
		coin.AddComponent<Text>();
		coin.AddComponent<Script_MainMenuCoin>();

		// Menu buttons
		addButton(canvas, "Button_Collections", menu.onCollectionsButtonPressed);
		addButton(canvas, "Button_Credits", menu.openCredits);
		addButton(canvas, "Button_Shop", menu.openShop);
		addButton(canvas, "Button_Settings", menu.onSettingButtonPressed);
		menu.buttonMute = addButton(canvas, "Button_Mute", menu.toggleSound).GetComponent<Image>();

		// Stage selection: the books scroll in its content; hiding scales it down to nothing
		GameObject stageSelection = Common.Child(canvas, "StageSelection");
		menu.stageSelectionPanelTweenScale = addTweenScale(stageSelection, Vector3.one, Vector3.zero);
		GameObject content = Common.Child(stageSelection, "Content");
		menu.stageSelectionPanelContentRectTransform = content.AddComponent<RectTransform>();
		for (int a = 1; a < 7; a++)
		{
			GameObject book = addButton(content, "Book" + a, menu.onBookClicked);
			// Stage 1 is open from the first launch on, so its book shows no lock
			addImage(book, "Lock", a != 1);
		}

		// Level selection of the open stage: a level button per level, named by its id, each with its stars
		GameObject levelSelection = Common.Child(canvas, "LevelSelection");
		levelSelection.AddComponent<Script_LevelsInfo>();
		menu.levelSelectionPanel = levelSelection;
		addTweenScale(Common.Child(levelSelection, "BG"), Vector3.zero, Vector3.one);
		GameObject levels = Common.Child(levelSelection, "Levels");
		TweenPosition levelsSlide = levels.AddComponent<TweenPosition>();
		levelsSlide.from = new Vector3(0, -720, 0);
		levelsSlide.to = Vector3.zero;
		levelsSlide.duration = 0.5f;
		levelsSlide.enabled = false;
		string[] levelNames = { "1", "2", "3", "4", "5", "Boss" };
		menu.levelsPlayButton = new Image[levelNames.Length];
		menu.levelStars = new GameObject[levelNames.Length];
		for (int i = 0; i < levelNames.Length; i++)
		{
			GameObject level = addButton(levels, levelNames[i], menu.onLevelsClicked);
			menu.levelsPlayButton[i] = level.GetComponent<Image>();
			menu.levelStars[i] = Common.Child(level, "Stars");
			menu.levelStars[i].AddComponent<Image>();
			menu.levelStars[i].SetActive(false);
		}
		addButton(levelSelection, "Button_CloseLevelSelection", menu.onLevelSelectionPanelCloseButtonPressed);
		levelSelection.SetActive(false);

		// Message box of a book that is not open: "LOCKED", or "UNLOCK LEVEL" with the stars
		GameObject messageBox = Common.Child(canvas, "LevelMessageBox");
		menu.levelMessageBoxPanel = messageBox;
		GameObject messageBG = addPopupBG(messageBox);
		addButton(messageBG, "Button_CloseMessageBox", menu.closeMessageBox);
		menu.locked = Common.Child(messageBG, "Locked");
		menu.locked.SetActive(false);
		menu.unlock = Common.Child(messageBG, "Unlock");
		menu.starText = addText(menu.unlock, "Text_Stars", "");
		addButton(menu.unlock, "Button_UnlockWithGold", menu.unlockStageWithGold);
		menu.unlock.SetActive(false);
		messageBox.SetActive(false);

		// Unlocking a stage with gold: "CONFIRM" or "OOPS!"
		GameObject unlockWithGold = Common.Child(canvas, "UnlockStageWithGold");
		menu.unlockStageWithGoldPanel = unlockWithGold;
		GameObject unlockBG = addPopupBG(unlockWithGold);
		menu.confirm = Common.Child(unlockBG, "Confirm");
		addButton(menu.confirm, "Button_ConfirmUnlock", menu.unlockStageHandler);
		addButton(menu.confirm, "Button_CancelUnlock", menu.closeUnlockBox);
		menu.confirm.SetActive(false);
		menu.notEnough = Common.Child(unlockBG, "NotEnough");
		addButton(menu.notEnough, "Button_NotEnoughOK", menu.closeUnlockBox);
		menu.notEnough.SetActive(false);
		unlockWithGold.SetActive(false);

		// Credits
		menu.creditsPanel = Common.Child(canvas, "Credits");
		GameObject creditsBG = Common.Child(menu.creditsPanel, "BG");
		menu.creditsBGTweenScale = addTweenScale(creditsBG, Vector3.zero, Vector3.one);
		addButton(creditsBG, "Button_CloseCredits", menu.closeCredits);
		menu.creditsPanel.SetActive(false);

		// Shop: the buttons' names are the purchases
		menu.shopPanel = Common.Child(canvas, "Shop");
		GameObject shopBG = Common.Child(menu.shopPanel, "BG");
		menu.shopBGTweenScale = addTweenScale(shopBG, Vector3.zero, Vector3.one);
		addButton(shopBG, "10Golds", menu.openConfirmPurchase);
		addButton(shopBG, "25Golds", menu.openConfirmPurchase);
		addButton(shopBG, "40Golds", menu.openConfirmPurchase);
		addButton(shopBG, "Button_Restore", menu.restoreTransactionHandler);
		addButton(shopBG, "Button_CloseShop", menu.closeShop);
		menu.shopPanel.SetActive(false);

		// Confirm purchase, with the image of each purchase
		menu.confirmPurchasePanel = Common.Child(canvas, "ConfirmPurchase");
		GameObject confirmBG = Common.Child(menu.confirmPurchasePanel, "BG");
		menu.confirmPurchaseBGTweenScale = addTweenScale(confirmBG, Vector3.zero, Vector3.one);
		menu.confirmImage10 = addImage(confirmBG, "ConfirmImage10", false);
		menu.confirmImage25 = addImage(confirmBG, "ConfirmImage25", false);
		menu.confirmImage40 = addImage(confirmBG, "ConfirmImage40", false);
		addButton(confirmBG, "Button_Buy", menu.buyGolds);
		addButton(confirmBG, "Button_CancelPurchase", menu.closeConfirmPurchase);
		menu.confirmPurchasePanel.SetActive(false);

		// Loading: the text while the store works, then its result and the button that closes it
		menu.loadingPanel = Common.Child(canvas, "Loading");
		GameObject loadingBG = Common.Child(menu.loadingPanel, "BG");
		menu.loadingPanelBGTweenScale = addTweenScale(loadingBG, Vector3.zero, Vector3.one);
		menu.loadingText = addText(loadingBG, "Text_Loading", "LOADING...").gameObject;
		menu.loadingResult = addText(loadingBG, "Text_Result", "").gameObject;
		menu.loadingResult.SetActive(false);
		menu.loadingButton = addButton(loadingBG, "Button_CloseLoading", menu.closeLoading);
		menu.loadingButton.SetActive(false);
		menu.loadingPanel.SetActive(false);

		menu.faderAlpha = addFader(canvas);
	}

	public static readonly string[] characters = { "Vanness", "Xena", "Anthony", "CikguNoodle", "Tiger", "Mickey", "Sharkhead", "Froggy", "Si Kosong", "Aditas", "Bepop" };

	public static void BuildCollections()
	{
		Common.EnsurePersistentObjects();
		GameObject canvas = new GameObject("Canvas");
		Script_Collections collections = new GameObject("ScriptContainer").AddComponent<Script_Collections>();

		// A button per character, named as the character, with its picture
		GameObject characterButtons = Common.Child(canvas, "Characters");
		foreach (string character in characters)
		{
			GameObject button = addButton(characterButtons, character, collections.openProfile);
			addImage(button, "Image", true);
			button.AddComponent<Script_CollectionsCharacter>();
		}
		addButton(canvas, "Button_Back", collections.goToMainMenu);

		// Profile: its frame scales in and back out
		collections.profile = Common.Child(canvas, "Profile");
		GameObject frame = Common.Child(collections.profile, "Frame");
		collections.profileFrameTweenScale = addTweenScale(frame, Vector3.zero, Vector3.one);
		collections.characterName = addText(frame, "Text_Name", "");
		collections.descriptionText = addText(frame, "Text_Description", "");
		collections.profileImage = addImage(frame, "Image_Character", true).GetComponent<Image>();
		addButton(frame, "Button_CloseProfile", collections.closeProfile);
		collections.profile.SetActive(false);

		Common.SetField(collections, "faderAlpha", addFader(canvas));
	}

	// A logo that the splash fades in and out: invisible until its tween plays
	static TweenAlpha addLogo(GameObject canvas, string name, bool text)
	{
		GameObject logo = Common.Child(canvas, name);
		Graphic graphic = text ? (Graphic)logo.AddComponent<Text>() : logo.AddComponent<Image>();
		graphic.color = new Color(1, 1, 1, 0);
		TweenAlpha alpha = logo.AddComponent<TweenAlpha>();
		alpha.from = 0f;
		alpha.to = 1f;
		alpha.duration = 1f;
		alpha.enabled = false;
		return alpha;
	}

	// A black screen that fades out when the scene starts; played back, it fades the scene out
	static TweenAlpha addFader(GameObject canvas)
	{
		GameObject fader = Common.Child(canvas, "Fader");
		fader.AddComponent<Image>().color = Color.black;
		TweenAlpha alpha = fader.AddComponent<TweenAlpha>();
		alpha.from = 1f;
		alpha.to = 0f;
		alpha.duration = 1f;
		return alpha;
	}

	// A scale tween that waits for the script to play it
	static TweenScale addTweenScale(GameObject go, Vector3 from, Vector3 to)
	{
		TweenScale scale = go.AddComponent<TweenScale>();
		scale.from = from;
		scale.to = to;
		scale.duration = 0.3f;
		scale.enabled = false;
		return scale;
	}

	// A message box's "BG" that scales in, with its "Title" and the title's "Text"
	static GameObject addPopupBG(GameObject panel)
	{
		GameObject bg = Common.Child(panel, "BG");
		addTweenScale(bg, Vector3.zero, Vector3.one);
		addText(Common.Child(bg, "Title"), "Text", "");
		return bg;
	}

	static GameObject addButton(GameObject parent, string name, UnityAction onClick)
	{
		GameObject button = addImage(parent, name, true);
		button.AddComponent<Button>().onClick.AddListener(onClick);
		return button;
	}

	static GameObject addImage(GameObject parent, string name, bool active)
	{
		GameObject image = Common.Child(parent, name);
		image.AddComponent<Image>();
		image.SetActive(active);
		return image;
	}

	static Text addText(GameObject parent, string name, string text)
	{
		Text label = Common.Child(parent, name).AddComponent<Text>();
		label.text = text;
		return label;
	}
}
