/*
 * Builds the game's four scenes in code: Register maps each scene name to a builder that
 * Engine.Load runs. Builders make named objects with Obj, attach scripts with Add, which hands its
 * name and value pairs to Set for reflection, and wire buttons to script methods through Button.
 * Common gives each scene its camera, event system and level changer, and AdManager adds the ad
 * scripts to every scene but Splash. Object names matter beyond display, since typed commands and
 * some button actions find objects by name.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The game's four scenes, built in code with what the scripts look up or are wired to. Private
/// [SerializeField] fields are set by reflection, as Unity fills them from a scene.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The body colours of the shop and the round, more than there are runners.
	/// </summary>
	public static readonly Color[] Colours =
	{
		new(1, 1, 1), new(1, 0, 0), new(0, 0, 1), new(0, 1, 0), new(1, 1, 0), new(1, 0, 1), new(0, 1, 1), new(1, 0.5f, 0),
	};

	/// <summary>
	/// Load calls the builder anew on each visit, so a scene always starts from fresh objects; the
	/// keys must match the names passed to LoadScene, such as the "Main Menu" given to SkipScene.
	/// </summary>
	public static void Register()
	{
		Engine.scenes["Splash"] = Splash;
		Engine.scenes["Main Menu"] = MainMenu;
		Engine.scenes["Game Scene"] = GameScene;
		Engine.scenes["Wheel"] = Wheel;
	}

	static void Splash()
	{
		Common();
		var splash = Obj("Splash");
		Add<SplashScreenScript>(splash, "SkipScene", "Main Menu");
		var ad = Add<SplashAd>(splash, "GoogleURL", "https://play.google.com/store/apps/details?id=com.example.ad",
			"AmazonURL", "https://www.amazon.com/gp/mas/dl/android?p=com.example.ad", "IOSURL", "https://apps.apple.com/app/id0000000000");
		Button("Button Open Ad", splash, ad.OpenAd);
		Button("Button Skip", splash, ad.NextScene);
	}

	static void MainMenu()
	{
		Common();
		AdManager();
		// The managers are made before the panels so the button listeners below can bind to their
		// methods; the fields that need the panels are filled in afterwards with Set.
		var unlock = Add<UnlockManager>(Obj("Unlock Manager"));
		var menu = Add<MainMenuManager>(Obj("Main Menu Manager"));
		menu.gameObject.AddComponent<AudioSource>();
		var options = Add<OptionsManager>(Obj("Options Manager"));
		Add<UnityIAP>(Obj("Store Manager"));
		Avatar(Obj("Turntable"));

		var canvas = Obj("Canvas");
		var main = Obj("Panel Main", canvas);
		var play = Button("Play", main, () => Fade("Game Scene"));
		Button("Colours", main, menu.ShowPanelColours);
		Button("Hats", main, menu.ShowPanelHat);
		Button("Options", main, menu.ShowPanelOptions);
		Button("Button No Ads", main, menu.RemoveAds);
		Button("Restore", main, menu.RestorePurchase);
		var gems = Label("Label Gems", main);

		var colour = Obj("Panel Colour", canvas);
		for (int i = 0; i < Colours.Length; i++)
		{
			// A copy is made on each pass because the lambda would otherwise share the loop's i,
			// and every colour button would pass 8, the value i holds when the loop ends.
			int number = i;
			var button = Button("Button Colour " + number, colour, () => unlock.SelectColourClicked(number));
			Add<ColourButton>(button, "myNumber", number, "imageLock", Image("Lock " + number, button, "lock").gameObject);
		}
		Button("Back", colour, menu.ShowPanelMain);

		var hat = Obj("Panel Hat", canvas);
		Button("Hat Previous", hat, unlock.PreviousHat);
		var next = Button("Hat Next", hat, unlock.NextHat);
		var choose = Label("Label Choose", Button("Hat Choose", hat, unlock.SelectHat));
		Button("Back", hat, menu.ShowPanelMain);
		Set(unlock, "colourList", Colours, "imageLock", Image("Hat Lock", hat, "lock").gameObject,
			"labelGemCostHat", Label("Label Hat Cost", hat), "labelChooseHat", choose);

		var panelOptions = Obj("Panel Options", canvas);
		options.labelAudio = Label("Label Audio", Button("Audio", panelOptions, options.ToggleAudio));
		options.labelControls = Label("Label Controls", Button("Controls", panelOptions, options.ToggleControls));
		Button("Back", panelOptions, menu.ShowPanelMain);

		// The colour panel's first child is "Button Colour 0", because the loop adds its buttons
		// in order before Back; the clips are bare AudioClips that carry only a name.
		Set(menu, "panelMain", main, "panelColour", colour, "panelHat", hat, "panelOptions", panelOptions,
			"firstButtonMain", play, "firstButtonColour", colour.transform.GetChild(0).gameObject, "firstButtonHat", next,
			"audioError", Clip("error"), "audioUnlock", Clip("unlock"), "labelTotalGems", gems);
	}

	static void GameScene()
	{
		// Common returns the camera so this scene can raise it to (0, 8, -6) and add its own
		// scripts to it.
		var camera = Common();
		camera.transform.position = new Vector3(0, 8, -6);
		Add<FollowPlayer>(camera, "offSet", new Vector3(0, 0, -6));
		Add<FOVZoom>(camera);
		Add<ScreenShotter>(camera);
		var sight = Add<ClearSight>(camera);
		AdManager();
		// The follower is built and taken out of the scene list at once, so it never wakes or
		// updates and serves only as the template handed to GameManager.
		Add<GameManager>(Obj("Game Manager"), "followerPrefab", Follower(), "Colours", Colours);
		var sound = Obj("Sound Manager");
		sound.AddComponent<AudioSource>();
		Add<SoundManager>(sound, "followerGain", Clip("gain"), "followerLose", Clip("lose"), "countdownTick", Clip("tick"));
		var ui = Add<UIManager>(Obj("UI Manager"));

		var canvas = Obj("Canvas");
		var game = Obj("Game UI", canvas);
		var pause = Obj("Menu", canvas);
		// Looked up by name at click time, so the name must stay equal to the "Game Manager"
		// object made above; Spin Ad depends on AdManager's object name in the same way.
		var resume = Button("Resume", pause, () => GameObject.Find("Game Manager").GetComponent<GameManager>().ToggleMenu());
		Button("Main Menu", pause, () => Fade("Main Menu"));
		var over = Obj("Game Over", canvas);
		var again = Button("Again", over, ui.Again);
		Button("Spin Ad", over, () => GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowRewardAd());
		Set(ui, "labelTime", Label("Label Time", game), "labelScore", Label("Label Score", game), "labelPlace", Label("Label Place", game),
			"panelGameUI", game, "panelMenu", pause, "panelGameOver", over,
			"labelScoreTotal", Label("Label Score Total", over), "labelScoreBest", Label("Label Score Best", over),
			"labelScoreAverage", Label("Label Score Average", over), "labelPlaceFinal", Label("Label Place Final", over),
			"firstButtonMenu", resume, "firstButtonGameOver", again, "canvas", canvas);

		// The name "Player" makes this runner the controllable one and leaves it without a
		// NavMeshAgent; it stands at the origin.
		sight.target = Runner("Player", new Vector3(0, 0, 0)).transform;
		for (int i = 1; i <= 3; i++)
		{
			// i = 1, 2, 3 gives x = -8, 0 and 8, all at z = 16.
			var runner = Runner("Runner " + i, new Vector3(i * 8 - 16, 0, 16));
			var indicator = Obj("Indicator " + i, game);
			var container = Obj("Indicator " + i + " Box", indicator);
			Add<Indicator>(indicator, "target", runner.transform, "container", container,
				"colourCircle", Image("Indicator " + i + " Colour", container, "circle"), "labelScore", Label("Indicator " + i + " Score", container));
		}

		// A 100 x 1 x 100 collider centred at y = -0.6 puts the ground's top face at y = -0.1.
		Box(Obj("Ground"), new Vector3(0, -0.6f, 0), new Vector3(100, 1, 100));
		// One wall 14 wide at z = -3 and two side walls at x = 15 and x = -15 covering z 5 to 15,
		// each reaching from y = 0 to 5.
		foreach (var (at, size) in new[] { (new Vector3(0, 2.5f, -3), new Vector3(14, 5, 1)), (new Vector3(15, 2.5f, 10), new Vector3(1, 5, 10)), (new Vector3(-15, 2.5f, 10), new Vector3(1, 5, 10)) })
		{
			var wall = Box(Obj("Wall", tag: "SeeThrough"), at, size);
			wall.layer = 8; // Environment
			wall.AddComponent<Renderer>().material.shader = new Shader { name = "Standard" };
			wall.AddComponent<AutoTransparent>();
		}
		// Twelve follower spawn points lie on a circle of radius 12, and eight waypoints lie on
		// one of radius 20.
		Ring("SpawnPointFollower", 12, 12);
		Ring("Waypoint", 8, 20);
		// Two player spawn points share one name and tag, at x = -4 and x = 4.
		Obj("SpawnPointPlayer", tag: "SpawnPointPlayer").transform.position = new Vector3(-4, 0, 0);
		Obj("SpawnPointPlayer", tag: "SpawnPointPlayer").transform.position = new Vector3(4, 0, 0);
	}

	static void Wheel()
	{
		Common();
		AdManager();
		var manager = Obj("Wheel Manager");
		manager.AddComponent<AudioSource>();
		var canvas = Obj("Canvas");
		var panelWheel = Obj("Panel Wheel", canvas);
		var panelReward = Obj("Panel Reward", canvas);
		var wheelObject = Obj("Wheel", panelWheel);
		wheelObject.AddComponent<AudioSource>();
		// Skip(1) leaves out the Reward member of lowest value, since GetValues sorts by value;
		// the eight reward images start with no sprite.
		var wheel = Add<WheelOfFortune>(wheelObject, "audioTick", Clip("tick"), "possibleRewards", Enum.GetValues<Reward>().Skip(1).ToArray(),
			"rewardImages", Enumerable.Range(0, 8).Select(i => Image("Reward " + i, wheelObject, null)).ToArray());
		var wheelManager = Add<WheelManager>(manager);
		var spin = Button("Spin", panelWheel, wheelManager.Spin);
		var pass = Button("Pass", panelWheel, wheelManager.Pass);
		var wait = Label("Label Wait", panelWheel, "WAIT FOR THE AD").gameObject;
		wait.SetActive(false);
		var claim = Button("Claim", panelReward, wheelManager.ClaimReward);
		Button("ReSpin", panelReward, wheelManager.ReSpin);
		Set(wheelManager, "panelWheel", panelWheel, "panelReward", panelReward, "firstButtonWheel", spin, "firstButtonReward", claim,
			"imageReward", Image("Image Reward", panelReward, null), "audioPrize", Clip("prize"), "labelSpinButton", Label("Label Spin", spin),
			"wheel", wheel, "iconSpin", Image("Icon Spin", spin, null), "spriteWheel", new Sprite { name = "wheel" },
			"spriteMovie", new Sprite { name = "movie" }, "buttonSpin", spin, "buttonPass", pass, "labelWait", wait);
	}

	/// <summary>
	/// What every scene has: the main camera, the event system and the level changer.
	/// </summary>
	static GameObject Common()
	{
		var camera = Obj("Main Camera", tag: "MainCamera");
		camera.AddComponent<Camera>();
		Add<CameraFade>(camera, "FillColour", Color.black);
		Obj("EventSystem").AddComponent<EventSystem>();
		var changer = Obj("Level Changer");
		var animator = changer.AddComponent<Animator>();
		animator.clipEvents["FadeOut"] = (1f, "OnFadeComplete");
		Add<LevelChanger>(changer, "animator", animator);
		return camera;
	}

	static void AdManager()
	{
		var ads = Obj("Unity Ad Manager");
		Add<UnityAdManager>(ads, "appStore", AppStore.ANDROID);
		Add<UnityBannerAd>(ads, "appStore", AppStore.ANDROID);
	}

	static void Fade(string level) => Object.FindObjectOfType<LevelChanger>().FadeToLevel(level);

	static GameObject Avatar(GameObject parent)
	{
		var avatar = Obj("Avatar", parent);
		var body = Obj("Body", avatar);
		body.AddComponent<Renderer>();
		Add<AvatarCustomiser>(avatar, "body", body, "head", Obj("Head", avatar).transform);
		return avatar;
	}

	static GameObject Runner(string name, Vector3 at)
	{
		var runner = Obj(name, tag: "Runner");
		runner.transform.position = at;
		var avatar = Avatar(runner);
		avatar.AddComponent<Animator>();
		var label = Obj(name + " Score", runner);
		label.AddComponent<LookAtCamera>();
		Add<Runner>(runner, "Controllable", name == "Player", "avatar", avatar, "labelScore", label.AddComponent<TextMeshPro>());
		runner.AddComponent<Rigidbody>();
		runner.AddComponent<AudioSource>();
		runner.AddComponent<BoxCollider>();
		if (name != "Player") runner.AddComponent<NavMeshAgent>();
		return runner;
	}

	static GameObject Follower()
	{
		var follower = Obj("Follower", tag: "Walker");
		var avatar = Avatar(follower);
		avatar.AddComponent<Animator>();
		var exclamation = Obj("Exclamation", follower);
		exclamation.AddComponent<Renderer>();
		Add<Follower>(follower, "avatar", avatar, "exclamation", exclamation);
		follower.AddComponent<Rigidbody>();
		follower.AddComponent<BoxCollider>();
		// Engine.Prefab drops the follower and its children from the scene list, and since
		// GameScene runs inside Load before the wake-up pass, the prefab is never woken.
		return Engine.Prefab(follower);
	}

	static GameObject Box(GameObject box, Vector3 at, Vector3 size)
	{
		box.transform.position = at;
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}

	/// <summary>
	/// Places the points at equal steps of 360/count degrees around the y axis: with count 8 and
	/// radius 20, i = 0 lies at (20, 0, 0) and i = 2 at about (0, 0, 20).
	/// </summary>
	static void Ring(string tag, int count, float radius)
	{
		for (int i = 0; i < count; i++)
			Obj(tag, tag: tag).transform.position = new Vector3(radius * MathF.Cos(i * 2 * MathF.PI / count), 0, radius * MathF.Sin(i * 2 * MathF.PI / count));
	}

	static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged")
	{
		var o = new GameObject(name) { tag = tag };
		// A null parent makes a root object, and Engine.Load keeps or destroys whole trees by
		// their root.
		o.transform.parent = parent?.transform;
		return o;
	}

	static GameObject Button(string name, GameObject parent, Action click)
	{
		var button = Obj(name, parent);
		button.AddComponent<Button>().onClick.AddListener(click);
		button.AddComponent<HighlightFix>();
		return button;
	}

	static TextMeshProUGUI Label(string name, GameObject parent, string text = "")
	{
		var label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
		label.text = text;
		return label;
	}

	static Image Image(string name, GameObject parent, string sprite)
	{
		var image = Obj(name, parent).AddComponent<Image>();
		// A null name leaves the image without a sprite, so the screen listing skips it until a
		// script assigns one.
		image.sprite = sprite == null ? null : new Sprite { name = sprite };
		return image;
	}

	static AudioClip Clip(string name) => new() { name = name };

	/// <summary>
	/// The fields are set while the scene is still being built, before Load's Awake and Start, so
	/// scripts find them filled as they would from a scene file.
	/// </summary>
	static T Add<T>(GameObject o, params object[] fields) where T : Component, new() => Set(o.AddComponent<T>(), fields);

	/// <summary>
	/// Sets each named field, private or not, to the value after it.
	/// </summary>
	static T Set<T>(T target, params object[] fields)
	{
		// Reads the arguments as name and value pairs looked up on the static type T, so a private
		// field declared on a base class is not found; an unknown name makes GetField return null
		// and SetValue throw.
		for (int i = 0; i < fields.Length; i += 2)
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
		return target;
	}
}
