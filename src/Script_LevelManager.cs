/*
 * Runs one level scene: it finds the scene's UI and gameplay objects, drives the intro, the timer,
 * pausing, winning, losing and continuing, and writes progress to PlayerPrefs. Start caches every
 * reference and hides the overlay panels before anything else may call in; the intro tweens call
 * startGame, which sets gameStart and starts the timer. winGame scores the run and stores best
 * time, stars, unlocks and a win count. The ad and purchase callbacks all share one message panel.
 * That panel is reset to its loading state when closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Script_LevelManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake so that other scripts can reach this manager from their own Start methods.
    /// </summary>
    public static Script_LevelManager Instance;

    private Script_BGM bgmObject;
    private Script_SFX sfxObject;
    private Script_Conversation conversationManager;

    /// <summary>
    /// True only while the player can play: set when the "Text_Go" intro finishes or after a paid
    /// continue, and cleared on win, lose or the continue prompt.
    /// </summary>
    public bool gameStart;
    public bool gamePause;

    private TweenAlpha fader;
    public GameObject player;
    public Script_PlayerController playerController;
    public Script_Camera cameraController;
    private Script_TimerUI timerController;
    private Script_HealthUI healthController;
    private Script_FragmentsUI fragmentsController;

    //UI Text
    private Text endTimeText;
    private Text endBestTimeText;
    private Text endFragmentsText;
    private Text endMonstersText;

    //UI Image
    private Image fragment1;
    private Image fragment2;
    private Image fragment3;
    private TweenScale fragmentTweenScale1;
    private TweenScale fragmentTweenScale2;
    private TweenScale fragmentTweenScale3;

    [SerializeField]
    private Sprite blueFragment1;
    [SerializeField]
    private Sprite blueFragment2;
    [SerializeField]
    private Sprite blueFragment3;

    private GameObject pointer;
    private GameObject winUI;
    private GameObject loseUI;
    private GameObject pauseUI;
    private GameObject continueUI;
    private GameObject errorUI;
    private GameObject adsUI;
    private GameObject adsErrorUI;
    private Image buttonMute;
    public Sprite mute;
    public Sprite unMute;

    /// <summary>
    /// Star thresholds for this level: a finishing time at or below currentLevelTimeTarget earns
    /// one star, and killing exactly currentLevelMonsterTarget monsters earns another.
    /// </summary>
    public float currentLevelTimeTarget;
    public int currentLevelMonsterTarget;
    private int fragmentsCollected;
    private float time;
    public int monstersKilled;
    /// <summary>
    /// Stars earned by the last win, from 0 to 3 and raised to at least 1; animateFragments reads
    /// it to decide how many diamonds to animate.
    /// </summary>
    private int totalStars;

    public GameObject adsErrorText;
    public GameObject adsOKButton;
    public GameObject adsLoadingText;

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        gameStart = false;
        gamePause = false;

        // The Conversation object is optional, so conversationManager stays null in scenes without
        // it; removeFaderListener checks for that null.
        fader = GameObject.Find("Fader").GetComponent<TweenAlpha>();
        if (GameObject.Find("Conversation") != null) {
            conversationManager = GameObject.Find("Conversation").GetComponent<Script_Conversation>();
        }
        player = GameObject.Find("Player");
        playerController = player.GetComponent<Script_PlayerController>();
        cameraController = GameObject.Find("Main Camera").GetComponent<Script_Camera>();
        timerController = GameObject.Find("Text_Timer").GetComponent<Script_TimerUI>();
        healthController = GameObject.Find("Health").GetComponent<Script_HealthUI>();
        fragmentsController = GameObject.Find("FragmentsUI").GetComponent<Script_FragmentsUI>();

        // GameObject.Find only returns active objects, so every lookup in findAndHideObjects has
        // to run before any panel is hidden.
        findAndHideObjects();

        fragmentsCollected = 0;
        time = 0f;
        monstersKilled = 0;
        totalStars = 0;

        bgmObject = GameObject.Find("BGMObject").GetComponent<Script_BGM>();
        sfxObject = GameObject.Find("SFXObject").GetComponent<Script_SFX>();

        // The scene name chooses the track, so startBGM needs bgmObject, which is cached just
        // above.
        startBGM();

        muteButtonHandler();
    }

    /// <summary>
    /// Sets the mute button's sprite from the current BGM volume: a volume of exactly 0 shows the
    /// mute sprite, and any other volume shows the unmute sprite.
    /// </summary>
    public void muteButtonHandler()
    {
        if (bgmObject.gameObject.GetComponent<AudioSource>().volume == 0f)
        {
            buttonMute.sprite = mute;
        }
        else
        {
            buttonMute.sprite = unMute;
        }
    }

    // When we need to find non conversation object
    private void findAndHideObjects() {
        // Each object is located while it is still active and is then deactivated below; moving a
        // SetActive(false) above a Find of the same object would make that Find return null.
        fragment1 = GameObject.Find("Diamond1").GetComponent<Image>();
        fragment2 = GameObject.Find("Diamond2").GetComponent<Image>();
        fragment3 = GameObject.Find("Diamond3").GetComponent<Image>();
        fragmentTweenScale1 = GameObject.Find("Diamond1").GetComponent<TweenScale>();
        fragmentTweenScale2 = GameObject.Find("Diamond2").GetComponent<TweenScale>();
        fragmentTweenScale3 = GameObject.Find("Diamond3").GetComponent<TweenScale>();
        endTimeText = GameObject.Find("Text_EndTime").GetComponent<Text>();
        endBestTimeText = GameObject.Find("Text_BestTime").GetComponent<Text>();
        endFragmentsText = GameObject.Find("Text_FinalFragments").GetComponent<Text>();
        endMonstersText = GameObject.Find("Text_FinalMonsters").GetComponent<Text>();
        buttonMute = GameObject.Find("Button_PauseMute").GetComponent<Image>();

        /// LEVEL GAMEOBJECTS
        pointer = GameObject.Find("Pointer");
        pointer.SetActive(false);
        winUI = GameObject.Find("WinUI");
        winUI.SetActive(false);
        loseUI = GameObject.Find("LoseUI");
        loseUI.SetActive(false);
        pauseUI = GameObject.Find("PauseUI");
        pauseUI.SetActive(false);
        continueUI = GameObject.Find("ContinueUI");
        continueUI.SetActive(false);
        errorUI = GameObject.Find("ErrorUI");
        errorUI.SetActive(false);
        adsUI = GameObject.Find("AdsUI");
        adsUI.SetActive(false);

        // These ad message objects are looked up before adsErrorUI is deactivated on the next
        // lines.
        adsLoadingText = GameObject.Find("Text_AdsLoading");
        adsOKButton = GameObject.Find("Button_AdsErrorOK");
        adsErrorText = GameObject.Find("Text_AdsError");

        adsErrorUI = GameObject.Find("AdsErrorUI");
        adsErrorUI.SetActive(false);
    }

    /// <summary>
    /// Picks the background track by matching "StageN" and "Boss" in the active scene name, so
    /// "Scene_Stage2_LevelBoss" plays "Stage2_Boss"; boss scenes of stages 4 to 6 start no music
    /// here.
    /// </summary>
    private void startBGM() {
        if (SceneManager.GetActiveScene().name.Contains("Stage1")) {
            if (SceneManager.GetActiveScene().name.Contains("Boss"))
                bgmObject.startMusic("Stage1_Boss");
            else
                bgmObject.startMusic("Stage1");
        } else if (SceneManager.GetActiveScene().name.Contains("Stage2")) {
            if (SceneManager.GetActiveScene().name.Contains("Boss"))
                bgmObject.startMusic("Stage2_Boss");
            else
                bgmObject.startMusic("Stage2");
        } else if (SceneManager.GetActiveScene().name.Contains("Stage3")) {
            if (SceneManager.GetActiveScene().name.Contains("Boss"))
                bgmObject.startMusic("Stage3_Boss");
            else
                bgmObject.startMusic("Stage3");
        } else if (SceneManager.GetActiveScene().name.Contains("Stage4")) {
            if (!SceneManager.GetActiveScene().name.Contains("Boss"))
                bgmObject.startMusic("Stage4");
        } else if (SceneManager.GetActiveScene().name.Contains("Stage5")) {
            if (!SceneManager.GetActiveScene().name.Contains("Boss"))
                bgmObject.startMusic("Stage5");
        } else if (SceneManager.GetActiveScene().name.Contains("Stage6")) {
            if (!SceneManager.GetActiveScene().name.Contains("Boss"))
                bgmObject.startMusic("Stage6");
        }
    }

    public void setupPointer() {
        // Places the aiming pointer on the player's current position and shows it.
        pointer.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);
        pointer.SetActive(true);
    }

    public void removePointer() {
        // Clears the rotation before hiding, so the next setupPointer starts from angle 0.
        pointer.transform.eulerAngles = new Vector3(0, 0, 0);
        pointer.SetActive(false);
    }

    /// <summary>
    /// Rotates the pointer around the z axis only, which suits a 2D view; angle is in degrees.
    /// </summary>
    public void updatePointerRotation(float angle) {
        pointer.transform.eulerAngles = new Vector3(0, 0, angle);
    }

    /// <summary>
    /// Resets the camera after the player falls or continues, and restores the orthographic size to
    /// the camera's startingSize if a zoom changed it.
    /// </summary>
    public void playerFell() {
        cameraController.enableResetPosition();
        if (GameObject.Find("Main Camera").GetComponent<Camera>().orthographicSize != GameObject.Find("Main Camera").GetComponent<Script_Camera>().startingSize)
            Script_CameraFunctions.ChangeCameraSize(GameObject.Find("Main Camera").GetComponent<Script_Camera>().startingSize);
    }

    /// <summary>
    /// Slides in the "Text_Ready" banner; removeFaderListener detaches this method from the fader's
    /// finish event by building the same delegate.
    /// </summary>
    public void fadeInIntro() {
        GameObject.Find("Text_Ready").GetComponent<TweenPosition>().PlayForward();
    }

    public void deductHP() {
        healthController.deductHP();
    }

    /// <summary>
    /// Counts pickups locally, though winGame later replaces the count with the value from
    /// fragmentsController.
    /// </summary>
    public void updateFragmentUI() {
        fragmentsController.updateFragmentUI();
        fragmentsCollected++;
    }

    /// <summary>
    /// Stops play and the timer, shows the win panel and then scores the run; the time is read only
    /// after stopTimer so it cannot change while it is scored.
    /// </summary>
    public void winGame() {
        bgmObject.playWinMusic();

        playerController.stopPlayerMovement();
        winUI.SetActive(true);
        winUI.GetComponentInChildren<TweenScale>().ResetToBeginning();
        winUI.GetComponentInChildren<TweenScale>().PlayForward();
        gameStart = false;

        timerController.stopTimer();

        time = timerController.getTime();
        fragmentsCollected = fragmentsController.getFragments();
        endTimeText.text = timeFormatFunction(time);
        // Each missed target turns its result text red instead of adding a star.
        if (time <= currentLevelTimeTarget)
            totalStars++;
        else endTimeText.color = Color.red;

        //check if there is best time or not, 0 is default value.
        if (time < PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "BestTime") || PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "BestTime") == 0) {
            PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name + "BestTime", time);
            endBestTimeText.text = timeFormatFunction(time);
        } else endBestTimeText.text = timeFormatFunction(PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "BestTime"));

        endFragmentsText.text = fragmentsCollected + " / 3";
        if (fragmentsCollected == 3)
            totalStars++;
        else endFragmentsText.color = Color.red;

        endMonstersText.text = monstersKilled + " / " + currentLevelMonsterTarget;
        if (monstersKilled == currentLevelMonsterTarget)
            totalStars++;
        else endMonstersText.color = Color.red;

        // A win is always worth at least one star, even if all three targets were missed.
        if (totalStars == 0)
            totalStars = 1;

        // AccumulatedStars grows only by the improvement: a level stored at 1 star and won with 3
        // adds 2, and a replay with fewer stars changes nothing.
        if (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "TotalStars") < totalStars) {
            int accumulatedStars = PlayerPrefs.GetInt("AccumulatedStars") + (totalStars - PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "TotalStars"));
            PlayerPrefs.SetInt("AccumulatedStars", accumulatedStars);
            PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "TotalStars", totalStars);
        }

        //unlock the next level
        if (!SceneManager.GetActiveScene().name.Contains("Boss")) {
            // Reads fixed character positions of names shaped like "Scene_Stage1_Level3": index 11
            // is the stage digit ('1') and index 18 is the level digit ('3'). That win sets
            // "Scene_Stage1_Level4Unlocked"; a Level5 win sets "Scene_Stage1_LevelBossUnlocked"
            // instead.
            if (SceneManager.GetActiveScene().name[18] != '5')
                PlayerPrefs.SetInt("Scene_Stage" + SceneManager.GetActiveScene().name[11] + "_Level" + (int.Parse(SceneManager.GetActiveScene().name[18].ToString()) + 1) + "Unlocked", 1);
            else
                PlayerPrefs.SetInt("Scene_Stage" + SceneManager.GetActiveScene().name[11] + "_LevelBossUnlocked", 1);
        } else {
            // A boss win marks its whole stage as completed, using the stage digit at index 11.
            switch (SceneManager.GetActiveScene().name[11].ToString()) {
                case "1":
                    PlayerPrefs.SetInt("Scene_Stage1Completed", 1);
                    break;
                case "2":
                    PlayerPrefs.SetInt("Scene_Stage2Completed", 1);
                    break;
                case "3":
                    PlayerPrefs.SetInt("Scene_Stage3Completed", 1);
                    break;
                case "4":
                    PlayerPrefs.SetInt("Scene_Stage4Completed", 1);
                    break;
                case "5":
                    PlayerPrefs.SetInt("Scene_Stage5Completed", 1);
                    break;
                case "6":
                    PlayerPrefs.SetInt("Scene_Stage6Completed", 1);
                    break;
            }
        }

        // Counts wins across sessions; the win buttons check this count to decide when to show the
        // ad panel.
        int winNumber = PlayerPrefs.GetInt("WinNumber");
        winNumber = winNumber + 1;
        PlayerPrefs.SetInt("WinNumber", winNumber);
    }

    /// <summary>
    /// Unlike winGame, stores nothing: it only stops play, shows the lose panel and stops the
    /// timer.
    /// </summary>
    public void loseGame() {
        bgmObject.playLoseMusic();

        playerController.stopPlayerMovement();
        loseUI.SetActive(true);
        loseUI.GetComponentInChildren<TweenScale>().ResetToBeginning();
        loseUI.GetComponentInChildren<TweenScale>().PlayForward();
        gameStart = false;

        timerController.stopTimer();
    }

    public void backToMainMenu() {
        // WaitForSeconds uses scaled time, so if the game is paused the handler's wait would never
        // end; the time scale is restored before the coroutine starts.
        if (Time.timeScale == 0f)
            Time.timeScale = 1f;

        StartCoroutine("backToMainMenuHandler");
    }

    /// <summary>
    /// Fades out over 0.5 seconds and then loads the main menu. The fader's finish listener is
    /// removed first so the reverse fade does not replay the intro or conversation.
    /// </summary>
    private IEnumerator backToMainMenuHandler() {
        fader.duration = 0.5f;

        removeFaderListener();

        fader.PlayReverse();
        yield return new WaitForSeconds(fader.duration);
        SceneManager.LoadScene("Scene_MainMenu");
    }

    public void winNextButtonPressed() {
        if (Time.timeScale == 0f)
            Time.timeScale = 1f;

        // When "AdvertisementAllowed" is 0 and this is the second win since the last reset, the ad
        // panel is shown instead of moving on. The count then goes back to 0, so the next win is
        // counted from 1.
        if (PlayerPrefs.GetInt("AdvertisementAllowed") == 0 && PlayerPrefs.GetInt("WinNumber") == 2) {
            showAds();
            PlayerPrefs.SetInt("WinNumber", 0);
        } else {
            StartCoroutine("winNextButtonHandler");
        }
    }

    private IEnumerator winNextButtonHandler() {
        fader.duration = 0.5f;

        removeFaderListener();

        fader.PlayReverse();
        yield return new WaitForSeconds(fader.duration);
        // Normal levels load the next scene in build order, which counts on levels being listed in
        // sequence in the build settings; boss levels go back to the main menu.
        if (!SceneManager.GetActiveScene().name.Contains("Boss")) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        } else {
            SceneManager.LoadScene("Scene_MainMenu");
        }
    }

    public void winReloadButtonPressed() {
        // Uses the same ad rule as winNextButtonPressed; only when no ad is due does the win panel
        // close and the level reload.
        if (PlayerPrefs.GetInt("AdvertisementAllowed") == 0 && PlayerPrefs.GetInt("WinNumber") == 2) {
            showAds();
            PlayerPrefs.SetInt("WinNumber", 0);
        } else {
            winUI.SetActive(false);
            resetGame();
        }
    }

    public void loseReloadButtonPressed() {
        loseUI.SetActive(false);
        resetGame();
    }

    public void resetGame() {
        if (Time.timeScale == 0f)
            Time.timeScale = 1f;

        StartCoroutine("resetGameHandler");
    }

    /// <summary>
    /// Reloads the active scene by name after the fade, so every object and all the counters here
    /// start again from Start.
    /// </summary>
    private IEnumerator resetGameHandler() {
        fader.duration = 0.5f;

        removeFaderListener();

        fader.PlayReverse();
        yield return new WaitForSeconds(fader.duration);
        Scene currentScene = SceneManager.GetActiveScene();
        SceneManager.LoadScene(currentScene.name);
    }

    /// <summary>
    /// Detaches whichever finish handler the fader drives in this scene: the conversation start
    /// when the scene begins with a conversation, otherwise fadeInIntro. This runs before every
    /// reverse fade.
    /// </summary>
    private void removeFaderListener() {
        //remove listener
        if (conversationManager == null || !conversationManager.startWithConversation)
            fader.GetComponent<TweenAlpha>().RemoveOnFinished(new EventDelegate(fadeInIntro));
        else
            fader.GetComponent<TweenAlpha>().RemoveOnFinished(new EventDelegate(conversationManager.startConversation));
    }

    /// <summary>
    /// Meant as a tween finish callback: UITweener.current is only set while a tween is raising its
    /// finish event, and its name tells startTimer which banner ended.
    /// </summary>
    public void startGame() {
        StartCoroutine(startTimer(UITweener.current.name));
    }

    private IEnumerator startTimer(string name) {
        // Keeps the finished banner on screen for 1.2 seconds before sliding it out.
        yield return new WaitForSeconds(1.2f);

        //reset back to original position

        GameObject.Find(name).GetComponent<TweenPosition>().from.x = 0;
        GameObject.Find(name).GetComponent<TweenPosition>().to.x = -900;
        GameObject.Find(name).GetComponent<TweenPosition>().ResetToBeginning();
        GameObject.Find(name).GetComponent<TweenPosition>().PlayForward();
        GameObject.Find(name).GetComponent<TweenPosition>().RemoveOnFinished(new EventDelegate(startGame));

        // Play begins only when "Go" has been shown: the timer starts, and movement buttons held
        // during the intro are applied.
        if (name == "Text_Go") {
            gameStart = true;
            timerController.startTimer();
            playerController.checkMovementButtonsPressedAfterAnimation();

            // The first level of stage 1 opens a conversation, the first levels of stages 2 and 3
            // do nothing more, and every other level toggles the player's power-ups.
            if (SceneManager.GetActiveScene().name == "Scene_Stage1_Level1")
                conversationManager.startConversation();
            else if (SceneManager.GetActiveScene().name == "Scene_Stage2_Level1" || SceneManager.GetActiveScene().name == "Scene_Stage3_Level1")
                ;
            else playerController.togglePowerUps();

            // Each of the three shown boss scenes starts its own boss by finding it by name.
            if (SceneManager.GetActiveScene().name == "Scene_Stage1_LevelBoss")
                GameObject.Find("Anthony").GetComponent<Script_Anthony>().initBoss();
            else if (SceneManager.GetActiveScene().name == "Scene_Stage2_LevelBoss")
                GameObject.Find("CikguNoodle").GetComponent<Script_CikguNoodle>().initBoss();
            else if (SceneManager.GetActiveScene().name == "Scene_Stage3_LevelBoss")
                GameObject.Find("Tiger").GetComponent<Script_Tiger>().initBoss();
        }

        yield return new WaitForSeconds(0.5f);

        // After "Ready" has slid out for 0.5 seconds, "Go" is played; its finish calls startGame
        // again, which takes the "Text_Go" path above.
        if (name == "Text_Ready") {
            GameObject.Find("Text_Go").GetComponent<TweenPosition>().PlayForward();
        }
    }

    //just convert the plain text to x:x format
    private string timeFormatFunction(float rawTime) {
        int seconds = (int)(rawTime % 60);
        int minutes = (int)(rawTime / 60);

        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    /// <summary>
    /// Meant as a diamond tween's finish callback; any tween not named "Diamond1" or "Diamond3"
    /// switches the second diamond to blue.
    /// </summary>
    public void changeFragmentPicture() {
        if (UITweener.current.name == "Diamond1")
            fragment1.sprite = blueFragment1;
        else if (UITweener.current.name == "Diamond3")
            fragment3.sprite = blueFragment3;
        else fragment2.sprite = blueFragment2;
    }

    public void startAnimateFragments() {
        StartCoroutine("animateFragments");
    }

    /// <summary>
    /// Plays one diamond per star in order and waits for each tween's duration before the next; it
    /// has to run after winGame has set totalStars.
    /// </summary>
    private IEnumerator animateFragments() {
        for (int i = 0; i < totalStars; i++) {
            if (i == 0) {
                fragmentTweenScale1.PlayForward();
                yield return new WaitForSeconds(fragmentTweenScale1.duration);
            } else if (i == 1) {
                fragmentTweenScale2.PlayForward();
                yield return new WaitForSeconds(fragmentTweenScale2.duration);
            } else if (i == 2) {
                fragmentTweenScale3.PlayForward();
                yield return new WaitForSeconds(fragmentTweenScale3.duration);
            }
        }
    }

    public void pauseGame() {
        // Setting the time scale to 0 freezes scaled time, which also stops WaitForSeconds
        // coroutines until it is set back.
        gamePause = true;
        Time.timeScale = 0f;
        pauseUI.SetActive(true);

        sfxObject.playButtonSound();

        // The frame's slide is set up once, when its from.x is still 0: it starts at the frame's
        // current local position and ends 100 units to the left. Later pauses reuse those values.
        if (pauseUI.transform.Find("Frame").GetComponent<TweenPosition>().from.x == 0) {
            pauseUI.transform.Find("Frame").GetComponent<TweenPosition>().from = pauseUI.transform.Find("Frame").transform.localPosition;
            pauseUI.transform.Find("Frame").GetComponent<TweenPosition>().to = new Vector3(
                pauseUI.transform.Find("Frame").transform.localPosition.x - 100,
                pauseUI.transform.Find("Frame").transform.localPosition.y,
                pauseUI.transform.Find("Frame").transform.localPosition.z);
        }

        pauseUI.GetComponentInChildren<TweenPosition>().PlayForward();
    }

    public void unPauseGame() {
        StartCoroutine("unpauseFunction");
    }

    /// <summary>
    /// The time scale must be set back to 1 before the wait, or WaitForSeconds(0.2f) would never
    /// finish. During those 0.2 seconds the frame slides back while gamePause is still true.
    /// </summary>
    private IEnumerator unpauseFunction() {
        pauseUI.GetComponentInChildren<TweenPosition>().PlayReverse();
        Time.timeScale = 1f;

        yield return new WaitForSeconds(0.2f);
        gamePause = false;
        pauseUI.SetActive(false);
    }

    public void toggleSound() {
        // Switches the BGM volume between 0 and 0.4 and saves the choice as the string "True" or
        // "False" under "Mute".
        if (bgmObject.gameObject.GetComponent<AudioSource>().volume != 0f) {
            bgmObject.gameObject.GetComponent<AudioSource>().volume = 0f;
            buttonMute.sprite = mute;
            PlayerPrefs.SetString("Mute", "True");
        } else {
            bgmObject.gameObject.GetComponent<AudioSource>().volume = 0.4f;
            buttonMute.sprite = unMute;
            PlayerPrefs.SetString("Mute", "False");
        }
    }

    /// <summary>
    /// Pauses play at a failure point without showing the lose screen: the timer and player are
    /// stopped, and continueYes or continueNo decides what happens next.
    /// </summary>
    public void askPlayerContinue() {
        sfxObject.playOpenBookSound();

        continueUI.SetActive(true);
        continueUI.GetComponentInChildren<TweenScale>().ResetToBeginning();
        continueUI.GetComponentInChildren<TweenScale>().PlayForward();
        gameStart = false;
        timerController.stopTimer();
        playerController.stopPlayerMovement();
    }

    /// <summary>
    /// One saved coin buys a continue: the player goes back to the starting point with full HP, a
    /// reset timer and a reset camera. With 0 coins the error panel opens, and its OK button leads
    /// to loseGame through errorOK.
    /// </summary>
    public void continueYes() {
        int coinAmount = PlayerPrefs.GetInt("coinAmount", 0);
        if (coinAmount >= 1) {
            coinAmount--;
            PlayerPrefs.SetInt("coinAmount", coinAmount);

            player.transform.localPosition = playerController.startingPoint.transform.localPosition;
            healthController.resetHP();
            timerController.resetTimer();

            playerFell();

            gameStart = true;
            continueUI.SetActive(false);

            sfxObject.playSuccessSound();
        } else {
            errorUI.SetActive(true);
            errorUI.GetComponentInChildren<TweenScale>().ResetToBeginning();
            errorUI.GetComponentInChildren<TweenScale>().PlayForward();

            sfxObject.playFailSound();
        }
    }

    public void continueNo() {
        sfxObject.playButtonSound();

        continueUI.SetActive(false);
        loseGame();
    }

    /// <summary>
    /// Closing the "no coins" error counts as declining to continue, so the level is lost.
    /// </summary>
    public void errorOK() {
        sfxObject.playButtonSound();

        errorUI.SetActive(false);
        continueNo();
    }

    /// <summary>
    /// Shows the ad offer panel and plays its frame's scale tween from the start.
    /// </summary>
    public void showAds() {
        sfxObject.playOpenBookSound();

        adsUI.SetActive(true);
        adsUI.transform.Find("AdsFrame").GetComponent<TweenScale>().ResetToBeginning();
        adsUI.transform.Find("AdsFrame").GetComponent<TweenScale>().PlayForward();
    }

    /// <summary>
    /// Opens the shared message panel in its loading state, with only the loading text visible, and
    /// then asks the ad manager for an ad. Its result comes back through showAdsDone or
    /// showAdsError.
    /// </summary>
    public void watchAds() {
        sfxObject.playButtonSound();

        adsErrorText.SetActive(false);
        adsOKButton.SetActive(false);
        adsErrorUI.SetActive(true);
        adsErrorUI.transform.Find("AdsErrorUIFrame").GetComponent<TweenScale>().ResetToBeginning();
        adsErrorUI.transform.Find("AdsErrorUIFrame").GetComponent<TweenScale>().PlayForward();

        Script_AdsManager.Instance.requestAd();
    }

    /// <summary>
    /// Ad success callback: swaps the loading text for the reward message and shows the OK button,
    /// which calls closeAdsError.
    /// </summary>
    public void showAdsDone() {
        sfxObject.playSuccessSound();

        adsLoadingText.SetActive(false);
        adsErrorText.GetComponent<Text>().text = "3 GEMS AWARDED!";
        adsErrorText.SetActive(true);
        adsOKButton.SetActive(true);
    }

    /// <summary>
    /// Ad failure callback: uses the same panel and swaps the loading text for a connection
    /// message.
    /// </summary>
    public void showAdsError() {
        sfxObject.playFailSound();

        adsLoadingText.SetActive(false);
        adsErrorText.GetComponent<Text>().text = "PLEASE CHECK YOUR INTERNET CONNECTION!";
        adsErrorText.SetActive(true);
        adsOKButton.SetActive(true);
    }

    /// <summary>
    /// Puts the shared panel back in its loading state: message and OK hidden, loading text shown.
    /// Later ad or purchase requests therefore open looking the same. It also closes the ad offer
    /// panel if that is open.
    /// </summary>
    public void closeAdsError() {
        sfxObject.playButtonSound();

        adsErrorText.SetActive(false);
        adsOKButton.SetActive(false);
        adsLoadingText.SetActive(true);
        adsErrorUI.SetActive(false);

        if (adsUI.activeSelf)
            adsUI.SetActive(false);
    }

    /// <summary>
    /// Starts the remove-ads purchase and opens the same loading panel; the purchase result arrives
    /// through transactionComplete or transactionFailed.
    /// </summary>
    public void removeAds() {
        Script_IAPManager.Instance.BuyRemoveAds();
        adsErrorUI.SetActive(true);
        adsErrorUI.transform.Find("AdsErrorUIFrame").GetComponent<TweenScale>().ResetToBeginning();
        adsErrorUI.transform.Find("AdsErrorUIFrame").GetComponent<TweenScale>().PlayForward();
    }

    /// <summary>
    /// Purchase success callback: replaces the loading text with a completion message and shows the
    /// OK button.
    /// </summary>
    public void transactionComplete() {
        sfxObject.playSuccessSound();

        adsLoadingText.SetActive(false);
        adsErrorText.GetComponent<Text>().text = "TRANSACTION COMPLETE!";
        adsErrorText.SetActive(true);
        adsOKButton.SetActive(true);
    }

    /// <summary>
    /// Purchase failure callback: shows a fixed failure message in the shared panel.
    /// </summary>
    public void transactionFailed(string reason) {
        sfxObject.playFailSound();

        adsLoadingText.SetActive(false);
        adsErrorText.GetComponent<Text>().text = "TRANSACTION FAILED! PLEASE CHECK YOUR INTERNET CONNECTION!";
        adsErrorText.SetActive(true);
        adsOKButton.SetActive(true);
    }
}
