using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;

/// <summary>
/// The host's level scene: only the objects that a level's scripts look up by name or are wired
/// to, with the inspector values the scene gives them. Level 0 is the stage's boss level.
/// The level is laid out on one long ground: the player starts at x 0, the door stands at x 30.
/// </summary>
public static class LevelScene
{
	public const float doorX = 30f;
	// Kong Junior and the mud monster stand between their tutorial trigger (x 6) and the door
	public const float kongX = 25f, mudX = 20f;
	// Whether the levels hold their tutorial triggers; a test of something else may walk without them
	public static bool tutorials = true;

	public static void Build(int stage, int level)
	{
		Common.EnsurePersistentObjects();
		Prefabs.RegisterAll();

		string scene = "Scene_Stage" + stage + (level == 0 ? "_LevelBoss" : "_Level" + level);
		bool boss = level == 0;

		// World
		GameObject layout = new GameObject("LevelLayout");
		GameObject startingPoint = Obj("StartingPoint", layout, 0f, 0.5f);
		GameObject ground = Obj("Ground", layout, 45f, -1f);
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.AddComponent<BoxCollider2D>().size = new Vector2(110f, 1f);
		// The door ends a level; a boss level ends with its boss
		if (!boss) {
			GameObject door = Obj("Door", layout, doorX, 0.5f);
			door.AddComponent<Script_Door>();
			BoxCollider2D doorCollider = door.AddComponent<BoxCollider2D>();
			doorCollider.isTrigger = true;
			doorCollider.size = new Vector2(1f, 2f);
			// The level's three dimension fragments on the way, low enough for the player's feet
			for (int i = 0; i < 3; i++) {
				GameObject fragment = Fragment();
				fragment.transform.SetParent(layout.transform, false);
				fragment.transform.localPosition = new Vector3(9f + 6f * i, -0.2f, 0f);
			}
		}

		Script_PlayerController player = Player(layout, startingPoint);

		GameObject pointer = Obj("Pointer", null, 0f, 0f);
		pointer.AddComponent<SpriteRenderer>();

		GameObject cameraObject = Obj("Main Camera", null, 0f, 0.5f);
		cameraObject.transform.localPosition = new Vector3(0f, 0.5f, -10f);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>().orthographicSize = 5f;
		cameraObject.AddComponent<Script_CameraFunctions>();
		cameraObject.AddComponent<Script_Camera>();

		new GameObject("UnlockCharacters").AddComponent<Script_UnlockCharacters>();

		// UI
		GameObject canvas = new GameObject("Canvas");
		GameObject hud = Obj("HUD", canvas, 0f, 0f);
		Label("Text_Timer", hud, "00:00", 0f, 320f).gameObject.AddComponent<Script_TimerUI>();
		GameObject health = Obj("Health", hud, -560f, 320f);
		for (int i = 1; i <= 3; i++)
			Picture("Heart" + i, health, (i - 1) * 50f, 0f);
		health.AddComponent<Script_HealthUI>();
		GameObject fragmentsUI = Obj("FragmentsUI", hud, 520f, 320f);
		Picture("FragmentIcon", fragmentsUI, -60f, 0f);
		Label("Text_Fragments", fragmentsUI, "0 / 3", 0f, 0f);
		fragmentsUI.AddComponent<Script_FragmentsUI>();
		ClickButton("Button_Pause", hud, 600f, 320f);
		Slide(Label("Text_Checkpoint", hud, "CHECKPOINT!", 900f, 200f).gameObject, new Vector3(900f, 200f, 0f), new Vector3(0f, 200f, 0f), 0.5f);
		Slide(Label("Text_Hostage", hud, "HOSTAGE RESCUED!", 900f, 150f).gameObject, new Vector3(900f, 150f, 0f), new Vector3(0f, 150f, 0f), 0.5f);

		// Controls
		GameObject controls = Obj("Controls", canvas, 0f, 0f);
		TriggerButton("Button_Left", controls, -560f, -300f);
		TriggerButton("Button_Right", controls, -420f, -300f);
		TriggerButton("Button_Jump", controls, 560f, -300f);
		GameObject powerUps = Obj("PowerUps", controls, 420f, -300f);
		GameObject fireButton = PowerUpButton("Button_FireMode", powerUps, 80f);
		GameObject waterButton = stage >= 2 ? PowerUpButton("Button_WaterMode", powerUps, 142f) : null;
		if (stage >= 3)
			PowerUpButton("Button_WindMode", powerUps, 208f);
		Picture("Joystick", controls, 420f, -300f);
		GameObject fireShoot = ClickButton("Button_FireShoot", controls, 560f, -160f);
		fireShoot.AddComponent<AudioSource>();
		Script_Attack attack = fireShoot.AddComponent<Script_Attack>();
		fireShoot.GetComponent<Button>().onClick.AddListener(attack.shootProjectile);
		GameObject windFloat = TriggerButton("Button_WindFloat", controls, 560f, -160f).gameObject;
		windFloat.AddComponent<AudioSource>();
		Script_WindFloat floatScript = windFloat.AddComponent<Script_WindFloat>();
		Script_Canvas.AddEventTriggerListener(windFloat.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, d => floatScript.floatButtonHold());
		Script_Canvas.AddEventTriggerListener(windFloat.GetComponent<EventTrigger>(), EventTriggerType.PointerUp, d => floatScript.floatButtonReleased());
		ClickButton("Button_EarthPunch", controls, 560f, -160f);
		GameObject cooldown = Picture("Button_PowerUpCooldown", controls, 420f, -300f);
		cooldown.GetComponent<Image>().type = Image.Type.Filled;
		Script_PowerUpCooldown cooldownScript = cooldown.AddComponent<Script_PowerUpCooldown>();
		cooldownScript.powerUpButtonCooledDown = true;

		if (stage == 2 && level == 1)
			player.hidePowerModeButton = new GameObject[] { fireButton };
		else if (stage == 3 && level == 1)
			player.hidePowerModeButton = new GameObject[] { fireButton, waterButton };

		// Intro: the fader is enabled, so it fades the level in as the scene starts; Ready and Go slide in after it
		TweenAlpha fader = Picture("Fader", canvas, 0f, 0f).AddComponent<TweenAlpha>();
		fader.GetComponent<Image>().color = Color.black;
		fader.from = 1f;
		fader.to = 0f;
		fader.duration = 1f;
		Slide(Label("Text_Ready", canvas, "READY", 900f, 0f).gameObject, new Vector3(900f, 0f, 0f), Vector3.zero, 0.5f);
		Slide(Label("Text_Go", canvas, "GO!", 900f, 0f).gameObject, new Vector3(900f, 0f, 0f), Vector3.zero, 0.5f);

		Panels(canvas);
		Conversation(scene, stage, level, canvas, player);
		if (tutorials)
			Tutorials(scene, layout);

		// The level manager and the canvas script find the objects above by name (Awake, Start)
		GameObject container = new GameObject("ScriptContainer");
		Script_LevelManager levelManager = container.AddComponent<Script_LevelManager>();
		levelManager.currentLevelTimeTarget = boss ? 180f : 120f;
		// The built level holds no monsters but its boss, Kong Junior or the mud monster
		levelManager.currentLevelMonsterTarget = boss && stage <= 3 || scene == "Scene_Stage1_Level4" || scene == "Scene_Stage3_Level3" ? 1 : 0;
		levelManager.mute = Resources.Load<Sprite>("Art/UI/Button_Mute");
		levelManager.unMute = Resources.Load<Sprite>("Art/UI/Button_UnMute");
		for (int i = 1; i <= 3; i++)
			Common.SetField(levelManager, "blueFragment" + i, Resources.Load<Sprite>("Art/UI/BlueFragment" + i));
		container.AddComponent<Script_Canvas>();

		if (scene == "Scene_Stage1_Level4")
			KongJunior(layout);
		if (scene == "Scene_Stage3_Level3")
			MudMonster(layout);
		if (boss && stage == 1)
			Anthony(layout);
		else if (boss && stage == 2)
			CikguNoodle(layout);
		else if (boss && stage == 3)
			Tiger(layout);
		// Hostages that the player frees by standing on them
		if (scene == "Scene_Stage1_Level2")
			Hostage("Bepop", layout, 10f);
		else if (scene == "Scene_Stage2_Level4")
			Hostage("Mickey", layout, 12f);
	}

	static Script_PlayerController Player(GameObject layout, GameObject startingPoint)
	{
		GameObject go = Obj("Player", layout, 0f, 0.5f);
		go.tag = "Player";
		go.AddComponent<AudioSource>();
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = 3f;
		// Body, and the feet that the door, triggers and hostages look for
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.6f, 1.8f);
		box.offset = new Vector2(0f, -0.1f);
		EdgeCollider2D feet = go.AddComponent<EdgeCollider2D>();
		feet.points = new Vector2[] { new Vector2(-0.3f, -1f), new Vector2(0.3f, -1f) };

		GameObject groundCheck = Obj("GroundCheck", go, 0f, -1f);
		GameObject damageCheck = Obj("DamageCheck", go, 0f, 0f);
		damageCheck.tag = "Player";
		BoxCollider2D damageCollider = damageCheck.AddComponent<BoxCollider2D>();
		damageCollider.isTrigger = true;
		damageCollider.size = new Vector2(0.5f, 1.6f);
		damageCollider.offset = new Vector2(0f, -0.1f);
		damageCheck.AddComponent<Script_DamageCheck>();

		// The forms: only the normal one shows at the start
		GameObject normal = Form("Normal", go, true);
		GameObject fire = Form("Fire", go, false);
		GameObject water = Form("Water", go, false);
		GameObject wind = Form("Wind", go, false);

		Script_PlayerController player = go.AddComponent<Script_PlayerController>();
		player.startingPoint = startingPoint;
		player.normalMode = normal;
		player.fireMode = fire;
		player.waterMode = water;
		player.windMode = wind;
		player.moveSpeed = 5f;
		player.jumpHeight = 12f;
		player.firingRate = 0.3f;
		player.groundCheck = groundCheck.transform;
		player.groundCheckRadius = 0.2f;
		player.whatIsGround = LayerMask.GetMask("Ground");
		player.isAbovePlatform = true;
		player.hidePowerModeButton = new GameObject[0];
		foreach (string effect in new[] { "fireAimingEffect", "fireTransformingEffect", "fireRevertingEffect",
			"waterAimingEffect", "waterTransformingEffect", "waterRevertingEffect", "windTransformingEffect", "windRevertingEffect" }) {
			ParticleSystem particles = Obj(char.ToUpper(effect[0]) + effect.Substring(1), go, 0f, 0f).AddComponent<ParticleSystem>();
			particles.duration = effect.Contains("Aiming") ? 1f : 0.6f;
			particles.loop = effect.Contains("Aiming");
			Common.SetField(player, effect, particles);
		}
		return player;
	}

	// A form of the player: its skeleton and the animator controller of the player's parameters
	static GameObject Form(string name, GameObject player, bool active)
	{
		GameObject go = Obj(name, player, 0f, 0f);
		Animator animator = go.AddComponent<Animator>();
		animator.AddState("idle", 1f, true);
		animator.AddState("run", 0.6f, true);
		animator.AddState("jump", 0.8f);
		animator.AddState("float", 1f, true);
		animator.AddState("attacked", 0.6f);
		animator.AddState("aim", 1f, true);
		animator.AddState("revert", 1.5f);
		animator.AddState("shoot", 0.3f);
		animator.AddTransition("Moving", "run");
		animator.AddTransition("Moving", false, "idle");
		animator.AddTransition("Jumping", "jump");
		animator.AddTransition("Jumping", false, "idle");
		animator.AddTransition("Float", "float");
		animator.AddTransition("Float", false, "jump");
		animator.AddTransition("Attacked", "attacked");
		animator.AddTransition("Aiming", "aim");
		animator.AddTransition("Aiming", false, "idle");
		animator.AddTransition("TransformRevert", "revert");
		animator.AddTransition("TransformRevert", false, "idle");
		animator.AddTransition("Shooting", "shoot");
		go.AddComponent<SkeletonAnimator>();
		go.SetActive(active);
		return go;
	}

	// Pause, win, lose, continue, error and ads panels: each is found while active, then hidden
	static void Panels(GameObject canvas)
	{
		GameObject pause = Obj("PauseUI", canvas, 0f, 0f);
		GameObject pauseFrame = Obj("Frame", pause, 740f, 0f);
		// from.x 0: Script_LevelManager.pauseGame takes the frame's rest position on the first pause
		Slide(pauseFrame, Vector3.zero, Vector3.zero, 0.2f);
		TriggerButton("Button_PauseMute", pauseFrame, 0f, 120f);
		TriggerButton("Button_PauseReplay", pauseFrame, 0f, 40f);
		TriggerButton("Button_PauseMenu", pauseFrame, 0f, -40f);
		TriggerButton("Button_PausePlay", pauseFrame, 0f, -120f);

		GameObject win = Obj("WinUI", canvas, 0f, 0f);
		GameObject winFrame = Pop(Obj("WinFrame", win, 0f, 0f));
		Label("Text_WinTitle", winFrame, "LEVEL COMPLETE!", 0f, 220f);
		for (int i = 1; i <= 3; i++) {
			GameObject diamond = Picture("Diamond" + i, winFrame, (i - 2) * 120f, 120f);
			diamond.GetComponent<Image>().sprite = Resources.Load<Sprite>("Art/UI/GreyFragment" + i);
			TweenScale stamp = diamond.AddComponent<TweenScale>();
			stamp.from = new Vector3(2f, 2f, 1f);
			stamp.to = Vector3.one;
			stamp.duration = 0.3f;
			stamp.enabled = false;
		}
		Label("Text_EndTime", winFrame, "00:00", 120f, 20f);
		Label("Text_BestTime", winFrame, "00:00", 120f, -30f);
		Label("Text_FinalFragments", winFrame, "0 / 3", 120f, -80f);
		Label("Text_FinalMonsters", winFrame, "0 / 0", 120f, -130f);
		TriggerButton("Button_WinMainMenu", winFrame, -150f, -220f);
		TriggerButton("Button_WinRetry", winFrame, 0f, -220f);
		TriggerButton("Button_WinNext", winFrame, 150f, -220f);

		GameObject lose = Obj("LoseUI", canvas, 0f, 0f);
		GameObject loseFrame = Pop(Obj("LoseFrame", lose, 0f, 0f));
		Label("Text_LoseTitle", loseFrame, "LEVEL FAILED!", 0f, 120f);
		TriggerButton("Button_LoseMainMenu", loseFrame, -100f, -120f);
		TriggerButton("Button_LoseRetry", loseFrame, 100f, -120f);

		GameObject continuePanel = Obj("ContinueUI", canvas, 0f, 0f);
		GameObject continueFrame = Pop(Obj("ContinueFrame", continuePanel, 0f, 0f));
		Label("Text_Continue", continueFrame, "CONTINUE? (1 GEM)", 0f, 80f);
		TriggerButton("Button_ContinueYes", continueFrame, -100f, -80f);
		TriggerButton("Button_ContinueNo", continueFrame, 100f, -80f);

		GameObject error = Obj("ErrorUI", canvas, 0f, 0f);
		GameObject errorFrame = Pop(Obj("ErrorFrame", error, 0f, 0f));
		Label("Text_Error", errorFrame, "NOT ENOUGH GEMS!", 0f, 60f);
		TriggerButton("Button_ErrorOK", errorFrame, 0f, -80f);

		GameObject ads = Obj("AdsUI", canvas, 0f, 0f);
		GameObject adsFrame = Pop(Obj("AdsFrame", ads, 0f, 0f));
		Label("Text_Ads", adsFrame, "WATCH AN AD FOR 3 GEMS?", 0f, 80f);
		TriggerButton("Button_WatchAds", adsFrame, -100f, -80f);
		TriggerButton("Button_RemoveAds", adsFrame, 100f, -80f);

		GameObject adsError = Obj("AdsErrorUI", canvas, 0f, 0f);
		GameObject adsErrorFrame = Pop(Obj("AdsErrorUIFrame", adsError, 0f, 0f));
		Label("Text_AdsLoading", adsErrorFrame, "LOADING...", 0f, 40f);
		Label("Text_AdsError", adsErrorFrame, "", 0f, 40f);
		TriggerButton("Button_AdsErrorOK", adsErrorFrame, 0f, -80f);
	}

	static void Conversation(string scene, int stage, int level, GameObject canvas, Script_PlayerController player)
	{
		GameObject go = Obj("Conversation", canvas, 0f, 0f);
		Script_Conversation conversation = go.AddComponent<Script_Conversation>();
		// The story opens these levels; the other levels' conversations come from triggers and Go
		conversation.startWithConversation = scene == "Scene_Stage1_Level1" || scene == "Scene_Stage3_Level1" || level == 0 && stage <= 3;
		conversation.player = player.gameObject;
		conversation.playerController = player;

		// The dark background; a tap on it goes to the next line
		GameObject bg = Picture("ConversationBG", go, 0f, 0f);
		bg.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		conversation.bg = bg;
		conversation.bgTweenAlpha = Fade(bg, 0f, 0.7f, 0.3f);
		bg.AddComponent<Button>().onClick.AddListener(conversation.nextConversation);
		bg.SetActive(false);

		GameObject character1 = Picture("Character1", go, -400f, 0f);
		character1.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		conversation.character1 = character1.GetComponent<Image>();
		conversation.character1TweenAlpha = Fade(character1, 0f, 1f, 0.3f);
		GameObject character2 = Picture("Character2", go, 400f, 0f);
		character2.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		conversation.character2 = character2.GetComponent<Image>();
		conversation.character2TweenAlpha = Fade(character2, 0f, 1f, 0.3f);

		GameObject chatBox = Box("ChatBox", go, -200f);
		conversation.chatBox = chatBox.GetComponent<TweenScale>();
		conversation.chatBoxTextName = Label("Text_ChatBoxName", chatBox, "", -300f, 60f);
		conversation.chatBoxChat = Label("Text_ChatBoxChat", chatBox, "", 0f, 0f);
		conversation.chatBoxPointer = Picture("ChatBoxPointer", chatBox, 380f, -60f);
		conversation.chatBoxPointer.SetActive(false);

		GameObject redBox = Box("RedBox", go, 200f);
		conversation.redBox = redBox.GetComponent<TweenScale>();
		conversation.redBoxChat = Label("Text_RedBoxChat", redBox, "", 0f, 0f);
		conversation.redBoxPointer = Picture("RedBoxPointer", redBox, 380f, -60f);
		conversation.redBoxPointer.SetActive(false);

		GameObject tutorialBox = Box("TutorialBox", go, 0f);
		conversation.tutorialBox = tutorialBox.GetComponent<TweenScale>();
		conversation.tutorialBoxChat = Label("Text_TutorialBoxChat", tutorialBox, "", 0f, 0f);
		conversation.tutorialBoxPointer = Picture("TutorialBoxPointer", tutorialBox, 380f, -60f);
		conversation.tutorialBoxPointer.SetActive(false);
		conversation.pointer = conversation.chatBoxPointer;

		GameObject skip = ClickButton("Button_Skip", go, 560f, 320f);
		skip.GetComponent<Button>().onClick.AddListener(conversation.skipConversation);
		skip.SetActive(false);
		conversation.skipButton = skip;

		// Fingers point at the controls; Script_Conversation finds and hides them in Awake
		Picture("FingerDirection", go, -490f, -220f);
		Picture("FingerJump", go, 560f, -220f);
		Picture("FingerPowerUp", go, 420f, -220f);
		Picture("FingerAttack", go, 560f, -80f);
		Picture("FingerAim", go, 420f, -220f);
	}

	// The tutorial triggers on the way to the door, in the order the level's conversations come:
	// each starts the next one once; a stone (its name holds "Stone") also plays its sound
	static void Tutorials(string scene, GameObject layout)
	{
		string[] triggers;
		switch (scene) {
		case "Scene_Stage1_Level1": triggers = new[] { "Tutorial_Fragment", "FireStone", "Tutorial_Monster", "Tutorial_Gate" }; break;
		case "Scene_Stage1_Level2": triggers = new[] { "Tutorial_Bepop", "Tutorial_MonkeyStatue" }; break;
		case "Scene_Stage1_Level3": triggers = new[] { "Tutorial_FirePlatform" }; break;
		case "Scene_Stage1_Level4": triggers = new[] { "Tutorial_KongJunior", "Tutorial_JumpDown", "Tutorial_Statues" }; break;
		case "Scene_Stage2_Level1": triggers = new[] { "WaterStone", "Tutorial_Shrinkgrow" }; break;
		case "Scene_Stage2_Level3": triggers = new[] { "Tutorial_Waterwheel" }; break;
		case "Scene_Stage2_Level4": triggers = new[] { "Tutorial_Hostages" }; break;
		case "Scene_Stage3_Level1": triggers = new[] { "WindStone" }; break;
		case "Scene_Stage3_Level3": triggers = new[] { "Tutorial_MudMonster" }; break;
		default: return;
		}
		for (int i = 0; i < triggers.Length; i++) {
			GameObject go = Obj(triggers[i], layout, 6f * (i + 1), 0.5f);
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(1f, 4f);
			if (triggers[i].Contains("Stone")) {
				go.AddComponent<AudioSource>();
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<Script_ElementStone>();
			}
			go.AddComponent<Script_TriggerTutorial>();
		}
	}

	// Monsters and bosses

	// A monster's animator child with the states its script waits for
	static Animator MonsterAnimator(GameObject monster, float burnedLength)
	{
		GameObject body = Obj(monster.name + "Body", monster, 0f, 0f);
		Animator animator = body.AddComponent<Animator>();
		animator.AddState("idle", 1f, true);
		animator.AddState("walk", 1f, true);
		animator.AddState("attack", 1f);
		animator.AddState("burned", burnedLength);
		animator.AddTransition("Walking", "walk");
		animator.AddTransition("walk", "Walking", false, "idle");
		animator.AddTransition("Attack", "attack");
		animator.AddTransition("Attack", false, "idle");
		animator.AddTransition("Burned", "burned");
		body.AddComponent<SkeletonAnimator>();
		return animator;
	}

	static BoxCollider2D Solid(GameObject go, float width, float height)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	static void KongJunior(GameObject layout)
	{
		// Before the door: the level's first conversation (a trigger) lets him loose
		GameObject kong = Obj("KongJunior", layout, kongX, 0.5f);
		kong.tag = "PlantMonster";
		kong.AddComponent<AudioSource>();
		// Moved by his script; the body lets his collider meet the edge triggers
		kong.AddComponent<Rigidbody2D>().isKinematic = true;
		Solid(kong, 1.2f, 2f);
		MonsterAnimator(kong, 1f);
		GameObject damager = Obj("Damager", kong, -1f, 0f);
		damager.tag = "Damager";
		BoxCollider2D damagerCollider = Solid(damager, 1f, 1f);
		damagerCollider.isTrigger = true;
		damagerCollider.enabled = false;
		Obj("LeftEdge", layout, kongX - 3f, 0.5f).AddComponent<BoxCollider2D>().isTrigger = true;
		Obj("RightEdge", layout, kongX + 3f, 0.5f).AddComponent<BoxCollider2D>().isTrigger = true;
		Script_KongJunior script = kong.AddComponent<Script_KongJunior>();
		Common.SetField(script, "damagerBoxCollider", damagerCollider);
	}

	static void MudMonster(GameObject layout)
	{
		GameObject home = Obj("MonsterStartingPoint", layout, mudX, 0.5f);
		// Walking back, the monster stops when it meets this trigger
		Solid(home, 0.5f, 2f).isTrigger = true;
		GameObject mud = Obj("MudMonster", layout, mudX, 0.5f);
		mud.tag = "FireMonster";
		mud.AddComponent<AudioSource>();
		mud.AddComponent<Rigidbody2D>().gravityScale = 3f;
		Solid(mud, 1.4f, 2f);
		SkeletonAnimation skeleton = Obj("MudMonsterBody", mud, 0f, 0f).AddComponent<SkeletonAnimation>();
		skeleton.skeleton.data.AddAnimation("died", 2f);
		Script_MudMonster script = mud.AddComponent<Script_MudMonster>();
		script.startingPoint = home;
		script.moveSpeed = 1.3f;
	}

	// A hostage that its boss releases
	static Script_Hostage Hostage(string name, GameObject layout, float x)
	{
		GameObject go = Obj(name, layout, x, 0.5f);
		go.AddComponent<AudioSource>();
		BoxCollider2D box = Solid(go, 1f, 2f);
		box.isTrigger = true;
		SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
		skeleton.skeleton.data.AddAnimation("releasing", 1f);
		Script_Hostage hostage = go.AddComponent<Script_Hostage>();
		GameObject circleBG = Obj("LoadingCircleBG", go, 0f, 1.5f);
		circleBG.AddComponent<SpriteRenderer>();
		circleBG.SetActive(false);
		GameObject circle = Obj("LoadingCircle", go, 0f, 1.5f);
		circle.AddComponent<Image>().type = Image.Type.Filled;
		circle.SetActive(false);
		hostage.loadingCircle = circle;
		hostage.loadingCircleBG = circleBG;
		return hostage;
	}

	static void Anthony(GameObject layout)
	{
		GameObject anthony = Obj("Anthony", layout, 22f, 1f);
		anthony.AddComponent<AudioSource>();
		Solid(anthony, 1.6f, 3f);
		Boss(anthony, "Anthony", ("Idle", 1f), ("Damage", 1f), ("Dead", 2f));
		Script_Anthony script = anthony.AddComponent<Script_Anthony>();
		// His shield: plant minions between him and the player
		script.minions = new GameObject[3];
		for (int i = 0; i < 3; i++)
			script.minions[i] = BossTreant("BossTreant" + (i + 1), layout, 10f + i * 3f);
		script.fragment = Engine.MakePrefab(Fragment());
		script.froggy = Hostage("Froggy", layout, 26f);
	}

	static GameObject BossTreant(string name, GameObject layout, float x)
	{
		GameObject treant = Obj(name, layout, x, 0.5f);
		treant.tag = "PlantMonster";
		treant.AddComponent<AudioSource>();
		Solid(treant, 1.2f, 2f);
		MonsterAnimator(treant, 1f);
		ParticleSystem hit = Obj("Hit", treant, 0f, 0f).AddComponent<ParticleSystem>();
		hit.duration = 0.5f;
		GameObject range = Obj("Range", treant, 0f, 0f);
		BoxCollider2D reach = Solid(range, 3f, 2f);
		reach.isTrigger = true;
		range.AddComponent<Script_MonsterRange>();
		treant.AddComponent<Script_BossTreant>();
		return treant;
	}

	// A boss's skeleton child "<name>Body" with the lengths of the animations his script waits for
	static GameObject Boss(GameObject boss, string name, params (string, float)[] animations)
	{
		GameObject body = Obj(name + "Body", boss, 0f, 0f);
		SkeletonAnimation skeleton = body.AddComponent<SkeletonAnimation>();
		foreach ((string, float) animation in animations)
			skeleton.skeleton.data.AddAnimation(animation.Item1, animation.Item2);
		return body;
	}

	static void CikguNoodle(GameObject layout)
	{
		Obj("PointA", layout, 20f, 1f);
		Obj("PointB", layout, 12f, 1f);
		Obj("PointC", layout, 26f, 1f);
		ParticleSystem rain = Obj("CFXM3_FireRain", layout, 20f, 8f).AddComponent<ParticleSystem>();
		rain.loop = true;
		GameObject skies = Obj("FierySkies", layout, 20f, 3f);
		skies.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		Fade(skies, 0f, 1f, 2f);

		GameObject noodle = Obj("CikguNoodle", layout, 20f, 1f);
		noodle.tag = "FireMonster";
		noodle.AddComponent<AudioSource>();
		Solid(noodle, 1.6f, 3f);
		GameObject body = Boss(noodle, "CikguNoodle", ("Idle", 1f), ("Idle(angry mode)", 1f), ("Attack", 1f), ("Attack(angry mode)", 1f),
			("Dash(loop)", 0.5f), ("Dash(angry mode loop)", 0.5f), ("Dash(stop)", 0.5f), ("Dash(angry mode stop)", 0.5f),
			("Damage", 1f), ("Damage(angry mode)", 1f), ("Power up", 2f), ("Dead", 2f));
		ParticleSystem fire = Obj("CFXM3_Fireball_A", body, 0f, 0f).AddComponent<ParticleSystem>();
		fire.loop = true;
		Script_CikguNoodle script = noodle.AddComponent<Script_CikguNoodle>();
		script.fragment = Engine.MakePrefab(Fragment());
		script.siKosong = Hostage("Si Kosong", layout, 27f);
	}

	// A dimension fragment, as the boss drops it
	static GameObject Fragment()
	{
		GameObject go = new GameObject("DimensionFragment");
		go.tag = "Fragment";
		go.AddComponent<AudioSource>();
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(0.8f, 0.8f);
		GameObject animation = Common.Child(go, "FragmentAnimation");
		animation.AddComponent<SpriteRenderer>();
		Common.Child(animation, "GlowEffect").AddComponent<ParticleSystem>().loop = true;
		go.AddComponent<Script_DimensionFragment>();
		return go;
	}

	static void Tiger(GameObject layout)
	{
		GameObject tiger = Obj("Tiger", layout, 20f, 1f);
		tiger.AddComponent<AudioSource>();
		Solid(tiger, 2f, 2.5f);
		Boss(tiger, "Tiger", ("Idle", 1f), ("Damage", 1f), ("Mud armour", 2f), ("Dead", 2f));
		Script_Tiger script = tiger.AddComponent<Script_Tiger>();
		script.fragment = Engine.MakePrefab(Fragment());
		script.aditas = Hostage("Aditas", layout, 26f);
	}

	// UI and object helpers

	static GameObject Obj(string name, GameObject parent, float x, float y)
	{
		GameObject go = parent != null ? Common.Child(parent, name) : new GameObject(name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static GameObject Picture(string name, GameObject parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<Image>().sprite = Resources.Load<Sprite>("Art/UI/" + name);
		return go;
	}

	static Text Label(string name, GameObject parent, string text, float x, float y)
	{
		Text label = Obj(name, parent, x, y).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject ClickButton(string name, GameObject parent, float x, float y)
	{
		GameObject go = Picture(name, parent, x, y);
		go.AddComponent<Button>();
		return go;
	}

	static EventTrigger TriggerButton(string name, GameObject parent, float x, float y)
	{
		return Picture(name, parent, x, y).AddComponent<EventTrigger>();
	}

	// A power-up button slides up out of the PowerUps holder; the menu enables it once shown
	static GameObject PowerUpButton(string name, GameObject powerUps, float y)
	{
		GameObject go = ClickButton(name, powerUps, 0f, 0f);
		go.GetComponent<Button>().interactable = false;
		Slide(go, Vector3.zero, new Vector3(0f, y, 0f), 0.3f);
		return go;
	}

	// Tweens the scene starts disabled
	static TweenPosition Slide(GameObject go, Vector3 from, Vector3 to, float duration)
	{
		TweenPosition tween = go.AddComponent<TweenPosition>();
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	static TweenAlpha Fade(GameObject go, float from, float to, float duration)
	{
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.from = from;
		tween.to = to;
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	// A panel frame that pops up from nothing
	static GameObject Pop(GameObject frame)
	{
		frame.transform.localScale = Vector3.zero;
		TweenScale tween = frame.AddComponent<TweenScale>();
		tween.from = Vector3.zero;
		tween.to = Vector3.one;
		tween.duration = 0.3f;
		tween.enabled = false;
		frame.AddComponent<Image>();
		return frame;
	}

	static GameObject Box(string name, GameObject parent, float y)
	{
		return Pop(Obj(name, parent, 0f, y));
	}
}
