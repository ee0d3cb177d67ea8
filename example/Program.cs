using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		// Nothing here may reach outside this machine
		Script_CheckInternet.address = "http://127.0.0.1/";
		Scenes.RegisterAll();
		MainPath.Play(Console.WriteLine);
		return 0;
	}
}

/// <summary>
/// The main path as a user plays it: splash, video, title, tap, main menu, book 1, level 1, its
/// opening conversation, Ready and Go, walking right to the door, the win screen, Menu. The host
/// only steps frames and presses keys and buttons; it prints what a user would see.
/// The scenes must be registered (Scenes.RegisterAll). Throws when a step does not happen.
/// </summary>
public static class MainPath
{
	static Action<string> print;
	static string scene, fragments;

	public static void Play(Action<string> output)
	{
		print = output;
		scene = "";
		fragments = "(none)";
		shown.Clear();
		Action<string, object> prefsChanged = (key, value) => print("  PlayerPrefs " + key + " = " + Show(value));
		PlayerPrefs.changed += prefsChanged;
		try {
			Run();
		} finally {
			PlayerPrefs.changed -= prefsChanged;
		}
	}

	static void Run()
	{
		// Splash: the logos, then the video
		SceneManager.LoadScene("Scene_Splash");
		Poll();
		float start = Time.time;
		Until("the intro video", () => scene == "Scene_IntroVideo", 30f);
		print("  the logos showed for " + Seconds(Time.time - start));
		Until("the title", () => scene == "Scene_Start", 5f);

		// Title: a tap on start
		Engine.Run(1f);
		print("  tap on start");
		Common.Click(GameObject.Find("Button_Start"));
		Until("the main menu", () => scene == "Scene_MainMenu", 5f);

		// Main menu: book 1, then level 1
		Engine.Run(1f);
		print("  coins: " + Text("Coin"));
		print("  open book 1");
		Common.Click(GameObject.Find("Book1"));
		Engine.Run(1f);
		Levels();
		print("  play level 1");
		Common.Click(FindIn(GameObject.Find("LevelSelection"), "1"));
		Until("level 1", () => scene == "Scene_Stage1_Level1", 5f);

		// The opening conversation, read through
		Script_Conversation conversation = GameObject.Find("Conversation").GetComponent<Script_Conversation>();
		Script_LevelManager levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
		Until("the opening conversation", () => conversation.conversationOn, 5f);
		ReadConversation(conversation);

		// Ready and Go, then the controls tutorial, skipped
		WatchIntro(levelManager);
		Until("the controls tutorial", () => conversation.conversationOn && conversation.stopConversation, 5f);
		ShowLines(conversation);
		print("  skip");
		Common.Click(conversation.skipButton);
		Until("the tutorial to close", () => !conversation.conversationOn, 5f);

		// Walk right to the door; each tutorial on the way stops the walk and is read, and the fire
		// stone's asks for the fire form, whose own tutorial follows
		GameObject player = GameObject.Find("Player");
		GameObject winUI = GameObject.Find("Canvas").transform.Find("WinUI").gameObject;
		EventTrigger right = GameObject.Find("Button_Right").GetComponent<EventTrigger>();
		print("  hold right from x " + player.transform.position.x.ToString("F1", CultureInfo.InvariantCulture) + ", timer " + Text("Text_Timer"));
		right.OnPointerDown(new BaseEventData(EventSystem.current));
		while (true) {
			Until("the door", () => winUI.activeSelf || conversation.conversationOn, 30f);
			if (winUI.activeSelf)
				break;
			right.OnPointerUp(new BaseEventData(EventSystem.current));
			print("  a tutorial at x " + player.transform.position.x.ToString("F1", CultureInfo.InvariantCulture));
			ReadConversation(conversation);
			if (conversation.stopAllMovements) {
				Button fire = GameObject.Find("Button_FireMode").GetComponent<Button>();
				Until("the fire button", () => fire.interactable, 5f);
				print("  fire form");
				Common.Click(fire.gameObject);
				Until("the fire tutorial", () => conversation.conversationOn, 5f);
				ReadConversation(conversation);
			}
			right.OnPointerDown(new BaseEventData(EventSystem.current));
		}
		right.OnPointerUp(new BaseEventData(EventSystem.current));
		print("  reached the door at x " + player.transform.position.x.ToString("F1", CultureInfo.InvariantCulture) + ", timer " + Text("Text_Timer"));

		// The win screen
		Engine.Run(3f);
		print("  win screen: time " + Text("Text_EndTime") + Missed("Text_EndTime") + ", best time " + Text("Text_BestTime")
			+ ", fragments " + Text("Text_FinalFragments") + Missed("Text_FinalFragments") + ", monsters " + Text("Text_FinalMonsters") + Missed("Text_FinalMonsters"));
		int stars = 0;
		for (int i = 1; i <= 3; i++)
			if (GameObject.Find("Diamond" + i).GetComponent<Image>().sprite.name.StartsWith("Blue"))
				stars++;
		print("  stars: " + stars + " of 3 diamonds lit");

		// Menu
		print("  menu");
		GameObject.Find("Button_WinMainMenu").GetComponent<EventTrigger>().OnPointerClick(new BaseEventData(EventSystem.current));
		Until("the main menu", () => scene == "Scene_MainMenu", 5f);
		Engine.Run(1f);
		print("  open book 1");
		Common.Click(GameObject.Find("Book1"));
		Engine.Run(1f);
		Levels();
		print("  Scene_Stage1_Level2Unlocked " + PlayerPrefs.GetInt("Scene_Stage1_Level2Unlocked") + ", Scene_Stage1_Level1TotalStars "
			+ PlayerPrefs.GetInt("Scene_Stage1_Level1TotalStars") + ", AccumulatedStars " + PlayerPrefs.GetInt("AccumulatedStars"));
	}

	// The open book's level buttons as shown: locked or not, and the stars won
	static void Levels()
	{
		string line = "  levels:";
		foreach (string level in new[] { "1", "2", "3", "4", "5", "Boss" }) {
			GameObject button = FindIn(GameObject.Find("LevelSelection"), level);
			GameObject stars = FindIn(button, "Stars");
			line += " " + level + " " + button.GetComponent<Image>().sprite?.name + (stars != null ? " " + stars.GetComponent<Image>().sprite?.name : "") + ",";
		}
		print(line.TrimEnd(','));
	}

	// Reads a conversation through: each line is tapped once to show it whole, once to go on
	static void ReadConversation(Script_Conversation conversation)
	{
		while (true) {
			Until("a line", () => !conversation.conversationOn || conversation.stopConversation, 10f);
			if (!conversation.conversationOn)
				return;
			ShowLines(conversation);
			Common.Click(conversation.bg);
			Engine.Step();
		}
	}

	static Dictionary<Text, string> shown = new Dictionary<Text, string>();

	// Shows the line being typed whole (a tap), and prints the boxes' new lines
	static void ShowLines(Script_Conversation conversation)
	{
		if (conversation.animatingText) {
			Common.Click(conversation.bg);
			Engine.Step();
		}
		Line(conversation.chatBoxChat, conversation.chatBoxTextName.text);
		Line(conversation.redBoxChat, "??? :");
		Line(conversation.tutorialBoxChat, "TUTORIAL :");
	}

	static void Line(Text box, string speaker)
	{
		string before;
		shown.TryGetValue(box, out before);
		if (box.text != "" && box.text != before)
			print("  " + speaker + " " + box.text);
		shown[box] = box.text;
	}

	// The intro after the conversation: Ready and Go slide in, then the game starts
	static void WatchIntro(Script_LevelManager levelManager)
	{
		TweenPosition ready = GameObject.Find("Text_Ready").GetComponent<TweenPosition>();
		TweenPosition go = GameObject.Find("Text_Go").GetComponent<TweenPosition>();
		Until("Ready", () => ready.enabled, 5f);
		print("  " + ready.GetComponent<Text>().text);
		Until("Go", () => go.enabled, 5f);
		print("  " + go.GetComponent<Text>().text);
		Until("the game to start", () => levelManager.gameStart, 5f);
		int hearts = 0;
		foreach (Transform heart in GameObject.Find("Health").transform)
			if (heart.gameObject.activeSelf)
				hearts++;
		print("  the game starts: timer " + Text("Text_Timer") + ", " + hearts + " hearts, fragments " + Text("Text_Fragments"));
	}

	// Steps frames until the condition holds, printing each scene as it loads
	static void Until(string what, Func<bool> condition, float maxSeconds)
	{
		if (!Engine.RunUntil(() => { Poll(); return condition(); }, maxSeconds))
			throw new Exception("Main path: " + what + " did not come within " + maxSeconds + " s (scene " + scene + ")");
	}

	static void Poll()
	{
		string name = SceneManager.GetActiveScene().name;
		if (name != scene) {
			scene = name;
			print(name + " (at " + Seconds(Time.unscaledTime) + ")");
		}
		// Each fragment as the level's fragments UI counts it
		string count = Text("Text_Fragments");
		if (count != fragments && count != "(none)" && fragments != "(none)")
			print("  fragments " + count);
		fragments = count;
	}

	static GameObject FindIn(GameObject root, string name)
	{
		if (root == null)
			return null;
		foreach (Transform child in root.transform) {
			if (child.gameObject.name == name && child.gameObject.activeInHierarchy)
				return child.gameObject;
			GameObject found = FindIn(child.gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}

	static string Text(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && go.GetComponent<Text>() != null ? go.GetComponent<Text>().text : "(none)";
	}

	static string Missed(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && go.GetComponent<Text>().color == Color.red ? " (red: missed)" : "";
	}

	static string Seconds(float s)
	{
		return s.ToString("F1", CultureInfo.InvariantCulture) + " s";
	}

	static string Show(object value)
	{
		return value is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : value is string s ? "\"" + s + "\"" : value.ToString();
	}
}
