/*
 * Drives the front-end scenes through a stepped engine and checks them through saved preferences,
 * scene names, panel states, sprite names and the clip names each AudioSource records. Each test
 * seeds PlayerPrefs, loads a scene with Load or Menu, clicks objects by name and advances time
 * with Engine.Run or RunUntil before asserting. A stage value of 0 reads as locked, 1 as
 * unlockable but still showing its lock, and 2 as open, which is how the stage and book tests
 * check it. The static helpers look objects up anew on each call, so they follow whichever scene
 * is loaded at the time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Harness
{
	// Loads a scene as the first one and runs its first frame (Awake, Start)
	static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Engine.Step();
	}

	static Script_MainMenu Menu()
	{
		Load("Scene_MainMenu");
		// The menu script sits on the ScriptContainer object, and the tests read its public panel,
		// text and button fields directly.
		return GameObject.Find("ScriptContainer").GetComponent<Script_MainMenu>();
	}

	/// <summary>
	/// The names of the clips the SFX source has played, in order, so Sfx[^1] is the most recent
	/// sound.
	/// </summary>
	static List<string> Sfx => GameObject.Find("SFXObject").GetComponent<AudioSource>().played;
	static AudioSource Bgm => GameObject.Find("BGMObject").GetComponent<AudioSource>();

	static void Click(string name) { Common.Click(GameObject.Find(name)); }

	static string Title(GameObject panel) => panel.transform.Find("BG/Title/Text").GetComponent<Text>().text;

	/// <summary>
	/// A book counts as locked while its Lock child is active, so an unlockable stage with value 1
	/// still reads as locked here.
	/// </summary>
	static bool BookLocked(int stage) => GameObject.Find("Book" + stage).transform.Find("Lock").gameObject.activeSelf;

	/// <summary>
	/// Fades are checked through the Graphic's alpha, where 0 is hidden and 1 is fully shown.
	/// </summary>
	static float Alpha(TweenAlpha tween) => tween.GetComponent<Graphic>().color.a;

	[Fact]
	public void SplashFadesEachLogoGroupInHoldsAndOutThenLoadsTheIntroVideo()
	{
		Load("Scene_Splash");
		Script_Splash splash = GameObject.Find("ScriptContainer").GetComponent<Script_Splash>();
		// The timeline is cumulative. At 2.4 s the first logo is fully in and the second not
		// started, at 3.5 s the first is out, at 5.9 s the second is in, and at 9.4 s it is out
		// while the last group shows.
		Engine.Run(2.4f);
		Assert.Equal(1f, Alpha(splash.talraraStarzLogo));
		Assert.Equal(0f, Alpha(splash.gamesLogo));
		Engine.Run(1.1f);
		Assert.Equal(0f, Alpha(splash.talraraStarzLogo));
		Engine.Run(2.4f);
		Assert.Equal(1f, Alpha(splash.gamesLogo));
		Engine.Run(3.5f);
		Assert.Equal(0f, Alpha(splash.gamesLogo));
		Assert.Equal(1f, Alpha(splash.mscLogo));
		Assert.Equal(1f, Alpha(splash.fundedText));
		Assert.Equal("Scene_Splash", Scene);
		// The switch must come within 3.6 s more, and the Time.time window puts it at about 10.5
		// s, roughly 1.1 s after the last group was checked.
		Assert.True(Engine.RunUntil(() => Scene != "Scene_Splash", 3.6f));
		Assert.Equal("Scene_IntroVideo", Scene);
		Assert.InRange(Time.time, 10.45f, 10.55f);
	}

	[Fact]
	public void IntroVideoPlaysTheMovieFullScreenThenLoadsTheTitle()
	{
		List<string> log = new List<string>();
		// Engine.log is pointed at the list's Add so the movie message can be checked, and Load
		// alone is expected to end in Scene_Start.
		Engine.log = log.Add;
		Load("Scene_IntroVideo");
		Assert.Contains("[movie] LK opening003.mp4 would play full screen here", log);
		Assert.Equal("Scene_Start", Scene);
	}

	[Fact]
	public void TitleOpensStage1OnceShimmersAndTapFadesToTheMainMenu()
	{
		Load("Scene_Start");
		// On first launch, stage 1 is saved as open (2) and its level 1 as unlocked (1), and only
		// the shimmer sound has played.
		Assert.Equal(2, PlayerPrefs.GetInt("Scene_Stage1Unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage1_Level1Unlocked"));
		Assert.Equal(new[] { "LogoShimmer" }, Sfx);
		Click("Button_Start");
		Assert.Equal("Button", Sfx[^1]);
		// The fade to the menu takes about a second. At 0.9 s the scene is unchanged and the Fader
		// is at least 0.85 opaque, and by 1.1 s the menu is loaded.
		Engine.Run(0.9f);
		Assert.Equal("Scene_Start", Scene);
		Assert.InRange(GameObject.Find("Fader").GetComponent<Image>().color.a, 0.85f, 1f);
		Engine.Run(0.2f);
		Assert.Equal("Scene_MainMenu", Scene);

		// A later launch leaves what the player holds
		PlayerPrefs.SetInt("Scene_Stage1_Level1Unlocked", 0);
		// The reload keeps the hand-written zero, so the first-launch values are not written a
		// second time.
		Load("Scene_Start");
		Assert.Equal(0, PlayerPrefs.GetInt("Scene_Stage1_Level1Unlocked"));
	}

	[Fact]
	public void MainMenuEntryPlaysIntroOpensTheNextStageAndShowsMute()
	{
		// Stage 1 is open and completed with exactly 10 stars, stage 2's threshold, so entering
		// the menu opens stage 2 but leaves stage 3 locked.
		PlayerPrefs.SetInt("Scene_Stage1Unlocked", 2);
		PlayerPrefs.SetInt("Scene_Stage1Completed", 1);
		PlayerPrefs.SetInt("AccumulatedStars", 10);
		PlayerPrefs.SetString("Mute", "True");
		Script_MainMenu menu = Menu();
		Assert.Equal(new[] { "Intro" }, Bgm.played);
		Assert.Contains("SceneEnter", Sfx);
		Assert.Equal(2, PlayerPrefs.GetInt("Scene_Stage2Unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage2_Level1Unlocked"));
		Assert.False(BookLocked(2));
		Assert.True(BookLocked(3));
		// The saved Mute string "True" is applied on entry, so the button shows the Mute sprite.
		Assert.Equal("Mute", menu.buttonMute.sprite.name);
	}

	[Fact]
	public void MainMenuRestartsIntroOnlyWhenAnotherClipHolds()
	{
		Menu();
		// After the BGM is switched to another clip, the next menu load starts Intro again. The
		// following reload adds nothing because Intro is already playing, so the count stays at 3.
		Bgm.GetComponent<Script_BGM>().startMusic("Stage1");
		Load("Scene_MainMenu");
		Assert.Equal(new[] { "Intro", "Stage1", "Intro" }, Bgm.played);
		Load("Scene_MainMenu");
		Assert.Equal(3, Bgm.played.Count);
	}

	[Fact]
	public void EachStageOpensAtItsStarsOrBecomesUnlockableOnePerEntry()
	{
		// These are the stars needed per stage, indexed by stage - 2: stage 2 needs 10 and stage 6
		// needs 80.
		int[] needed = { 10, 25, 40, 65, 80 };
		for (int stage = 2; stage < 7; stage++)
		{
			// Each stage is tried at its threshold and one star short, for example stage 3 at 25
			// and at 24, which gives ten cases in one test.
			foreach (int stars in new[] { needed[stage - 2], needed[stage - 2] - 1 })
			{
				Engine.Reset();
				Scenes.RegisterAll();
				PlayerPrefs.SetInt("AccumulatedStars", stars);
				// Every earlier stage is marked completed and open, so only the tested stage's
				// star gate decides the outcome.
				for (int done = 1; done < stage; done++)
				{
					PlayerPrefs.SetInt("Scene_Stage" + done + "Completed", 1);
					PlayerPrefs.SetInt("Scene_Stage" + done + "Unlocked", 2);
				}
				PlayerPrefs.SetInt("Scene_Stage" + stage + "Unlocked", 0);
				// The next stage is completed too, but waits for the next entry
				PlayerPrefs.SetInt("Scene_Stage" + stage + "Completed", 1);
				Menu();
				bool open = stars == needed[stage - 2];
				// At the threshold the stage opens (2) with level 1 unlocked (1). One star short,
				// it only becomes unlockable (1), its level 1 stays 0 and its book keeps the lock.
				Assert.Equal(open ? 2 : 1, PlayerPrefs.GetInt("Scene_Stage" + stage + "Unlocked"));
				Assert.Equal(open ? 1 : 0, PlayerPrefs.GetInt("Scene_Stage" + stage + "_Level1Unlocked"));
				Assert.Equal(!open, BookLocked(stage));
				// Stage 6 has no next stage to check. For the others, the completed flag on the
				// tested stage must not open the following stage during the same entry.
				if (stage < 6)
					Assert.Equal(0, PlayerPrefs.GetInt("Scene_Stage" + (stage + 1) + "Unlocked"));
				if (!open) {
					// A later entry with the stars opens it
					PlayerPrefs.SetInt("AccumulatedStars", stars + 1);
					// stars + 1 equals the threshold again, so this second entry opens the stage
					// that was left at 1.
					Menu();
					Assert.Equal(2, PlayerPrefs.GetInt("Scene_Stage" + stage + "Unlocked"));
				}
			}
		}
	}

	[Fact]
	public void BooksShowLockedUnlockOrTheLevelsAndCloseBack()
	{
		// Stage 1 is open, with levels 1 and 2 unlocked and 3 stars on level 1. Stage 2 is
		// unlockable, stage 3 stays at 0, and 7 stars leave the player 3 short of stage 2's 10.
		PlayerPrefs.SetInt("Scene_Stage1Unlocked", 2);
		PlayerPrefs.SetInt("Scene_Stage1_Level1Unlocked", 1);
		PlayerPrefs.SetInt("Scene_Stage1_Level2Unlocked", 1);
		PlayerPrefs.SetInt("Scene_Stage1_Level1TotalStars", 3);
		PlayerPrefs.SetInt("Scene_Stage2Unlocked", 1);
		PlayerPrefs.SetInt("AccumulatedStars", 7);
		Script_MainMenu menu = Menu();

		Click("Book3");
		Assert.Equal("LOCKED", Title(menu.levelMessageBoxPanel));
		Assert.True(menu.locked.activeSelf);
		Click("Button_CloseMessageBox");
		Assert.False(menu.levelMessageBoxPanel.activeSelf);

		Click("Book2");
		Assert.Equal("UNLOCK LEVEL", Title(menu.levelMessageBoxPanel));
		// The star text shows the stars held over stage 2's threshold, so 7 held against 10 needed
		// reads "7/10".
		Assert.Equal("7/10", menu.starText.text);
		Assert.True(menu.unlock.activeSelf);
		Assert.False(menu.locked.activeSelf);
		Click("Button_CloseMessageBox");

		Click("Book1");
		// After 0.5 s the open tween has finished, so the stage panel is scaled to zero behind the
		// level selection. Closing it reverses the scale to one.
		Engine.Run(0.5f);
		Assert.True(menu.levelSelectionPanel.activeSelf);
		Assert.Equal(Vector3.zero, menu.stageSelectionPanelTweenScale.transform.localScale);
		Assert.Equal("LevelUnlocked", menu.levelsPlayButton[1].sprite.name);
		Assert.Equal("LevelLocked", menu.levelsPlayButton[2].sprite.name);
		Assert.Equal("Star3Glow", menu.levelStars[0].GetComponent<Image>().sprite.name);
		Assert.False(menu.levelStars[1].activeSelf);
		Assert.Equal("OpenBook", Sfx[^1]);

		Click("Button_CloseLevelSelection");
		Engine.Run(0.5f);
		Assert.False(menu.levelSelectionPanel.activeSelf);
		Assert.Equal(Vector3.one, menu.stageSelectionPanelTweenScale.transform.localScale);
	}

	[Fact]
	public void AnOpenLevelStopsTheMusicAndLoadsAfterTheFadeALockedOneDoesNothing()
	{
		PlayerPrefs.SetInt("Scene_Stage1Unlocked", 2);
		PlayerPrefs.SetInt("Scene_Stage1_Level1Unlocked", 1);
		Menu();
		Click("Book1");
		Engine.Step();
		// Level 2 was never unlocked, so for 2 s its button leaves the scene and the music as they
		// are.
		Click("2");
		Engine.Run(2f);
		Assert.Equal("Scene_MainMenu", Scene);
		Assert.True(Bgm.isPlaying);

		Click("1");
		// The music stops on the click itself, before the fade starts.
		Assert.False(Bgm.isPlaying);
		Assert.Equal("SelectLevel", Sfx[^1]);
		// The level loads after the same fade of about a second used on the title screen: it is
		// still on the menu at 0.9 s and loaded by 1.1 s.
		Engine.Run(0.9f);
		Assert.Equal("Scene_MainMenu", Scene);
		Engine.Run(0.2f);
		Assert.Equal("Scene_Stage1_Level1", Scene);
	}

	[Fact]
	public void TheBossButtonOfAnOpenStageLoadsItsBossLevel()
	{
		// Only stage 3 and its boss level are unlocked, and the boss scene must load within 1.1 s
		// of the click.
		PlayerPrefs.SetInt("Scene_Stage3Unlocked", 2);
		PlayerPrefs.SetInt("Scene_Stage3_LevelBossUnlocked", 1);
		Menu();
		Click("Book3");
		Engine.Step();
		Click("Boss");
		Assert.True(Engine.RunUntil(() => Scene != "Scene_MainMenu", 1.1f));
		Assert.Equal("Scene_Stage3_LevelBoss", Scene);
	}

	[Fact]
	public void GoldUnlockSpends40OpensTheStageAndHidesItsLock()
	{
		PlayerPrefs.SetInt("Scene_Stage2Unlocked", 1);
		// With 55 coins, confirming the 40-coin unlock leaves 15, shown both in prefs and on the
		// Coin label.
		PlayerPrefs.SetInt("coinAmount", 55);
		Script_MainMenu menu = Menu();
		Click("Book2");
		Click("Button_UnlockWithGold");
		Assert.Equal("CONFIRM", Title(menu.unlockStageWithGoldPanel));
		Click("Button_ConfirmUnlock");
		Assert.Equal(15, PlayerPrefs.GetInt("coinAmount"));
		Assert.Equal("15", GameObject.Find("Coin").GetComponent<Text>().text);
		Assert.Equal(2, PlayerPrefs.GetInt("Scene_Stage2Unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage2_Level1Unlocked"));
		Assert.False(BookLocked(2));
		Assert.False(menu.unlockStageWithGoldPanel.activeSelf);
		Assert.False(menu.levelMessageBoxPanel.activeSelf);

		// With fewer than 40: "OOPS!" and nothing spent
		PlayerPrefs.SetInt("Scene_Stage3Unlocked", 1);
		// Stage 3 was set to 1 in place, so its book now offers the unlock, but with 15 coins left
		// the gold path cannot pay.
		Click("Book3");
		Click("Button_UnlockWithGold");
		Assert.Equal("OOPS!", Title(menu.unlockStageWithGoldPanel));
		Assert.True(menu.notEnough.activeSelf);
		Assert.False(menu.confirm.activeSelf);
		Click("Button_NotEnoughOK");
		Assert.Equal(15, PlayerPrefs.GetInt("coinAmount"));
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage3Unlocked"));
	}

	[Fact]
	public void CreditsOpenAndCloseSettingsSoundsAndMuteToggles()
	{
		Script_MainMenu menu = Menu();
		Click("Button_Credits");
		Engine.Run(0.5f);
		Assert.True(menu.creditsPanel.activeSelf);
		Assert.Equal(Vector3.one, menu.creditsBGTweenScale.transform.localScale);
		Click("Button_CloseCredits");
		Assert.False(menu.creditsPanel.activeSelf);
		Click("Button_Settings");
		// The last three sounds are opening the credits, closing them, and then the settings
		// button.
		Assert.Equal(new[] { "OpenBook", "CloseBook", "Button" }, Sfx.GetRange(Sfx.Count - 3, 3));

		Assert.Equal("UnMute", menu.buttonMute.sprite.name);
		// Mute sets the BGM volume to 0 and saves "True", and unmuting restores 0.4 and saves
		// "False". The sprite follows each toggle.
		Click("Button_Mute");
		Assert.Equal(0f, Bgm.volume);
		Assert.Equal("Mute", menu.buttonMute.sprite.name);
		Assert.Equal("True", PlayerPrefs.GetString("Mute"));
		Click("Button_Mute");
		Assert.Equal(0.4f, Bgm.volume);
		Assert.Equal("UnMute", menu.buttonMute.sprite.name);
		Assert.Equal("False", PlayerPrefs.GetString("Mute"));
	}

	[Fact]
	public void ShopShowsTheChosenPurchaseAndTheStoreRefusesIt()
	{
		Script_MainMenu menu = Menu();
		Click("Button_Shop");
		Assert.True(menu.shopPanel.activeSelf);
		foreach (string golds in new[] { "10", "25", "40" })
		{
			// Each gold button must show only its own confirm image and hide the other two.
			Click(golds + "Golds");
			Assert.True(menu.confirmPurchasePanel.activeSelf);
			Assert.True(menu.confirmImage10.activeSelf == (golds == "10") && menu.confirmImage25.activeSelf == (golds == "25") && menu.confirmImage40.activeSelf == (golds == "40"));
			Click("Button_CancelPurchase");
		}
		Click("25Golds");
		// With the store not paying, the result text replaces the loading text, no coins are added
		// and Fail plays.
		Click("Button_Buy");
		Assert.True(menu.loadingPanel.activeSelf);
		Assert.Equal("TRANSACTION FAILED! PLEASE CHECK YOUR INTERNET CONNECTION!", menu.loadingResult.GetComponent<Text>().text);
		Assert.False(menu.loadingText.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("coinAmount"));
		Assert.Equal("Fail", Sfx[^1]);

		Click("Button_Restore");
		Assert.Equal("RESTORATION FAILED!", menu.loadingResult.GetComponent<Text>().text);

		// Closing the loading panel also closes the confirm panel and resets the loading view to
		// its text, hiding the result and its button for the next purchase.
		Click("Button_CloseLoading");
		Assert.False(menu.loadingPanel.activeSelf);
		Assert.False(menu.confirmPurchasePanel.activeSelf);
		Assert.True(menu.loadingText.activeSelf);
		Assert.False(menu.loadingResult.activeSelf);
		Assert.False(menu.loadingButton.activeSelf);
		Click("Button_CloseShop");
		Assert.False(menu.shopPanel.activeSelf);
	}

	[Fact]
	public void APayingStoreAddsTheChosenGoldsToTheCoinLabel()
	{
		// The store flag is set through the UnityPurchasing type and stays set for this test.
		// Coins accumulate to 10, then 35, then 75, and the label follows each purchase.
		UnityPurchasing.testStorePays = true;
		Script_MainMenu menu = Menu();
		Click("Button_Shop");
		int coins = 0;
		foreach (int golds in new[] { 10, 25, 40 })
		{
			Click(golds + "Golds");
			Click("Button_Buy");
			coins += golds;
			Assert.Equal("TRANSACTION COMPLETE!", menu.loadingResult.GetComponent<Text>().text);
			Assert.Equal(coins, PlayerPrefs.GetInt("coinAmount"));
			Assert.Equal(coins.ToString(), GameObject.Find("Coin").GetComponent<Text>().text);
			Click("Button_CloseLoading");
		}
	}

	[Fact]
	public void RestoreCompletesAtOnceWhenAdsWereRemoved()
	{
		// The flag is set explicitly rather than left as another test had it. With
		// AdvertisementAllowed saved as 1, restore reports complete and plays Success even though
		// the store does not pay.
		UnityPurchasing.testStorePays = false;
		PlayerPrefs.SetInt("AdvertisementAllowed", 1);
		Script_MainMenu menu = Menu();
		Click("Button_Shop");
		Click("Button_Restore");
		Assert.Equal("RESTORATION COMPLETE!", menu.loadingResult.GetComponent<Text>().text);
		Assert.Equal("Success", Sfx[^1]);
	}

	[Fact]
	public void CollectionsShowUnlockedProfilesHideLockedOnesAndGoBack()
	{
		// Only Xena is unlocked, so its image shows while Tiger's stays hidden.
		PlayerPrefs.SetInt("XenaUnlocked", 1);
		Menu();
		Click("Button_Collections");
		// The scene must switch within 1.1 s, and one more step runs the collections scene's first
		// frame before its script is read.
		Assert.True(Engine.RunUntil(() => Scene == "Scene_Collections", 1.1f));
		Engine.Step();
		Script_Collections collections = GameObject.Find("ScriptContainer").GetComponent<Script_Collections>();
		Assert.True(GameObject.Find("Xena").transform.Find("Image").gameObject.activeSelf);
		Assert.False(GameObject.Find("Tiger").transform.Find("Image").gameObject.activeSelf);

		Click("Xena");
		Engine.Run(0.5f);
		Assert.True(collections.profile.activeSelf);
		Assert.Equal("Xena", collections.characterName.text);
		Assert.StartsWith("Vanness's friend", collections.descriptionText.text);
		Assert.Equal("Xena", collections.profileImage.sprite.name);
		Assert.Equal(Vector3.one, collections.profileFrameTweenScale.transform.localScale);

		Click("Button_CloseProfile");
		Engine.Run(0.5f);
		Assert.False(collections.profile.activeSelf);
		Assert.Equal(Vector3.zero, collections.profileFrameTweenScale.transform.localScale);

		Click("Tiger");
		// A locked profile still opens, showing ???? as its name, a placeholder sprite and the
		// not-unlocked message.
		Assert.Equal("????", collections.characterName.text);
		Assert.Equal("Dr. J", collections.profileImage.sprite.name);
		Assert.Equal("You have not unlocked this character yet!", collections.descriptionText.text);
		Click("Button_CloseProfile");

		Click("Button_Back");
		Assert.True(Engine.RunUntil(() => Scene == "Scene_MainMenu", 1.1f));
	}
}
