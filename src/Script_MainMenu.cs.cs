/*
 * Runs the main menu. On Start it finds the persistent BGM and SFX objects by name, makes sure the
 * "Intro" track is playing, promotes stage unlock states in PlayerPrefs and syncs the mute icon.
 * Each stage keeps an int state where 0 shows a locked box, 1 an unlock box with a star count and
 * a coin option, and 2 opens its level list. The shop sends purchases and restores to
 * Script_IAPManager.Instance and shows results on one shared loading panel that closeLoading
 * resets. Scene changes fade out through faderAlpha before loading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class Script_MainMenu : MonoBehaviour
{
	/// <summary>
	/// Public, but Start overwrites both references by looking them up by name, so inspector values
	/// are replaced.
	/// </summary>
	public Script_BGM bgmObject;
	public Script_SFX sfxObject;

	public TweenAlpha faderAlpha;

	//Stage Selection Panel UI Object
	public TweenScale stageSelectionPanelTweenScale;
	public RectTransform stageSelectionPanelContentRectTransform;

	//Credits Panel UI Object
	public TweenScale creditsBGTweenScale;
	public GameObject creditsPanel;

	//LevelSelection Panel UI Object
	public GameObject levelSelectionPanel;

	public GameObject levelMessageBoxPanel;
	
	public GameObject locked;
	public GameObject unlock;
	public GameObject unlockStageWithGoldPanel;
	public GameObject confirm;
	public GameObject notEnough;

	public Text starText;

	/// <summary>
	/// selectedStage changes only when an open stage's level list is shown, while
	/// selectedStageNumber changes on every book click; onLevelsClicked builds scene names from the
	/// first and unlockStageHandler writes keys from the second.
	/// </summary>
	public string selectedStage;
	public string selectedStageNumber;

	public Image[] levelsPlayButton;

	public Sprite lockedButtonSprite;
	public Sprite unlockedButtonSprite;

	public Sprite star1Glow;
	public Sprite star2Glow;
	public Sprite star3Glow;

	//Setting Panel UI Object
	public Image buttonMute;

	public Sprite mute;
	public Sprite unMute;

	public GameObject[] levelStars;

	//AudioSource for Sound
	AudioSource menuAudio;

	//Audio Clip (Book Open & Close)
	AudioClip openBookClip;
	AudioClip closeBookClip;

	//Shop Panel UI Object
	public GameObject shopPanel;
	public TweenScale shopBGTweenScale;

	/// <summary>
	/// Name of the shop button that was clicked, kept from openConfirmPurchase until buyGolds.
	/// </summary>
	private string chosenPurchase;

	//Confirm Purchase Panel UI Object
	public GameObject confirmPurchasePanel;
	public TweenScale confirmPurchaseBGTweenScale;
	public GameObject confirmImage10;
	public GameObject confirmImage25;
	public GameObject confirmImage40;

	//Loding Panel UI Object
	public GameObject loadingPanel;
	public TweenScale loadingPanelBGTweenScale;
	public GameObject loadingText;
	public GameObject loadingResult;
	public GameObject loadingButton;

	void Start()
	{
		//Initialize the object of Script_BGM and SFX used in Game Scene
		bgmObject = GameObject.Find("BGMObject").GetComponent<Script_BGM>();
		sfxObject = GameObject.Find("SFXObject").GetComponent<Script_SFX>();

		//Play BGM when User is at the Main Menu Scene
		if (GameObject.Find("BGMObject").GetComponent<AudioSource>().clip.name != "Intro")
		{
			bgmObject.startMusic("Intro");
		}

		sfxObject.playSceneEnterSound();

		//Handle what happens if the player has completed the tutorial or if the player has obtained all the stars from the tutorial
		unlockStage();

		muteButtonHandler();
	}

	/// <summary>
	/// Only the first matching branch of the chain runs, so at most one stage is promoted per call;
	/// stages 2 to 6 need 10, 25, 40, 65 and 80 stars. For example, with stage 1 completed and 12
	/// stars, stage 2 becomes 2 and its level 1 opens; with 8 stars it becomes 1 and its book shows
	/// the unlock box. Once a stage reaches 2 its branch is skipped and the check moves on to the
	/// next stage.
	/// </summary>
	void unlockStage()
	{
		if (PlayerPrefs.GetInt("Scene_Stage1Completed", 0) == 1 && PlayerPrefs.GetInt("Scene_Stage2Unlocked",0) != 2)
		{
			if(PlayerPrefs.GetInt("AccumulatedStars", 0) >= 10)
			{
				PlayerPrefs.SetInt("Scene_Stage2Unlocked", 2);
				PlayerPrefs.SetInt("Scene_Stage2_Level1Unlocked", 1);
			}
			else
			{
				PlayerPrefs.SetInt("Scene_Stage2Unlocked", 1);
			}
		}
		else if (PlayerPrefs.GetInt("Scene_Stage2Completed", 0) == 1 && PlayerPrefs.GetInt("Scene_Stage3Unlocked", 0) != 2)
		{
			if(PlayerPrefs.GetInt("AccumulatedStars", 0) >= 25)
			{
				PlayerPrefs.SetInt("Scene_Stage3Unlocked", 2);
				PlayerPrefs.SetInt("Scene_Stage3_Level1Unlocked", 1);
			}
			else
			{
				PlayerPrefs.SetInt("Scene_Stage3Unlocked", 1);
			}
		}
		else if (PlayerPrefs.GetInt("Scene_Stage3Completed", 0) == 1 && PlayerPrefs.GetInt("Scene_Stage4Unlocked", 0) != 2)
		{
			if(PlayerPrefs.GetInt("AccumulatedStars", 0) >= 40)
			{
				PlayerPrefs.SetInt("Scene_Stage4Unlocked", 2);
				PlayerPrefs.SetInt("Scene_Stage4_Level1Unlocked", 1);
			}
			else
			{
				PlayerPrefs.SetInt("Scene_Stage4Unlocked", 1);
			}
		}
		else if (PlayerPrefs.GetInt("Scene_Stage4Completed", 0) == 1 && PlayerPrefs.GetInt("Scene_Stage5Unlocked", 0) != 2)
		{
			if(PlayerPrefs.GetInt("AccumulatedStars", 0) >= 65)
			{
				PlayerPrefs.SetInt("Scene_Stage5Unlocked", 2);
				PlayerPrefs.SetInt("Scene_Stage5_Level1Unlocked", 1);
			}
			else
			{
				PlayerPrefs.SetInt("Scene_Stage5Unlocked", 1);
			}
		}
		else if (PlayerPrefs.GetInt("Scene_Stage5Completed", 0) == 1 && PlayerPrefs.GetInt("Scene_Stage6Unlocked", 0) != 2)
		{
			if(PlayerPrefs.GetInt("AccumulatedStars", 0) >= 80)
			{
				PlayerPrefs.SetInt("Scene_Stage6Unlocked", 2);
				PlayerPrefs.SetInt("Scene_Stage6_Level1Unlocked", 1);
			}
			else
			{
				PlayerPrefs.SetInt("Scene_Stage6Unlocked", 1);
			}
		}

		stageHandler();
	}

	//Mute/Unmute BGM Handler
	public void muteButtonHandler()
	{
		if (bgmObject.gameObject.GetComponent<AudioSource>().volume == 0)
		{
			buttonMute.sprite = mute;
		}
		else
		{
			buttonMute.sprite = unMute;
		}
	}

	public void onLevelSelectionPanelCloseButtonPressed()
	{
		hideLevelSelection();
	}

	private void stageHandler()
	{
		// Stages 2 to 6 are checked; stage 1 keeps no lock icon, and a "Book" object must exist by
		// name for each open stage.
		for (int a = 2; a < 7; a++)
		{
			if (PlayerPrefs.GetInt("Scene_Stage" + a + "Unlocked") == 2)
			{
				GameObject.Find("Book" + a).transform.Find("Lock").gameObject.SetActive(false);
			}
		}
	}

	public void onBookClicked()
	{
		selectedStageNumber = "0";
		int starsNeeded = 0;
		// The stage is the first of the digits 1 to 6 found in the clicked object's name, checked
		// in that order. starsNeeded is only used for the star text. If no digit matches, stage
		// "0" reads as 0 and shows the locked box.
		if (EventSystem.current.currentSelectedGameObject.name.Contains("1"))
		{
			selectedStageNumber = "1";
			starsNeeded = 0;
		}
		else if (EventSystem.current.currentSelectedGameObject.name.Contains("2"))
		{
			selectedStageNumber = "2";
			starsNeeded = 10;
		}
		else if (EventSystem.current.currentSelectedGameObject.name.Contains("3"))
		{
			selectedStageNumber = "3";
			starsNeeded = 25;
		}
		else if (EventSystem.current.currentSelectedGameObject.name.Contains("4"))
		{
			selectedStageNumber = "4";
			starsNeeded = 40;
		}
		else if (EventSystem.current.currentSelectedGameObject.name.Contains("5"))
		{
			selectedStageNumber = "5";
			starsNeeded = 65;
		}
		else if (EventSystem.current.currentSelectedGameObject.name.Contains("6"))
		{
			selectedStageNumber = "6";
			starsNeeded = 80;
		}
		// Values other than 0, 1 and 2 open nothing.
		if (checkStageLockedStatus(selectedStageNumber) == 0)
		{
			//play open message box sound
			sfxObject.playOpenMessageBoxSound();

			//start selection
			levelMessageBoxPanel.SetActive(true);

			GameObject messageBox = levelMessageBoxPanel.transform.Find("BG").gameObject;
			// Resetting before playing makes the box pop in from its start scale on every click,
			// not only the first.
			messageBox.GetComponent<TweenScale>().ResetToBeginning();
			messageBox.GetComponent<TweenScale>().PlayForward();

			messageBox.transform.Find("Title").GetComponentInChildren<Text>().text = "LOCKED";
			locked.gameObject.SetActive(true);
		}
		else if (checkStageLockedStatus(selectedStageNumber) == 1)
		{
			//play open message box sound
			sfxObject.playOpenMessageBoxSound();

			//start selection
			levelMessageBoxPanel.SetActive(true);

			GameObject messageBox = levelMessageBoxPanel.transform.Find("BG").gameObject;
			messageBox.GetComponent<TweenScale>().ResetToBeginning();
			messageBox.GetComponent<TweenScale>().PlayForward();

			messageBox.transform.Find("Title").GetComponentInChildren<Text>().text = "UNLOCK LEVEL";
			// For example, 8 stars toward stage 2 reads "8/10".
			starText.text = PlayerPrefs.GetInt("AccumulatedStars", 0) + "/" + starsNeeded;
			unlock.gameObject.SetActive(true);

		}
		else if (checkStageLockedStatus(selectedStageNumber) == 2)
		{
			selectedStage = selectedStageNumber;

			//play open book sound
			sfxObject.playOpenBookSound();

			hideStageSelection();

			showLevelSelection();
		}
	}

	/// <summary>
	/// Returns 0, the locked state, for a stage whose key was never written.
	/// </summary>
	private int checkStageLockedStatus(string stageNumber)
	{
		return (PlayerPrefs.GetInt("Scene_Stage" + stageNumber + "Unlocked", 0));
	}

	public void onCollectionsButtonPressed()
	{
		//play button sound
		sfxObject.playButtonSound();

		StartCoroutine(sceneChange("Scene_Collections"));
	}

	//Scene Change when any scene change event triggered
	IEnumerator sceneChange(string SceneName)
	{
		faderAlpha.PlayReverse();
		// The scene loads only after the fade-out tween has had its full duration.
		yield return new WaitForSeconds(faderAlpha.duration);
		SceneManager.LoadScene(SceneName);
	}

	private void showStageSelection()
	{
		// Only x is reset, so the stage scroll list returns to its first entry when shown again.
		stageSelectionPanelContentRectTransform.localPosition = new Vector3(0, stageSelectionPanelContentRectTransform.localPosition.y, stageSelectionPanelContentRectTransform.localPosition.z);
		// The stage panel is shown by reversing its scale tween and hidden by playing it forward.
		stageSelectionPanelTweenScale.PlayReverse();
	}

	private void hideStageSelection()
	{
		stageSelectionPanelTweenScale.PlayForward();
	}

	private void showLevelSelection()
	{
		//Enable the Level Selection Panel
		levelSelectionPanel.SetActive(true);

		//Increase the scale of the level selections from the center of the screen to its normal size with the help of the TweenScale class
		TweenScale[] tweenScaleChildren = levelSelectionPanel.GetComponentsInChildren<TweenScale>();

		foreach(TweenScale tweenScaleObject in tweenScaleChildren)
		{
			tweenScaleObject.ResetToBeginning ();
			tweenScaleObject.PlayForward ();
		}

		//Slide the level panels into the screen
		TweenPosition[] tweenPositionChildren = levelSelectionPanel.GetComponentsInChildren<TweenPosition>();
		
		foreach(TweenPosition tweenPositionObject in tweenPositionChildren)
		{
			tweenPositionObject.ResetToBeginning ();
			tweenPositionObject.PlayForward ();
		}

		//Initialize the levels of the selected stage
		Script_LevelsInfo[] levelsInfo = GameObject.Find("LevelSelection").GetComponentsInChildren<Script_LevelsInfo>();
		
		foreach(Script_LevelsInfo script in levelsInfo)
		{
			script.initializeLevels();
		}
	}

	public void onLevelsClicked()
	{
		// The clicked button's name is the level number; for stage 2 and button "3" the key is
		// "Scene_Stage2_Level3Unlocked", which must be 1 before "Scene_Stage2_Level3" is loaded.
		if(PlayerPrefs.GetInt("Scene_Stage" + selectedStage + "_Level" + EventSystem.current.currentSelectedGameObject.name + "Unlocked", 0) == 1)
		{
			//play select level sound
			sfxObject.playSelectLevelSound();

			//Stop background music because it is no longer needed when user is in the level
			bgmObject.stopMusic();

			StartCoroutine(sceneChange("Scene_Stage" + selectedStage + "_Level" + EventSystem.current.currentSelectedGameObject.name));
		}
	}

	private void hideLevelSelection()
	{
		//play close book sound
		sfxObject.playCloseBookSound();

		//Disable the Level Selection Panel
		levelSelectionPanel.SetActive(false);

		showStageSelection();
	}

	public void closeMessageBox()
	{
		// Only the first active child is hidden in each call, before the whole panel is closed.
		if(unlock.activeSelf)
		{
			unlock.SetActive(false);
		}
		else if(locked.activeSelf)
		{
			locked.SetActive(false);
		}
		sfxObject.playCloseBookSound();
		levelMessageBoxPanel.SetActive(false);
	}

	public void closeUnlockBox()
	{
		if(confirm.activeSelf)
		{
			confirm.SetActive(false);
		}
		else if(notEnough.activeSelf)
		{
			notEnough.SetActive(false);
		}
		sfxObject.playCloseBookSound();
		unlockStageWithGoldPanel.SetActive(false);
	}

	//Open Credits Panel
	public void openCredits()
	{
		//play open book sound
		sfxObject.playOpenBookSound();
		creditsPanel.SetActive(true);
		creditsBGTweenScale.PlayForward();
	}

	//Close Credits Panel
	public void closeCredits()
	{
		//play close book sound
		sfxObject.playCloseBookSound();
		creditsPanel.SetActive(false);
	}

	//Setting Button Handler
	public void onSettingButtonPressed()
	{
		//play button sound
		sfxObject.playButtonSound();
	}

	//Mute Button Handler
	public void toggleSound()
	{
		// A volume of zero is treated as muted; unmuting always sets 0.4, not the volume used
		// before.
		if (bgmObject.gameObject.GetComponent<AudioSource>().volume != 0)
		{
			bgmObject.gameObject.GetComponent<AudioSource>().volume = 0f;
			buttonMute.sprite = mute;

			PlayerPrefs.SetString("Mute", "True");
		}
		else
		{
			bgmObject.gameObject.GetComponent<AudioSource>().volume = 0.4f;
			buttonMute.sprite = unMute;

			PlayerPrefs.SetString("Mute", "False");
		}
	}

	public void unlockStageWithGold()
	{
		sfxObject.playButtonSound();

		unlockStageWithGoldPanel.SetActive(true);

		GameObject messageBox = unlockStageWithGoldPanel.transform.Find("BG").gameObject;
		// 40 coins is the price that unlockStageHandler later deducts.
		if(PlayerPrefs.GetInt("coinAmount",0) >= 40)
		{
			messageBox.transform.Find("Title").GetComponentInChildren<Text>().text = "CONFIRM";
			messageBox.transform.Find("Confirm").gameObject.SetActive(true);
		}
		else
		{
			messageBox.transform.Find("Title").GetComponentInChildren<Text>().text = "OOPS!";
			messageBox.transform.Find("NotEnough").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The balance is not checked again here; the price is taken as soon as the confirm path is
	/// used. The stage is set to 2 with level 1 open, then unlockStage runs so promotion and lock
	/// icons are refreshed before both boxes close.
	/// </summary>
	public void unlockStageHandler()
	{
		sfxObject.playButtonSound();

		int coinsAmount = PlayerPrefs.GetInt("coinAmount", 0);
		coinsAmount -= 40;

		PlayerPrefs.SetInt("coinAmount", coinsAmount);
		// The coin display is refreshed only after the new balance has been written.
		GameObject.Find("Coin").GetComponent<Script_MainMenuCoin>().changeText();
		PlayerPrefs.SetInt("Scene_Stage" + selectedStageNumber + "Unlocked", 2);
		PlayerPrefs.SetInt("Scene_Stage" + selectedStageNumber + "_Level1Unlocked", 1);

		unlockStage();
		closeUnlockBox();
		closeMessageBox();
	}

	public void openShop()
	{
		sfxObject.playButtonSound();
		shopPanel.SetActive(true);
		shopBGTweenScale.ResetToBeginning();
		shopBGTweenScale.PlayForward();
	}

	public void closeShop()
	{
		sfxObject.playCloseBookSound();
		shopPanel.SetActive(true);
		shopBGTweenScale.ResetToBeginning();
		shopBGTweenScale.PlayForward();
		sfxObject.playCloseBookSound();
		shopPanel.SetActive(false);
	}

	public void openConfirmPurchase()
	{
		sfxObject.playButtonSound();
		chosenPurchase = EventSystem.current.currentSelectedGameObject.name;

		// Any name other than "10Golds" or "25Golds" shows the 40 image, but buyGolds only buys on
		// an exact "40Golds".
		if(chosenPurchase == "10Golds")
		{
			confirmImage10.SetActive(true);
			confirmImage25.SetActive(false);
			confirmImage40.SetActive(false);
		}
		else if(chosenPurchase == "25Golds")
		{
			confirmImage10.SetActive(false);
			confirmImage25.SetActive(true);
			confirmImage40.SetActive(false);
		}
		else
		{
			confirmImage10.SetActive(false);
			confirmImage25.SetActive(false);
			confirmImage40.SetActive(true);
		}

		confirmPurchasePanel.SetActive(true);
		GameObject tweenObj = confirmPurchasePanel.transform.Find("BG").gameObject;
		tweenObj.GetComponent<TweenScale>().ResetToBeginning ();
		tweenObj.GetComponent<TweenScale>().PlayForward ();
	}

	public void closeConfirmPurchase()
	{
		sfxObject.playCloseBookSound();
		confirmPurchasePanel.SetActive(false);
	}

	public void buyGolds()
	{
		loadingPanel.SetActive(true);
		loadingPanelBGTweenScale.ResetToBeginning();
		loadingPanelBGTweenScale.PlayForward();

		// This clears a result left by an earlier attempt; loadingText is shown again only by
		// closeLoading.
		if(loadingResult.activeSelf)
		{
			loadingResult.SetActive(false);
			loadingButton.SetActive(false);
		}

		if(chosenPurchase == "10Golds")
		{
			Script_IAPManager.Instance.Buy10Golds();
		}
		else if(chosenPurchase == "25Golds")
		{
			Script_IAPManager.Instance.Buy25Golds();
		}
		else if(chosenPurchase == "40Golds")
		{
			Script_IAPManager.Instance.Buy40Golds();
		}
	}

	public void restoreTransactionHandler()
	{
		loadingPanel.SetActive(true);
		loadingPanelBGTweenScale.ResetToBeginning();
		loadingPanelBGTweenScale.PlayForward();

		if(loadingResult.activeSelf)
		{
			loadingResult.SetActive(false);
			loadingButton.SetActive(false);
		}

		// With AdvertisementAllowed at 1, success is shown at once and RestorePurchases is not
		// called.
		if(PlayerPrefs.GetInt("AdvertisementAllowed", 0) == 1)
		{
			restorationComplete();
		}
		else
		{
			Script_IAPManager.Instance.RestorePurchases();
		}
	}

	/// <summary>
	/// Each result method hides the loading text and shows a fixed message with the close button;
	/// the reason argument of the failure methods is not displayed.
	/// </summary>
	public void transactionComplete()
	{
		loadingText.SetActive(false);
		loadingResult.GetComponent<Text>().text = "TRANSACTION COMPLETE!";
		loadingResult.SetActive(true);
		loadingButton.SetActive(true);

		sfxObject.playSuccessSound();
	}

	public void transactionFailed(string reason)
	{
		loadingText.SetActive(false);
		loadingResult.GetComponent<Text>().text = "TRANSACTION FAILED! PLEASE CHECK YOUR INTERNET CONNECTION!";
		loadingResult.SetActive(true);
		loadingButton.SetActive(true);

		sfxObject.playFailSound();
	}

	public void restorationComplete()
	{
		loadingText.SetActive(false);
		loadingResult.GetComponent<Text>().text = "RESTORATION COMPLETE!";
		loadingResult.SetActive(true);
		loadingButton.SetActive(true);

		sfxObject.playSuccessSound();
	}

	public void restorationFailed(string reason)
	{
		loadingText.SetActive(false);
		loadingResult.GetComponent<Text>().text = "RESTORATION FAILED!";
		loadingResult.SetActive(true);
		loadingButton.SetActive(true);

		sfxObject.playFailSound();
	}

	/// <summary>
	/// Puts the loading panel back to its start state, with the text on and the result and button
	/// off, so the next request starts clean.
	/// </summary>
	public void closeLoading()
	{
		loadingText.SetActive(true);
		loadingResult.SetActive(false);
		loadingButton.SetActive(false);

		loadingPanel.SetActive(false);

		if(confirmPurchasePanel.activeSelf)
		{
			closeConfirmPurchase();
		}
	}
}
