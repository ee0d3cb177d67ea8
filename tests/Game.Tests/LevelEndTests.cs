/*
 * Drives the end of a level through its UI: each test loads a scene, waits for Go, then walks the
 * player right until the door opens the win panel, or empties the hearts to reach the lose panel.
 * It then taps panel buttons and checks the PlayerPrefs keys, texts, sprites and active scene that
 * follow. Buttons are pressed by calling their EventTrigger handlers directly, and every wait goes
 * through Until, which steps the engine's clock and fails the test after 10 simulated seconds.
 * Keys such as stored stars, best times or WinNumber are seeded before StartLevel so the level
 * reads them on entry. A small loopback TCP server, Page, answers the internet check's request, so
 * each test chooses whether the check sees a good page, a wrong page or no answer.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelEndTests : Harness
{
	// The walks here are not about tutorials
	public LevelEndTests() { LevelScene.tutorials = false; }

	/// <summary>
	/// The tests expect the internet check to pass only when this text starts within the first 80
	/// characters of a 2xx answer.
	/// </summary>
	const string markedPage = "<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\" lang=\"en\">";

	/// <summary>
	/// Looked up by name on every use, so after a scene reload it returns the new level's manager
	/// and not the destroyed one.
	/// </summary>
	static Script_LevelManager Level => GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
	/// <summary>
	/// Its played list records clip names in order; the win test reads the last entry.
	/// </summary>
	static AudioSource Music => GameObject.Find("BGMObject").GetComponent<AudioSource>();

	// Any object of the level's canvas, shown or hidden
	static GameObject UI(string name) => Find(GameObject.Find("Canvas").transform, name).gameObject;

	/// <summary>
	/// Depth-first search by name that also reaches inactive objects, which GameObject.Find skips;
	/// null means no match below root, and UI then throws on .gameObject.
	/// </summary>
	static Transform Find(Transform root, string name)
	{
		foreach (Transform child in root) {
			// The child itself is checked before its subtree, so the first match in child order
			// wins.
			Transform found = child.gameObject.name == name ? child : Find(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	static string Text(string name) => UI(name).GetComponent<Text>().text;
	/// <summary>
	/// Exact colour equality: only pure red counts as the mark of a missed target.
	/// </summary>
	static bool Red(string name) => UI(name).GetComponent<Text>().color == Color.red;
	static string Sprite(string name) => UI(name).GetComponent<Image>().sprite.name;

	/// <summary>
	/// Calls the click handler directly instead of a down/up pair, so the button acts at once
	/// without any engine step.
	/// </summary>
	static void Tap(string button) => UI(button).GetComponent<EventTrigger>().OnPointerClick(new BaseEventData(EventSystem.current));

	/// <summary>
	/// Steps the engine until the condition holds; a condition still false after 10 simulated
	/// seconds fails the test.
	/// </summary>
	static void Until(Func<bool> condition) => Assert.True(Engine.RunUntil(condition, 10f));

	// Loads a level that opens without a conversation and waits for Go
	static void StartLevel(string scene)
	{
		SceneManager.LoadScene(scene);
		// gameStart is set once Go has played; buttons pressed before it do not move the player.
		Until(() => Level.gameStart);
	}

	// Holds right until the door opens the win panel, then lets the diamonds play
	static void WalkToDoor()
	{
		// Holding right is a single pointer-down left in place until the win panel shows; the
		// pointer-up afterwards keeps the player from walking on.
		EventTrigger right = UI("Button_Right").GetComponent<EventTrigger>();
		right.OnPointerDown(new BaseEventData(EventSystem.current));
		Until(() => UI("WinUI").activeSelf);
		right.OnPointerUp(new BaseEventData(EventSystem.current));
		// The 2 s let the diamond stamp tweens run to their end, so tests can read final sprites
		// and a tweenFactor of 1.
		Engine.Run(2f);
	}

	// The walk to the door takes the level's fragments; a run that misses them has them gone first
	static void MissFragments()
	{
		// Destroy takes effect at the end of the frame, which still comes before the walk reaches
		// any fragment.
		foreach (GameObject fragment in GameObject.FindGameObjectsWithTag("Fragment"))
			UnityEngine.Object.Destroy(fragment);
	}

	static void Lose()
	{
		// Three deductions empty the three hearts and bring up the continue panel; No then shows
		// the lose panel.
		for (int i = 0; i < 3; i++)
			Level.deductHP();
		Tap("Button_ContinueNo");
		Assert.True(UI("LoseUI").activeSelf);
	}

	/// <summary>
	/// Counts slots 1 to 3 whose sprite is the matching BlueFragment; a two-star win shows
	/// BlueFragment1, BlueFragment2, GreyFragment3 and gives 2.
	/// </summary>
	static int BlueDiamonds() => Enumerable.Range(1, 3).Count(i => Sprite("Diamond" + i) == "BlueFragment" + i);

	// A page server on this machine: answers every request with one status and body until disposed
	sealed class Page : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port; the real one is read back after Start.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly Task serving;
		public readonly string address;

		public Page(int status, string body)
		{
			listener.Start();
			address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
			// The reply is built once and sent for every request; Content-Length uses body.Length,
			// which matches the byte count because each ASCII character is one byte.
			byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " X\r\nContent-Type: text/html\r\nContent-Length: " + body.Length
				+ "\r\nConnection: close\r\n\r\n" + body);
			// Clients are served one at a time until Stop makes AcceptTcpClient throw; the catch
			// turns that into the end of the task.
			serving = Task.Run(() => {
				try {
					while (true) {
						using (TcpClient client = listener.AcceptTcpClient()) {
							// Bounds how long each Read waits on a client, in milliseconds.
							client.ReceiveTimeout = 2000;
							NetworkStream stream = client.GetStream();
							string request = "";
							byte[] buffer = new byte[1024];
							// Reads until the blank line that ends the request headers or until
							// Read returns 0 at the client's close; n starts at 1 only so the loop
							// is entered.
							for (int n = 1; n > 0 && !request.Contains("\r\n\r\n"); request += Encoding.ASCII.GetString(buffer, 0, n))
								n = stream.Read(buffer, 0, buffer.Length);
							// The same status and body go back whatever was requested.
							stream.Write(answer, 0, answer.Length);
						}
					}
				} catch (Exception) {
					// stopped
				}
			});
		}

		public void Dispose()
		{
			// Stopping the listener makes the pending accept throw, which ends the serving loop.
			listener.Stop();
			// Waits up to 2 s for the task to end, so the server is down before the test goes on.
			serving.Wait(2000);
		}
	}

	// Job 1
	[Fact]
	public void WinningAtTheDoorScoresTheRunAndLightsADiamondPerStar()
	{
		StartLevel("Scene_Stage1_Level2");
		MissFragments();
		WalkToDoor();

		// The win clip is the last one the music source played.
		Assert.Equal("Win", Music.played[Music.played.Count - 1]);
		float time = PlayerPrefs.GetFloat("Scene_Stage1_Level2BestTime");
		// The walk from the start to the door takes between 5 and 7 simulated seconds.
		Assert.InRange(time, 5f, 7f);
		// The timer shows mm:ss with whole seconds, e.g. 6.4 s shows 00:06.
		Assert.Equal("00:0" + (int)time, Text("Text_EndTime"));
		Assert.Equal(Text("Text_EndTime"), Text("Text_BestTime"));
		// Collected over the level's three fragments, and kills over the level's allowed 0.
		Assert.Equal("0 / 3", Text("Text_FinalFragments"));
		Assert.Equal("0 / 0", Text("Text_FinalMonsters"));
		// Only the missed fragment target is red.
		Assert.True(Red("Text_FinalFragments"));
		Assert.False(Red("Text_EndTime") || Red("Text_FinalMonsters"));
		// Time and monsters met: two stars, the first two diamonds stamped in and blue
		Assert.Equal(2, PlayerPrefs.GetInt("Scene_Stage1_Level2TotalStars"));
		// On a first win the whole two stars are added to the running total.
		Assert.Equal(2, PlayerPrefs.GetInt("AccumulatedStars"));
		Assert.Equal(2, BlueDiamonds());
		Assert.Equal("GreyFragment3", Sprite("Diamond3"));
		// tweenFactor 1 means the second diamond's stamp finished; the third's never started.
		Assert.Equal(1f, UI("Diamond2").GetComponent<TweenScale>().tweenFactor);
		Assert.Equal(0f, UI("Diamond3").GetComponent<TweenScale>().tweenFactor);
		// A win unlocks the next level of the stage.
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage1_Level3Unlocked"));
		// The feet alone end the level: one win counted
		Assert.Equal(1, PlayerPrefs.GetInt("WinNumber"));
	}

	[Fact]
	public void ThreeMetTargetsGiveThreeStarsAndAddOnlyTheGainOverTheStoredStars()
	{
		// Stored before entry: one star for this level, five in all, and a 100 s best time.
		PlayerPrefs.SetInt("Scene_Stage1_Level2TotalStars", 1);
		PlayerPrefs.SetInt("AccumulatedStars", 5);
		PlayerPrefs.SetFloat("Scene_Stage1_Level2BestTime", 100f);
		StartLevel("Scene_Stage1_Level2");
		// The walk collects the level's three fragments
		WalkToDoor();

		Assert.Equal("3 / 3", Text("Text_FinalFragments"));
		Assert.False(Red("Text_FinalFragments"));
		Assert.Equal(3, BlueDiamonds());
		Assert.Equal(3, PlayerPrefs.GetInt("Scene_Stage1_Level2TotalStars"));
		// Only the gain over the stored stars is added: 5 + (3 − 1) = 7.
		Assert.Equal(7, PlayerPrefs.GetInt("AccumulatedStars"));
		// A faster run replaces the stored best time
		Assert.Equal(Text("Text_EndTime"), Text("Text_BestTime"));
		Assert.True(PlayerPrefs.GetFloat("Scene_Stage1_Level2BestTime") < 10f);
	}

	[Fact]
	public void MissingEveryTargetStillGivesOneStarInRedAndKeepsTheFasterBestTime()
	{
		PlayerPrefs.SetInt("Scene_Stage1_Level3TotalStars", 2);
		PlayerPrefs.SetInt("AccumulatedStars", 2);
		// A stored 3.5 s is faster than any run can be.
		PlayerPrefs.SetFloat("Scene_Stage1_Level3BestTime", 3.5f);
		StartLevel("Scene_Stage1_Level3");
		// Slower than the 120 s target, and one kill more than the level's 0
		Engine.Run(125f);
		// Set directly on the manager, so no monster has to be placed.
		Level.monstersKilled = 1;
		MissFragments();
		WalkToDoor();

		// Past 120 s the timer shows 02:ss; the pattern takes 02:00 to 02:19.
		Assert.Matches("^02:[01][0-9]$", Text("Text_EndTime"));
		// 3.5 s shows as 00:03, the seconds truncated.
		Assert.Equal("00:03", Text("Text_BestTime"));
		Assert.Equal(3.5f, PlayerPrefs.GetFloat("Scene_Stage1_Level3BestTime"));
		Assert.Equal("1 / 0", Text("Text_FinalMonsters"));
		Assert.True(Red("Text_EndTime") && Red("Text_FinalFragments") && Red("Text_FinalMonsters"));
		// One star is given even with all three targets missed.
		Assert.Equal(1, BlueDiamonds());
		Assert.Equal("BlueFragment1", Sprite("Diamond1"));
		// Fewer stars than stored: nothing changes
		Assert.Equal(2, PlayerPrefs.GetInt("Scene_Stage1_Level3TotalStars"));
		// One star is below the stored two, so the level's stars and the total stay as they were.
		Assert.Equal(2, PlayerPrefs.GetInt("AccumulatedStars"));
	}

	[Fact]
	public void LevelFiveOpensTheBossAndTheBossWinCompletesTheStageAndNextGoesToTheMenu()
	{
		StartLevel("Scene_Stage2_Level5");
		WalkToDoor();
		// Level 5 unlocks the stage's boss, not a level 6.
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage2_LevelBossUnlocked"));
		Assert.Equal(0, PlayerPrefs.GetInt("Scene_Stage2_Level6Unlocked"));

		Tap("Button_WinNext");
		Until(() => Scene == "Scene_Stage2_LevelBoss");
		// One step lets the boss scene's objects start before winGame is called.
		Engine.Step();
		// The boss's death ends the level as the door does
		Level.winGame();
		Assert.Equal(1, PlayerPrefs.GetInt("Scene_Stage2Completed"));
		// Both wins count: the level 5 door and the boss.
		Assert.Equal(2, PlayerPrefs.GetInt("WinNumber"));
		// With ads switched off, Next goes straight to the menu instead of offering an ad.
		PlayerPrefs.SetInt("AdvertisementAllowed", 1);
		Tap("Button_WinNext");
		Until(() => Scene == "Scene_MainMenu");
	}

	// Job 2
	[Fact]
	public void WinAndLosePanelsRetryGoNextAndFadeToTheMenu()
	{
		// No ad offers in between
		PlayerPrefs.SetInt("AdvertisementAllowed", 1);
		StartLevel("Scene_Stage1_Level2");
		WalkToDoor();
		// Retry hides the win panel at once, before the reload.
		Tap("Button_WinRetry");
		Assert.False(UI("WinUI").activeSelf);
		Until(() => Scene == "Scene_Stage1_Level2" && Level.gameStart);
		WalkToDoor();
		Tap("Button_WinNext");
		// Next from level 2 loads level 3 of the same stage.
		Until(() => Scene == "Scene_Stage1_Level3" && Level.gameStart);

		Lose();
		Tap("Button_LoseRetry");
		Assert.False(UI("LoseUI").activeSelf);
		Until(() => Scene == "Scene_Stage1_Level3" && Level.gameStart);
		Lose();
		Tap("Button_LoseMainMenu");
		// After 0.4 s the old level is still active while the fader is more than 70 % opaque; the
		// menu loads only once the fade is done.
		Engine.Run(0.4f);
		Assert.Equal("Scene_Stage1_Level3", Scene);
		Assert.True(UI("Fader").GetComponent<Image>().color.a > 0.7f);
		Until(() => Scene == "Scene_MainMenu");

		StartLevel("Scene_Stage1_Level3");
		WalkToDoor();
		Tap("Button_WinMainMenu");
		Until(() => Scene == "Scene_MainMenu");
	}

	// Job 3
	[Fact]
	public void PauseStopsTimeWhileThePanelSlidesInAndItsButtonsPlayMuteReplayAndGoToTheMenu()
	{
		StartLevel("Scene_Stage1_Level2");
		Engine.Run(1.5f);
		Common.Click(GameObject.Find("Button_Pause"));
		// Pausing sets timeScale to 0, which freezes the level timer.
		Assert.Equal(0f, Time.timeScale);
		string timer = Text("Text_Timer");
		Engine.Run(2f);
		Assert.Equal(timer, Text("Text_Timer"));
		// The frame reaches x 640 during a run at timeScale 0, so its slide does not wait on
		// scaled time.
		Assert.Equal(640f, UI("Frame").transform.localPosition.x);
		Assert.True(Level.gamePause);

		Tap("Button_PausePlay");
		Engine.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(UI("PauseUI").activeSelf || Level.gamePause);
		// Resuming slides the frame back out to x 740.
		Assert.Equal(740f, UI("Frame").transform.localPosition.x);

		// A second pause slides the frame to the same place
		Common.Click(GameObject.Find("Button_Pause"));
		Engine.Run(0.5f);
		Assert.Equal(640f, UI("Frame").transform.localPosition.x);
		Tap("Button_PauseMute");
		// Mute sets the music volume to 0, swaps the button sprite and stores the string True.
		Assert.Equal(0f, Music.volume);
		Assert.Equal("Button_Mute", Sprite("Button_PauseMute"));
		Assert.Equal("True", PlayerPrefs.GetString("Mute"));

		// The reloaded level starts muted and shows so
		Tap("Button_PauseReplay");
		Until(() => Level.gameStart);
		Assert.Equal("Button_Mute", Sprite("Button_PauseMute"));
		Assert.Equal(0f, Music.volume);
		Tap("Button_PauseMute");
		// Unmuting brings the volume back to 0.4 and stores False.
		Assert.Equal(0.4f, Music.volume);
		Assert.Equal("Button_UnMute", Sprite("Button_PauseMute"));
		Assert.Equal("False", PlayerPrefs.GetString("Mute"));

		Common.Click(GameObject.Find("Button_Pause"));
		Tap("Button_PauseMenu");
		// The menu button puts timeScale back to 1 at once, before the scene changes.
		Assert.Equal(1f, Time.timeScale);
		Until(() => Scene == "Scene_MainMenu");
	}

	// Job 4
	[Fact]
	public void TheSecondWinOffersAnAdThatPaysThreeGemsOnlyWhenOnline()
	{
		StartLevel("Scene_Stage1_Level2");
		WalkToDoor();
		Tap("Button_WinNext");
		Until(() => Scene == "Scene_Stage1_Level3" && Level.gameStart);
		WalkToDoor();
		Tap("Button_WinNext");
		// The second win's Next opens the ad offer instead of loading level 4.
		Assert.True(UI("AdsUI").activeSelf);
		// The win count reads 0 again once the offer is shown.
		Assert.Equal(0, PlayerPrefs.GetInt("WinNumber"));

		// Offline: the check's address answers nothing
		Tap("Button_WatchAds");
		Assert.True(UI("AdsErrorUI").activeSelf && UI("Button_AdsErrorOK").activeSelf);
		Assert.Equal("PLEASE CHECK YOUR INTERNET CONNECTION!", Text("Text_AdsError"));
		Assert.Equal(0, PlayerPrefs.GetInt("coinAmount"));
		Tap("Button_AdsErrorOK");
		Assert.False(UI("AdsUI").activeSelf || UI("AdsErrorUI").activeSelf || UI("Text_AdsError").activeSelf);
		// After the error is dismissed the loading text stays shown for the next try.
		Assert.True(UI("Text_AdsLoading").activeSelf);

		// Online: a marked page on this machine
		Level.showAds();
		// The tap runs inside the using, while the server still answers; leaving the block stops
		// it.
		using (Page page = new Page(200, markedPage)) {
			Script_CheckInternet.address = page.address;
			Tap("Button_WatchAds");
		}
		Assert.Equal("3 GEMS AWARDED!", Text("Text_AdsError"));
		Assert.Equal(3, PlayerPrefs.GetInt("coinAmount"));
		Tap("Button_AdsErrorOK");

		// The offer took this press; the next one goes on
		Tap("Button_WinNext");
		Until(() => Scene == "Scene_Stage1_Level4");
	}

	[Fact]
	public void RemovingAdsFailsOnARefusingStoreAndAPaidPurchaseEndsTheOffers()
	{
		// With one win stored, this win brings the count to two, so Retry shows the offer over the
		// win panel.
		PlayerPrefs.SetInt("WinNumber", 1);
		StartLevel("Scene_Stage1_Level2");
		WalkToDoor();
		Tap("Button_WinRetry");
		Assert.True(UI("AdsUI").activeSelf);
		Assert.True(UI("WinUI").activeSelf);

		Tap("Button_RemoveAds");
		Assert.Equal("TRANSACTION FAILED! PLEASE CHECK YOUR INTERNET CONNECTION!", Text("Text_AdsError"));
		// A refused purchase leaves ads allowed, stored as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("AdvertisementAllowed"));
		Tap("Button_AdsErrorOK");

		UnityPurchasing.testStorePays = true;
		Level.showAds();
		Tap("Button_RemoveAds");
		Assert.True(UI("AdsErrorUI").activeSelf);
		Assert.Equal("TRANSACTION COMPLETE!", Text("Text_AdsError"));
		// A paid purchase stores 1 here, and with 1 no offer is shown again.
		Assert.Equal(1, PlayerPrefs.GetInt("AdvertisementAllowed"));
		Tap("Button_AdsErrorOK");

		// WinNumber 2 again, but no offer now
		PlayerPrefs.SetInt("WinNumber", 2);
		Tap("Button_WinRetry");
		Assert.False(UI("AdsUI").activeSelf);
		Until(() => Level.gameStart);
	}

	// Job 5
	[Fact]
	public void EnteringLevelsUnlocksTheirCharactersOnce()
	{
		int changes = 0;
		// Counts PlayerPrefs writes to keys ending in Unlocked, through the changed event.
		Action<string, object> count = (key, value) => { if (key.EndsWith("Unlocked")) changes++; };
		PlayerPrefs.changed += count;
		try {
			foreach (string scene in new[] { "Scene_Stage1_Level1", "Scene_Stage1_LevelBoss", "Scene_Stage2_LevelBoss", "Scene_Stage3_LevelBoss", "Scene_Stage4_LevelBoss" }) {
				SceneManager.LoadScene(scene);
				// One step lets each scene's start code run and write its unlock.
				Engine.Step();
			}
			// Five scenes, five writes: one character unlocked per scene.
			Assert.Equal(5, changes);
			foreach (string name in new[] { "Vanness", "Xena", "Anthony", "CikguNoodle", "Tiger" })
				Assert.Equal(1, PlayerPrefs.GetInt(name + "Unlocked"));

			// Entering again stores nothing
			SceneManager.LoadScene("Scene_Stage1_Level1");
			Engine.Step();
			SceneManager.LoadScene("Scene_Stage3_LevelBoss");
			Engine.Step();
			Assert.Equal(5, changes);
		} finally {
			// PlayerPrefs.changed is static, so the handler is removed even when an assert fails,
			// or it would keep counting in later tests.
			PlayerPrefs.changed -= count;
		}
	}

	// Job 6
	[Fact]
	public void TheInternetCheckPassesOnlyForAMarkedPageWithASuccessAnswer()
	{
		// Any 2xx answer, 299 too
		foreach (int status in new[] { 200, 299 }) {
			using (Page page = new Page(status, markedPage)) {
				Script_CheckInternet.address = page.address;
				// beginCheck returns its answer synchronously, while the server inside the using
				// still runs.
				Assert.True(Script_CheckInternet.beginCheck());
			}
		}
		// Another page (a login portal), the marker past the first 80 characters, an error answer
		foreach (Page page in new[] { new Page(200, "<html><body>Sign in to the network</body></html>"),
			new Page(200, new string(' ', 80) + markedPage), new Page(503, markedPage) }) {
			using (page) {
				Script_CheckInternet.address = page.address;
				Assert.False(Script_CheckInternet.beginCheck());
			}
		}
		// No answer at all: a stopped server's port
		Page gone = new Page(200, markedPage);
		// A disposed server's port accepts nothing, so the request fails outright.
		gone.Dispose();
		Script_CheckInternet.address = gone.address;
		Assert.False(Script_CheckInternet.beginCheck());
	}
}
