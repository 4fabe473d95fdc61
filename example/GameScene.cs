/*
 * Builds a whole game scene in code, with placeholder sprites and clips named after their objects,
 * wires the controllers' fields to the objects made for them, then drives it with simulated
 * touches and clicks through FrameLoop. Build first creates the prefab templates under an inactive
 * holder. It then builds splash, menu, levels and playground under an inactive root, activates the
 * root and runs a zero-length load frame; only after that may Wait, Tap, Hold, Release, Slide,
 * Click and Call be used. Each touch command adds or changes a Finger and advances one 0.01 s
 * frame, while Wait advances many. Find, Show and Where read the live hierarchy depth-first and
 * prefer active objects when names repeat.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BT = ButtonController.ButtonType;

/// <summary>
/// The scene the engine would load (built in code, blank art), and the fingers and clicks that drive it
/// through the frame loop.
/// </summary>
public class GameScene
{
	// Layers: the track's casts (PlayerCntr's masks) tell these apart.
	const int Obstacles = 8, StarsLayer = 9, Bonuses = 10, Balls = 11, Pads = 12;
	/// <summary>
	/// Length of one simulated frame in seconds: Wait(0.5f) runs 50 steps, and every touch command
	/// advances exactly one.
	/// </summary>
	const float Frame = 0.01f;

	/// <summary>
	/// Splash, menu, levels and playground roots, in that order; Show reports the last active one
	/// as the layout.
	/// </summary>
	GameObject[] layouts;

	/// <summary>
	/// One simulated touch, kept across frames until its Ended phase has been sent once.
	/// </summary>
	class Finger
	{
		/// <summary>
		/// Taken from nextFinger and unique per finger, so a slide keeps the same touch id
		/// throughout.
		/// </summary>
		public int Id;
		/// <summary>
		/// Name of the object the finger is on; Held and Release look the finger up by it, and
		/// Slide rewrites it.
		/// </summary>
		public string Name;
		/// <summary>
		/// Object the finger follows; while it is active, its screen point is recomputed on every
		/// step.
		/// </summary>
		public GameObject On;
		/// <summary>
		/// Last screen point sent, compared with the new one to turn Stationary into Moved.
		/// </summary>
		public Vector2 Pos;
		/// <summary>
		/// Began for the step that adds the finger, Ended for the step that lifts it, otherwise
		/// Stationary or Moved.
		/// </summary>
		public TouchPhase Phase;
	}

	/// <summary>
	/// Fingers currently down, in the order they were put down; Step sends them as the frame's
	/// touches.
	/// </summary>
	readonly List<Finger> fingers = new List<Finger>();
	/// <summary>
	/// Never reused, so a finger lifted and put down again on the same object gets a new id.
	/// </summary>
	int nextFinger;

	// ---- building ----

	static GameObject Make(string name, GameObject parent, Vector3 pos, params Type[] types)
	{
		// A RectTransform cannot be added later like other components, so when requested it is
		// passed to the constructor, and the loop below skips it.
		bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
		GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Parenting comes before localPosition, so pos is relative to the parent rather than to
		// the world.
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		foreach (Type t in types)
			if (t != typeof(RectTransform))
				go.AddComponent(t);
		// Every sprite gets a blank placeholder named after its object; for example, the "Logo"
		// object gets a sprite named "Logo".
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null)
			sr.sprite = Art(name);
		return go;
	}

	static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }
	static Sprite Art(string n) { return new Sprite { name = n }; }
	static AudioClip Clip(string n) { return new AudioClip { name = n }; }
	static T Get<T>(GameObject go) { return go.GetComponent<T>(); }

	static GameObject Off(GameObject go, float scale = 1)
	{
		// Hides the object and sets a uniform scale; a scale of 0 is used for panels that are
		// scaled in when shown.
		go.SetActive(false);
		go.transform.localScale = Vector3.one * scale;
		return go;
	}

	static GameObject Clear(GameObject go)
	{
		// Fully transparent black: the object keeps its sprite and colliders but starts invisible.
		Get<SpriteRenderer>(go).color = new Color(0, 0, 0, 0);
		return go;
	}

	static GameObject Button(string name, GameObject parent, Vector3 pos, BT type, float w = 1.6f, float h = 1f)
	{
		// Clicks and touches hit this box collider, which defaults to 1.6 by 1, and ScreenPoint
		// aims fingers at its center.
		GameObject go = Make(name, parent, pos, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ButtonController));
		Get<ButtonController>(go).Type = type;
		Get<BoxCollider2D>(go).size = new Vector2(w, h);
		return go;
	}

	static Text Label(string name, GameObject parent, Vector3 pos, string text = "", params Type[] more)
	{
		// Extra component types come first and Text last, so a label can carry, for example, an
		// Animator next to its text.
		var types = new List<Type>(more) { typeof(Text) };
		Text t = Get<Text>(Make(name, parent, pos, types.ToArray()));
		t.text = text;
		return t;
	}

	static Image Fill(string name, GameObject parent, Vector3 pos, float fill = 1)
	{
		Image i = Get<Image>(Make(name, parent, pos, typeof(Image)));
		// A fill of 0 is an empty bar or star and 1 a full one; Show prints it with two decimals.
		i.fillAmount = fill;
		return i;
	}

	static Toggle Tog(string name, GameObject parent, Vector3 pos)
	{
		return Get<Toggle>(Make(name, parent, pos, typeof(Toggle)));
	}

	static ParticleSystem Particles(string name, GameObject parent, Vector3 pos, bool active = true)
	{
		GameObject go = Make(name, parent, pos, typeof(ParticleSystem), typeof(Renderer));
		// With active false, the returned system sits on a hidden object, as for the poof pools.
		go.SetActive(active);
		return Get<ParticleSystem>(go);
	}

	// A hint of the tutorial: its animator shows it, its text says it.
	static GameObject Hint(string name, GameObject parent, string text)
	{
		// Every hint's text sits 1.5 above the hints' origin, and every hint starts hidden.
		GameObject go = Label(name, parent, V(0, 1.5f), text, typeof(Animator)).gameObject;
		go.SetActive(false);
		return go;
	}

	static LevelsController.LevelPref Pref(string name, int enable, int closed, double speed, double min, double max, double goal, double bonuses)
	{
		// Arguments map in order to enable, closed, speed, minimum and maximum distance, goal
		// distance and bonus count.
		return new LevelsController.LevelPref { LevelName = name, Enable = enable, Closed = closed, Speed = speed, DistMin = min, DistMax = max, GoalDist = goal, BonusCount = bonuses };
	}

	static LevelSettings Level(string name, GameObject parent, Vector3 pos, LevelsController.LevelPref pref, LevelSettings.BonusType type, List<GameObject> obstacles)
	{
		GameObject go = Make(name, parent, pos, typeof(LevelSettings));
		LevelSettings l = Get<LevelSettings>(go);
		l.Settings = pref;
		l.Type = type;
		l.Obsticles = obstacles;
		// The level's title is a child label 2 units above it, showing pref.LevelName.
		l.LevelName = Label(name + " Title", go, V(0, 2f), pref.LevelName);
		return l;
	}

	public static GameScene Build()
	{
		FrameLoop.Reset();
		// The same commands give the same run (the seed command changes it).
		UnityEngine.Random.InitState(0);
		var scene = new GameScene();
		GameObject root = new GameObject("Scene");
		// The root stays inactive while the scene is wired, so no component's Awake or OnEnable
		// runs before its fields are set; activating it below starts them all together.
		root.SetActive(false);
		GameObject holder = new GameObject("Prefabs");
		// The holder is never activated, so the prefab templates under it never run; they only
		// serve as objects handed to the controllers.
		holder.SetActive(false);
		Prefabs p = BuildPrefabs(holder);

		GameObject cam = Make("MainCamera", root, V(0, 0, -10), typeof(Camera));
		cam.tag = "MainCamera";
		// A half-height of 5 world units; ScreenPoint projects through this camera, and GetLeft
		// assumes the same half-height.
		Get<Camera>(cam).orthographicSize = 5;
		GameManager gm = Get<GameManager>(Make("GameManager", root, V(0, 0), typeof(GameManager)));
		// ~0 sets every bit, so touches can hit colliders on any layer.
		Get<MultitouchInput>(Make("MultitouchInput", root, V(0, 0), typeof(MultitouchInput))).touchInputMask = ~0;
		Make("ManagerGoogle", root, V(0, 0), typeof(ManagerGoogle));

		GameObject splash = Make("Splash", root, V(0, 0), typeof(SplashController));
		Make("Logo", splash, V(0, 0), typeof(SpriteRenderer));
		GameObject menu = BuildMenu(root);
		GameObject levels = BuildLevels(root, p);
		GameObject playground = BuildPlayground(root, p);
		gm.Splash = Get<BaseController>(splash);
		gm.Menu = Get<BaseController>(menu);
		gm.Levels = Get<BaseController>(levels);
		gm.Playground = Get<BaseController>(playground);
		// This order decides what Show reports when several layouts are active: the last one wins.
		scene.layouts = new[] { splash, menu, levels, playground };

		root.SetActive(true);
		// The load frame: Start runs at time 0 (GameManager shows the splash).
		FrameLoop.Step(0f);
		return scene;
	}

	static GameObject BuildMenu(GameObject root)
	{
		GameObject menu = Make("Menu", root, V(0, 0), typeof(MenuController), typeof(AudioSource));
		MenuController mc = Get<MenuController>(menu);
		mc.MenuSource = Get<AudioSource>(menu);
		mc.MenuSound = Clip("Menu");
		// Title and branches start at zero scale: Init scales them in.
		mc.Name = Make("Name", menu, V(0, 2.6f), typeof(SpriteRenderer), typeof(Animator));
		// The branches stand left and right of the title at x ±6.5, above it at y 3.5.
		mc.Vetka_l = Make("Vetka_l", menu, V(-6.5f, 3.5f), typeof(SpriteRenderer));
		mc.Vetka_r = Make("Vetka_r", menu, V(6.5f, 3.5f), typeof(SpriteRenderer));
		mc.Name.transform.localScale = mc.Vetka_l.transform.localScale = mc.Vetka_r.transform.localScale = Vector3.zero;

		// The start button: it shakes and breaks (ButtonStart), its animation collider works until the
		// "Go" event hands over to the button collider.
		GameObject free = Button("FreeRide", menu, V(0, 0.2f), BT.FreeRide, 3.2f, 1.4f);
		free.AddComponent<SkeletonAnimation>();
		ButtonStart bs = free.AddComponent<ButtonStart>();
		bs.ButtonAnimColider = Get<BoxCollider2D>(free);
		bs.ButtonColider = free.AddComponent<BoxCollider2D>();
		bs.ButtonColider.size = new Vector2(3.2f, 1.4f);
		bs.ButtonColider.enabled = false;
		bs.BreakSound = Clip("Break");
		Button("Arcade", menu, V(0, -1.6f), BT.Arcade, 3.2f, 1.2f);
		Button("Exit", menu, V(7.6f, -4.1f), BT.Exit);
		// Settings uses a UI Button with listeners added below instead of a ButtonType, so Click
		// reaches it through its pointer-click handlers.
		GameObject settings = Make("Settings", menu, V(7.6f, 4.1f), typeof(SpriteRenderer), typeof(ButtonClickSound), typeof(Button));

		// The exit dialog slides from anchored y 350 (hidden) to -350 (shown), over the fade.
		mc.MenuFade = Clear(Make("MenuFade", menu, V(0, 0, -1), typeof(SpriteRenderer), typeof(Fade), typeof(BoxCollider2D)));
		// At 17.8 by 10, the fade covers the view of a half-height-5 camera at about 16:9, so it
		// catches touches anywhere behind the dialog.
		Get<BoxCollider2D>(mc.MenuFade).size = new Vector2(17.8f, 10);
		mc.MenuFade.SetActive(false);
		mc.ExitGame = Make("ExitGame", menu, V(0, 350, -2), typeof(RectTransform), typeof(SpriteRenderer));
		Label("ExitQuestion", mc.ExitGame, V(0, 351.5f), "Quit the game?");
		mc.ExitBtnYEs = Get<ButtonController>(Button("ExitYes", mc.ExitGame, V(-1.5f, 350), BT.ExitYes, 2, 1.2f));
		mc.ExitBtnNo = Get<ButtonController>(Button("ExitNo", mc.ExitGame, V(1.5f, 350), BT.ExitNo, 2, 1.2f));
		// Three hidden poof effects, all at z -3 in front of the menu.
		for (int i = 1; i <= 3; i++)
			mc.PrefabsPoof.Add(Particles("Poof " + i, menu, V(0, 0, -3), false).gameObject);

		GameObject sp = Make("SettingsPanel", menu, V(0, 0, -4), typeof(SettingsPanel));
		SettingsPanel panel = Get<SettingsPanel>(sp);
		// The settings button's click plays its sound and opens or closes the panel.
		Get<Button>(settings).onClick.AddListener(Get<ButtonClickSound>(settings).PlaySound);
		Get<Button>(settings).onClick.AddListener(panel.OpenSettingsPannel);
		// Blocker and panel both start hidden, and the panel also starts at scale 0.
		panel.blocker = Off(Make("Blocker", sp, V(0, 0), typeof(CanvasBlocker)));
		GameObject pan = Off(Make("Panel", sp, V(0, 0, -1), typeof(RectTransform)), 0);
		// The cast holds because the panel was made with a RectTransform.
		panel.pannel = (RectTransform)pan.transform;
		string[] names = { "Music", "Sounds", "Vibro" };
		for (int i = 0; i < 3; i++)
		{
			Toggle t = Tog(names[i], pan, V(0, 1.2f - 1.2f * i));
			AudioToggle a = t.gameObject.AddComponent<AudioToggle>();
			// Toggle i gets the enum value numbered i, 0 to 2, in step with the names array.
			a.ToggleType = (AudioToggle.Toggles)i;
			// Click flips isOn, which raises onValueChanged and so calls Action.
			t.onValueChanged.AddListener(a.Action);
		}
		return menu;
	}

	static GameObject BuildLevels(GameObject root, Prefabs p)
	{
		GameObject levels = Make("Levels", root, V(0, 0), typeof(LevelsController), typeof(AudioSource));
		LevelsController lc = Get<LevelsController>(levels);
		lc.LevelSource = Get<AudioSource>(levels);
		lc.LevelSound = Clip("Levels");
		// The planet sits below and behind the level cards, at y -9 and z 1.
		lc.Planet = Make("Planet", levels, V(0, -9, 1), typeof(SpriteRenderer));
		lc.PinvinBonus = p.Penguin;
		lc.MorgBonus = p.Walrus;
		lc.BearBonus = p.Bear;
		// Only the tutorial is enabled and open; levels 2 and 3 start closed and get faster, with
		// shorter gaps and more bonuses. For example, level 3 runs at speed 11 with distances 10
		// to 16, goal 320 and 7 bonuses.
		var set = new[] {
			Pref("Tutorial", 1, 0, 9, 14, 20, 300, 5), Pref("Level 2", 0, 1, 10, 12, 18, 300, 6), Pref("Level 3", 0, 1, 11, 10, 16, 320, 7) };
		// Each later level repeats the previous list and adds one more obstacle, so Barrier and
		// JumpPad appear twice in the longer lists.
		var obstacles = new[] {
			new List<GameObject> { p.JumpPad, p.Ice, p.Barrier, p.Ball },
			new List<GameObject> { p.JumpPad, p.Ice, p.Barrier, p.Ball, p.Barrier },
			new List<GameObject> { p.JumpPad, p.Ice, p.Barrier, p.Ball, p.Barrier, p.JumpPad } };
		for (int i = 0; i < 3; i++)
		{
			string n = set[i].LevelName;
			// The first card stands at x 0 and the others at x 16, off to the right; BonusType is
			// the enum value numbered i.
			LevelSettings l = Level(n, levels, V(i == 0 ? 0 : 16, 0), set[i], (LevelSettings.BonusType)i, obstacles[i]);
			// The lock is drawn just in front of its card, at z -0.5.
			l.CanvaLock = Make(n + " Lock", l.gameObject, V(0, 0, -0.5f), typeof(SpriteRenderer), typeof(Animator));
			for (int s = 0; s < 5; s++)
				l.Stars.Add(Fill(n + " Star " + (s + 1), l.gameObject, V(-2 + s, -1.2f), 0));
			lc.Levels.Add(l.gameObject);
		}
		lc.LeftBtn = Button("Left", levels, V(-7, 0), BT.Left, 1.5f, 1.5f);
		lc.RightBtn = Button("Right", levels, V(7, 0), BT.Right, 1.5f, 1.5f);
		lc.MenuBtn = Button("Menu", levels, V(-7.6f, 4.1f), BT.Menu);
		// Play is not stored on the controller; it acts only through its ButtonType.
		Button("Play", levels, V(0, -3.2f), BT.Play, 3, 1.2f);
		return levels;
	}

	static GameObject BuildPlayground(GameObject root, Prefabs p)
	{
		GameObject pg = Make("Playground", root, V(0, 0), typeof(PlaygroundController), typeof(AudioSource));
		PlaygroundController pc = Get<PlaygroundController>(pg);
		pc.PlaygroundFonSource = Get<AudioSource>(pg);
		pc.PlaygroundMusic = Clip("Playground");
		pc.BoardFall = Clip("Board Fall");
		pc.Horay = Clip("Hooray");
		pc.AddLifeSound = Clip("Add Life");
		pc.Mountains1 = Art("Mountains 1");
		pc.Mountains2 = Art("Mountains 2");

		// The track, seen by its own camera, which follows speed and height.
		pc.TrackCam = Get<Camera>(Make("TrackCam", pg, V(0, 2.45f, -11), typeof(Camera)));
		// The track's background swallows touches that miss the buttons.
		Get<BoxCollider2D>(Make("Background", pg, V(0, 0, 5), typeof(SpriteRenderer), typeof(TouchController), typeof(BoxCollider2D))).size = new Vector2(17.8f, 10);
		// The sky at z 110 is the farthest layer, followed by the mountains at 100 and the clouds
		// from 60.
		Make("Sky", pg, V(0, 15, 110), typeof(SpriteRenderer), typeof(ColorChangeSctpr));
		pc.Mountains = Make("Mountains", pg, V(0, 0, 100), typeof(SpriteRenderer));
		// The start position is read after the mountains are placed, so it equals (0, 0, 100).
		pc.MountainsStartPos = pc.Mountains.transform.localPosition;
		GameObject clouds = Make("Clouds", pg, V(0, 0));
		// The clouds alternate in height: i = 0..3 gives x -25, -8, 9, 26, y 12, 15, 12, 15 and z
		// 60 to 75.
		for (int i = 0; i < 4; i++)
			pc.Clouds.Add(Make("Cloud " + (i + 1), clouds, V(-25 + 17 * i, 12 + 3 * (i % 2), 60 + 5 * i), typeof(SpriteRenderer), typeof(CloudLevitateScr)));
		GameObject stripes = Make("SnowStripes", pg, V(0, 0), typeof(SnowStripesController));
		SnowStripesController ssc = Get<SnowStripesController>(stripes);
		ssc.Prefab = p.Stripe;
		// Eight stripes placed 9 apart in depth, z 0 to 63, each stretched 9 wide; Stripes and
		// StripesScr hold each object and its Water at the same index.
		for (int i = 0; i < 8; i++)
		{
			GameObject s = Make("Stripe " + (i + 1), stripes, V(0, 0, 9 * i), typeof(SpriteRenderer), typeof(Water));
			s.transform.localScale = V(9, 1, 1);
			ssc.Stripes.Add(s);
			ssc.StripesScr.Add(Get<Water>(s));
		}
		GameObject trees = Make("SideTrees", pg, V(0, 0), typeof(SideTreeController));
		SideTreeController stc = Get<SideTreeController>(trees);
		stc.Prefab = p.SideTree;
		stc.SidesTrack = trees;
		// Three placeholder sprites for the side items, plus six start trees made in place at the
		// origin.
		foreach (string n in new[] { "Fir", "Pine", "Rock" })
			stc.ItemSprites.Add(Art(n));
		for (int i = 0; i < 6; i++)
			stc.StartTrees.Add(Make("StartTree " + (i + 1), trees, V(0, 0), typeof(SpriteRenderer), typeof(SideTreeScript)));
		Get<CheckPointsController>(Make("CheckPoints", pg, V(0, 0), typeof(CheckPointsController))).Prefab = p.CheckPoint;

		GameObject gui = Make("Gui", pg, V(0, 0));
		GameObject playing = pc.GuiPlaying = Make("GuiPlaying", gui, V(0, 0));
		// Track and player are built before the GUI because the panels below write into their
		// fields.
		TrackCntr tc = BuildTrack(pg, p);
		PlayerCntr pl = BuildPlayer(pg);

		// The pause panel: Buffer slides in x, its Table holds Music and Sound, PauseBtn stays at its edge.
		GameObject buffer = Make("Buffer", playing, V(GetLeft() - 6, 4.2f, -2));
		Clear(Make("Table", buffer, V(-3, 0), typeof(SpriteRenderer))).transform.localScale = V(6, 1, 1);
		pc.PauseBtn = Button("PauseBtn", buffer, V(0.7f, 0), BT.Pause, 1, 1);
		pc.MusicBtnCntrl = Get<ButtonController>(Button("Music", buffer, V(-1.5f, 0), BT.Music, 1.2f, 1));
		pc.SoundBtnCntrl = Get<ButtonController>(Button("Sound", buffer, V(-3.2f, 0), BT.Sound, 1.2f, 1));
		// Both pause fades start hidden and transparent, and only PauseFade gets a collider to
		// catch touches.
		pc.PauseFade = Off(Clear(Make("PauseFade", gui, V(0, 0, -1), typeof(SpriteRenderer), typeof(Fade), typeof(BoxCollider2D))));
		Get<BoxCollider2D>(pc.PauseFade).size = new Vector2(17.8f, 10);
		pc.PauseFade1 = Off(Clear(Make("PauseFade1", gui, V(0, 0, -1), typeof(SpriteRenderer))));

		// Free-ride and arcade panels.
		GameObject free = pc.FreeRideUI = Make("FreeRideUI", playing, V(0, 0));
		// The score group starts 1.4 inside the left edge, at about x -7.49.
		pc.DistanceFreeRideUiGroup = Make("DistanceFreeRide", free, V(GetLeft() + 1.4f, 4.2f));
		tc.ScoreTextFreeRide = Label("Score", pc.DistanceFreeRideUiGroup, V(0.8f, 0), "0", typeof(Animator));
		tc.ScoreAnim = Get<Animator>(tc.ScoreTextFreeRide.gameObject);
		pc.FreeRideBestScore = Label("BestScore", pc.DistanceFreeRideUiGroup, V(0.8f, -0.6f), "0");
		tc.DistanceBestFreeRide = Label("BestDistance", pc.DistanceFreeRideUiGroup, V(0.8f, -1.2f));
		tc.TimerUi = Label("Timer", free, V(0, 4.4f), "60");
		// The bars start empty, and the timer text starts at 60, the same as TimeForFreeride.
		tc.LeveltimerImg = Fill("TimerBar", free, V(0, 3.9f), 0);
		pc.FreeRideLifes = Label("Lifes", free, V(5.2f, 4.3f), "3", typeof(Animator));
		pc.ScorefreeRideTxt = Label("Bonuses", free, V(5.2f, 3.7f), "0");
		pc.FreeLideLifeStatus = Fill("LifeBar", free, V(6.8f, 4.3f), 0);
		pc.ScoreStarsTxt = Label("BonusesToLife", free, V(6.8f, 3.7f), "50");

		GameObject arcade = pc.ArcadeUI = Make("ArcadeUI", playing, V(0, 0));
		pc.DistanceArcadeUiGroup = Make("DistanceArcade", arcade, V(GetLeft() + 1.4f, 4.2f));
		tc.DistanceArcade = Label("DistanceLeft", pc.DistanceArcadeUiGroup, V(0.8f, 0), "0");
		for (int i = 0; i < 3; i++)
			pc.Lifes.Add(Fill("Heart " + (i + 1), arcade, V(4.6f + i, 4.3f)));
		pc.ScoreTxt = Label("BonusesLeft", arcade, V(7.8f, 3.4f));
		tc.PingiUI = Make("PingiUI", arcade, V(0, 4.3f));
		tc.PingiImg = Fill("PingiBar", tc.PingiUI, V(0, 0), 0);
		tc.MorgUi = Make("MorgUI", arcade, V(0, 4.3f));
		tc.MorgImg = Fill("WalrusBar", tc.MorgUi, V(0, 0), 0);
		tc.BearUI = Make("BearUI", arcade, V(0, 4.3f));
		tc.BearImg = Fill("BearBar", tc.BearUI, V(0, 0), 0);
		// ScoreImg starts as the penguin bar; all three bars share one spot, one per bonus type.
		tc.ScoreImg = tc.PingiImg;
		// The ready table and the animals table start hidden at scale 0; the three catch texts
		// share one place inside the latter.
		tc.PreLoadTable = Off(Label("PreLoadTable", arcade, V(0, 1), "Get ready!").gameObject, 0);
		tc.AnimalsLeftTable = Off(Make("AnimalsLeftTable", arcade, V(0, 1)), 0);
		tc.PingiText = Label("PingiText", tc.AnimalsLeftTable, V(0, 0), "Catch the penguins!").gameObject;
		tc.WalrusText = Label("WalrusText", tc.AnimalsLeftTable, V(0, 0), "Catch the walruses!").gameObject;
		tc.BearText = Label("BearText", tc.AnimalsLeftTable, V(0, 0), "Catch the bears!").gameObject;

		GameObject steer = Make("Controls", playing, V(0, 0));
		// Neighbouring controls leave a 0.3 gap between colliders (SteerLeft spans x -8.5 to -6.1
		// and SteerRight -5.8 to -3.4), so a finger hits only one of them.
		Button("SteerLeft", steer, V(-7.3f, -3.6f), BT.SteerLeft, 2.4f, 2.2f);
		Button("SteerRight", steer, V(-4.6f, -3.6f), BT.SteerRight, 2.4f, 2.2f);
		pc.JumpBtn1 = Button("JumpLeft", steer, V(4.6f, -3.6f), BT.JumpLeft, 2.4f, 2.2f);
		pc.JumpBtn2 = Button("JumpRight", steer, V(7.3f, -3.6f), BT.JumpRight, 2.4f, 2.2f);
		// The player's jump animators live on the jump buttons themselves.
		pl.JmpBtn = pc.JumpBtn1.AddComponent<Animator>();
		pl.JmpBtn1 = pc.JumpBtn2.AddComponent<Animator>();

		// Pop-ups of added time and score.
		GameObject adders = Make("Adders", playing, V(-2, 2));
		GameObject[] add = new GameObject[3];
		string[] an = { "Adder", "AdderScore", "AdderNewScore" };
		for (int i = 0; i < 3; i++)
		{
			add[i] = Make(an[i], adders, V(0, 0), typeof(RectTransform), typeof(Text));
			// Pop-ups start at scale 0.01 and fully transparent, so they begin invisible.
			add[i].transform.localScale = Vector3.one * 0.01f;
			Get<Text>(add[i]).color = new Color(1, 1, 1, 0);
		}
		// Only the time adder gets fixed text, "+10"; the score adders start empty.
		Get<Text>(add[0]).text = "+10";
		tc.Adder = add[0];
		tc.AdderScore = add[1];
		tc.AdderNewScore = add[2];

		// Tutorial hints and tables.
		GameObject hints = Make("Hints", gui, V(0, 0, -0.5f));
		pc.TutorialLabel = Hint("TutorialLabel", hints, "Welcome to the tutorial!");
		pc.MoovingTutorial = Hint("MoovingTutorial", hints, "Hold the arrows to steer");
		pc.JumpingTutorial = Hint("JumpingTutorial", hints, "Tap a jump button to jump");
		pc.LifeTutorial = Hint("LifeTutorial", hints, "A fall costs a life");
		pc.Timetutorial = Hint("Timetutorial", hints, "Ride on until the time is up");
		pc.FallingTutorial = Hint("FallingTutorial", hints, "Tap jump to get up");
		pc.BallTutorial = Hint("BallTutorial", hints, "Steer away from the ball");
		pc.JumpLefttutorial = Hint("JumpLefttutorial", hints, "Jump pad: press left jump for a trick");
		pc.JumpRightTutorial = Hint("JumpRightTutorial", hints, "Jump pad: press right jump for a trick");
		pc.JumpFlipTutorial = Hint("JumpFlipTutorial", hints, "Jump pad: press both jumps for a flip");
		pc.Obsticletutorial = Hint("Obsticletutorial", hints, "Jump over the barrier");
		pc.IceTutorial = Hint("IceTutorial", hints, "Ice slows you down");
		// The tutorial fades start hidden and transparent at z -0.6, in front of the hints at
		// -0.5; TutorialOver sits in front of both at -0.7.
		pc.TutorialFade = Off(Clear(Make("TutorialFade", gui, V(0, 0, -0.6f), typeof(SpriteRenderer))));
		pc.TutorialFade1 = Off(Clear(Make("TutorialFade1", gui, V(0, 0, -0.6f), typeof(SpriteRenderer))));
		pc.TutorialOver = Off(Make("TutorialOver", gui, V(0, 0, -0.7f)));
		pc.TutorialTable = Make("TutorialTable", pc.TutorialOver, V(0, 1));
		// The tutorial table starts at scale 0.01, nearly invisible.
		pc.TutorialTable.transform.localScale = Vector3.one * 0.01f;
		Label("TutorialOverText", pc.TutorialTable, V(0, 0), "Tutorial complete!");

		BuildWinScreen(gui, pc, tc);
		BuildDebug(gui, pg, pl);
		return pg;
	}

	/// <summary>
	/// -5 × 1280 / 720 is about -8.89: with the main camera's half-height of 5, this is the left
	/// edge of the view in world units for a 1280 by 720 screen.
	/// </summary>
	static float GetLeft() { return -5f * 1280 / 720; }

	static TrackCntr BuildTrack(GameObject pg, Prefabs p)
	{
		TrackCntr tc = Get<TrackCntr>(Make("TrackCntr", pg, V(0, 0), typeof(TrackCntr)));
		// Free ride lasts 60 seconds, and both bonus distances start at 15.
		tc.TimeForFreeride = 60;
		tc.distGenBonus = tc.distGenBonusCurrent = 15;
		tc.ScoreBoard = p.ScoreBoard;
		tc.Objects = Make("Objects", pg, V(0, 0));
		for (int i = 1; i <= 3; i++)
			tc.PrefabsPoof.Add(Particles("Track Poof " + i, pg, V(0, 0), false).gameObject);
		// Free ride runs at speed 14 with gaps 6 to 10, no goal distance and 1000 bonuses; its
		// tutorial runs at speed 10 with gaps 12 to 16, 2 bonuses and the tutorial obstacle
		// prefabs.
		tc.FreeRideLevel = Level("FreeRideLevel", tc.gameObject, V(0, 0), Pref("Free Ride", 1, 0, 14, 6, 10, 0, 1000),
			LevelSettings.BonusType.Pingvin, new List<GameObject> { p.JumpPad, p.Ice, p.Barrier, p.Ball, p.JumpPad, p.Barrier });
		tc.FreeRideTutorLevel = Level("FreeRideTutorLevel", tc.gameObject, V(0, 0), Pref("Free Ride Tutorial", 1, 0, 10, 12, 16, 0, 2),
			LevelSettings.BonusType.Pingvin, new List<GameObject> { p.JumpPadLeft, p.IceTutorial, p.JumpPadRight, p.BarrierTutorial, p.JumpPadFlip, p.BallTutorial });
		// Both free-ride level objects start hidden, and Currentsettings points to the normal free
		// ride.
		tc.FreeRideLevel.gameObject.SetActive(false);
		tc.FreeRideTutorLevel.gameObject.SetActive(false);
		tc.Currentsettings = tc.FreeRideLevel;
		return tc;
	}

	static PlayerCntr BuildPlayer(GameObject pg)
	{
		PlayerCntr pl = Get<PlayerCntr>(Make("PlayerCntr", pg, V(0, 0), typeof(PlayerCntr)));
		pl.PlayerBuffer = Make("PlayerBuffer", pg, V(0, 0));
		// The rider stands at z -7, turned 45 degrees about the y axis.
		pl.Player = Make("Player", pl.PlayerBuffer, V(0, 0, -7), typeof(SkeletonAnimation));
		pl.Player.transform.rotation = Quaternion.Euler(V(0, 45, 0));
		pl.PlayerAnim = Get<SkeletonAnimation>(pl.Player);
		// The sight capsule (radius 0.35) runs from the board to the head.
		pl.sighStart = Make("sighStart", pl.Player, V(0, 0.4f)).transform;
		pl.sighEnd = Make("sighEnd", pl.Player, V(0, 1.4f)).transform;
		pl.PlayerPartcl = Particles("Snow", pl.Player, V(0, 0));
		pl.PlayerStars = Particles("PlayerStars", pl.Player, V(0, 1.8f), false);
		// Bits 8 to 12 give the masks: the track cast sees all five layers (7936), the jump-pad
		// cast only obstacles (256), and the ball cast obstacles, pads and balls (6400).
		pl.TrackCastMasck = (1 << Obstacles) | (1 << StarsLayer) | (1 << Bonuses) | (1 << Balls) | (1 << Pads);
		pl.JumPadCastMask = 1 << Obstacles;
		pl.BallCastMask = (1 << Obstacles) | (1 << Pads) | (1 << Balls);
		pl.BonusSound = Clip("Bonus");
		pl.JumpSound = Clip("Jump");
		pl.FallSound = Clip("Fall");
		pl.FallSound1 = Clip("Fall 1");
		pl.FallSound2 = Clip("Fall 2");
		pl.LandSound = Clip("Land");
		pl.onIceSound = Clip("Ice");
		return pl;
	}

	static void BuildDebug(GameObject gui, GameObject pg, PlayerCntr pl)
	{
		// The debug toggles and labels sit in a row at y -4.6, with the two labels 0.4 above it.
		GameObject dbg = Make("Debug", gui, V(0, -4.6f));
		ButtonParser bp = Get<ButtonParser>(Make("ButtonParser", pg, V(0, 0), typeof(ButtonParser)));
		// ButtonParser starts with an empty combination list and no last combination.
		bp.CombiList = new List<ButtonParser.Combination>();
		bp.LastCombination = ButtonParser.Combination.none;
		bp.LB = Tog("LB", dbg, V(-3, 0));
		bp.RB = Tog("RB", dbg, V(-2.4f, 0));
		bp.JLB = Tog("JLB", dbg, V(-1.8f, 0));
		bp.JRB = Tog("JRB", dbg, V(-1.2f, 0));
		bp.Rez = Label("Rez", dbg, V(0, 0));
		bp.Cnt = Label("Cnt", dbg, V(1.2f, 0));
		pl.FallTr = Tog("FallTr", dbg, V(2.4f, 0));
		pl.Ice = Tog("Ice", dbg, V(3, 0));
		pl.MovingTr = Tog("MovingTr", dbg, V(3.6f, 0));
		pl.StekUi = Label("StekUi", dbg, V(-3, 0.4f));
		pl.ButtonUp = Label("ButtonUp", dbg, V(-1.8f, 0.4f));
	}

	static void BuildWinScreen(GameObject gui, PlaygroundController pc, TrackCntr tc)
	{
		// The win screen starts hidden, and its snow starts at scale 0.
		GameObject win = pc.WinScreen = Off(Make("WinScreen", gui, V(0, 0)));
		pc.WinGround = Make("WinGround", win, V(0, -5), typeof(SpriteRenderer));
		pc.WinSnow = Make("WinSnow", win, V(0, -4), typeof(SpriteRenderer));
		pc.WinSnow.transform.localScale = Vector3.zero;
		pc.SnowDrops = Particles("SnowDrops", win, V(0, -4));
		// The board lands at y -3.25; its buttons stand above it, nearer than everything behind.
		GameObject board = pc.WinBoard = Make("WinBoard", win, V(2.14f, 5), typeof(SpriteRenderer));
		GameObject wf = pc.WinFreeRideUI = Make("WinFreeRideUI", board, V(0, 0));
		pc.YoureScore = Label("YoureScore", wf, V(0, 4.4f));
		pc.BestScoreTxt = Label("BestScoreTxt", wf, V(0, 3.6f));
		// Win-board buttons stand at z -3, in front of the board and of anything behind it.
		Button("Restart", wf, V(-1.6f, 2.3f, -3), BT.Restart);
		Button("Menu", wf, V(1.6f, 2.3f, -3), BT.Menu);
		GameObject wa = pc.WinArcadeUI = Make("WinArcadeUI", board, V(0, 0));
		tc.LevelNameWin = Label("LevelNameWin", wa, V(0, 4.6f));
		for (int i = 0; i < 5; i++)
			pc.Stars.Add(Fill("Star " + (i + 1), wa, V(-2 + i, 3.6f), 0));
		GameObject la = pc.LostArcadeUI = Make("LostArcadeUI", board, V(0, 0));
		tc.LevelNameLost = Label("LevelNameLost", la, V(0, 4.6f));
		Label("LostText", la, V(0, 3.6f), "No lives left");
		// The win and loss boards get the same three button names, and the free-ride board two of
		// them; "Menu" and "Arcade" also exist in other layouts. Find returns the first active
		// match in hierarchy order, so a name reaches whichever board is shown.
		foreach (GameObject b in new[] { wa, la })
		{
			Button("Restart", b, V(-2.2f, 2.3f, -3), BT.Restart);
			Button("Menu", b, V(0, 2.3f, -3), BT.Menu);
			Button("Arcade", b, V(2.2f, 2.3f, -3), BT.Arcade);
		}
		// The "New best" sign and its stars start hidden at scale 0.
		pc.HeightScore = Off(Make("HeightScore", board, V(0, 5.4f)), 0);
		Label("NewBest", pc.HeightScore, V(0, 0), "New best!");
		pc.HeightScoreStars = Particles("HeightScoreStars", pc.HeightScore, V(0, 0));
	}

	// ---- prefabs ----

	class Prefabs
	{
		/// <summary>
		/// Template objects handed to the controllers; the tutorial variants carry a TutorialType.
		/// </summary>
		public GameObject JumpPad, JumpPadLeft, JumpPadRight, JumpPadFlip, Ice, IceTutorial, Barrier, BarrierTutorial,
			Ball, BallTutorial, Penguin, Walrus, Bear, CheckPoint, SideTree, ScoreBoard, Stripe;
	}

	static ObsticleCntr Obstacle(GameObject go, ObsticleCntr.Type type, int layer, Vector3 size, Vector3 center, ObsticleCntr.TutorialType? tutor)
	{
		// The layer decides which of the player's cast masks can see the object.
		go.layer = layer;
		// A zero size means no box; the ball's collider is instead a sphere on its child.
		if (size != Vector3.zero)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.center = center;
		}
		ObsticleCntr o = go.AddComponent<ObsticleCntr>();
		o.type = type;
		// TutorialObject is true exactly when a tutorial type is given.
		o.TutorialObject = tutor.HasValue;
		if (tutor.HasValue)
			o.TutorType = tutor.Value;
		return o;
	}

	// A jump pad: its box starts at the pad's z and runs 4 along the track, 1 high, 5 wide, so a rider
	// at x = 0 always meets it (pads stand at x -2..1). Its stars hang over the ramp's end and past it,
	// where the capsule of a rider jumping off it passes; they are as wide as the pad.
	static GameObject Pad(GameObject holder, string name, ObsticleCntr.TutorialType? tutor)
	{
		GameObject go = Make(name, holder, V(0, 0));
		// A box of size (5, 1, 4) centred at (0, 0.5, 2) spans x -2.5 to 2.5, y 0 to 1 and z 0 to
		// 4.
		ObsticleCntr o = Obstacle(go, ObsticleCntr.Type.JumpPad, Pads, V(5, 1, 4), V(0, 0.5f, 2), tutor);
		o.Rend = Get<Renderer>(Make("Pad", go, V(0, 0, 2), typeof(SpriteRenderer)));
		Make(tutor.HasValue ? "StarTutorial" : "Star", go, V(0, 1.5f, 0), typeof(SkeletonAnimation));
		o.Arrow = Make("Arrow", go, V(0, 0.1f, 1), typeof(SpriteRenderer));
		// The star boxes at z 3, 4, 4.8 and 5.5 rise from height 1.6 to 2.5, each 1 high and 0.5
		// deep.
		Vector3[] at = { V(0, 1.6f, 3), V(0, 2, 4), V(0, 2.3f, 4.8f), V(0, 2.5f, 5.5f) };
		for (int i = 0; i < at.Length; i++)
		{
			GameObject s = Make("Star " + (i + 1), go, at[i], typeof(SpriteRenderer), typeof(BoxCollider), typeof(BonusStarsScripts));
			// The stars layer is part of the track cast mask, so the rider's cast sees the stars.
			s.layer = StarsLayer;
			Get<BoxCollider>(s).size = V(5, 1, 0.5f);
			Get<BonusStarsScripts>(s).Rend = Get<Renderer>(s);
			o.JumppadBonuses.Add(Get<BonusStarsScripts>(s));
		}
		return go;
	}

	static GameObject Ice(GameObject holder, string name, ObsticleCntr.TutorialType? tutor)
	{
		GameObject go = Make(name, holder, V(0, 0), typeof(SpriteRenderer));
		// A box 2 by 0.2 by 2 centred at (0, 0.1, 1) lies flat on the ground from z 0 to 2.
		Obstacle(go, ObsticleCntr.Type.Ice, Obstacles, V(2, 0.2f, 2), V(0, 0.1f, 1), tutor);
		return go;
	}

	static GameObject Barrier(GameObject holder, string name, ObsticleCntr.TutorialType? tutor)
	{
		GameObject go = Make(name, holder, V(0, 0), typeof(SpriteRenderer));
		// A box 1 wide, 1.2 high and 0.4 deep stands on the ground, centred on z 0; tutorial
		// barriers add a sign at height 1.5.
		Obstacle(go, ObsticleCntr.Type.Obsticle, Obstacles, V(1, 1.2f, 0.4f), V(0, 0.6f, 0), tutor);
		if (tutor.HasValue)
			Make("Sign", go, V(0, 1.5f), typeof(SpriteRenderer));
		return go;
	}

	static GameObject Ball(GameObject holder, string name, ObsticleCntr.TutorialType? tutor)
	{
		GameObject go = Make(name, holder, V(0, 0), typeof(Animator));
		ObsticleCntr o = Obstacle(go, ObsticleCntr.Type.Ball, Balls, Vector3.zero, Vector3.zero, tutor);
		o.BallAnim = Get<Animator>(go);
		// The sphere sits 0.5 up on the Balls layer, so both the track cast and the ball cast see
		// it.
		GameObject ball = Make("Ball", go, V(0, 0.5f), typeof(SphereCollider), typeof(MeshRenderer));
		ball.layer = Balls;
		Particles("Partcl", go, V(0, 0.5f));
		Make("Shadow", go, V(0, 0.01f), typeof(SpriteRenderer));
		return go;
	}

	static GameObject Animal(GameObject holder, string name, Type script)
	{
		GameObject go = Make(name, holder, V(0, 0), typeof(MeshRenderer), typeof(SkeletonAnimation), script);
		// Animals get no tutorial type; their box, 2.5 by 1.5 by 0.6, stands on the ground.
		Obstacle(go, ObsticleCntr.Type.Bonus, Bonuses, V(2.5f, 1.5f, 0.6f), V(0, 0.75f, 0), null);
		Make("Tutorial", go, V(0, 2), typeof(SpriteRenderer)).SetActive(false);
		return go;
	}

	static Prefabs BuildPrefabs(GameObject h)
	{
		var p = new Prefabs();
		// Every prefab is made under the inactive holder h, so its scripts stay dormant.
		p.JumpPad = Pad(h, "JumpPad", null);
		p.JumpPadLeft = Pad(h, "JumpPadLeft", ObsticleCntr.TutorialType.JumpLeft);
		p.JumpPadRight = Pad(h, "JumpPadRight", ObsticleCntr.TutorialType.JumpRight);
		p.JumpPadFlip = Pad(h, "JumpPadFlip", ObsticleCntr.TutorialType.JumpFlip);
		p.Ice = Ice(h, "Ice", null);
		p.IceTutorial = Ice(h, "IceTutorial", ObsticleCntr.TutorialType.Ice);
		p.Barrier = Barrier(h, "Barrier", null);
		p.BarrierTutorial = Barrier(h, "BarrierTutorial", ObsticleCntr.TutorialType.Obsticle);
		p.Ball = Ball(h, "Ball", null);
		p.BallTutorial = Ball(h, "BallTutorial", ObsticleCntr.TutorialType.Ball);
		p.Penguin = Animal(h, "Penguin", typeof(PingvinScr));
		p.Walrus = Animal(h, "Walrus", typeof(MorgScr));
		p.Bear = Animal(h, "Bear", typeof(MorgScr));
		p.CheckPoint = Make("CheckPoint", h, V(0, 0), typeof(SpriteRenderer), typeof(CheckPointLine));
		p.SideTree = Make("SideTree", h, V(0, 0), typeof(SpriteRenderer), typeof(SideTreeScript));
		p.ScoreBoard = Make("ScoreBoard", h, V(3, 0), typeof(SpriteRenderer), typeof(scoreBoard));
		Get<scoreBoard>(p.ScoreBoard).Label = Label("Label", p.ScoreBoard, V(0, 1.5f));
		p.Stripe = Make("Stripe", h, V(0, 0), typeof(SpriteRenderer), typeof(Water));
		p.Stripe.transform.localScale = V(9, 1, 1);
		return p;
	}

	// ---- driving ----

	// A finger stays on its object (it follows the object while that moves, e.g. a sliding dialog).
	void Step()
	{
		// This first pass follows each finger's object and marks movement; a finger whose object
		// is hidden or destroyed keeps its last point.
		foreach (Finger f in fingers)
		{
			Vector2 at = f.On != null && f.On.activeInHierarchy ? ScreenPoint(f.On) : f.Pos;
			// Only Stationary turns into Moved; Began and Ended are sent unchanged even if the
			// object moved.
			if (f.Phase == TouchPhase.Stationary && at != f.Pos)
				f.Phase = TouchPhase.Moved;
			f.Pos = at;
		}
		// Touches go out in the order the fingers were put down, each with its own id.
		var touches = new Touch[fingers.Count];
		for (int i = 0; i < fingers.Count; i++)
			touches[i] = new Touch { fingerId = fingers[i].Id, phase = fingers[i].Phase, position = fingers[i].Pos };
		FrameLoop.Step(Frame, touches);
		// Ended fingers are dropped only after their Ended touch was sent once, and the rest
		// become Stationary; for example, Hold followed by Wait(1) sends Began once and then
		// Stationary 100 times.
		fingers.RemoveAll(f => f.Phase == TouchPhase.Ended);
		foreach (Finger f in fingers)
			f.Phase = TouchPhase.Stationary;
	}

	static Vector2 ScreenPoint(GameObject go)
	{
		// The point aims at the center of the object's 2D box when it has one: the box offset is
		// scaled by the world scale and added to the position.
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		Vector3 s = go.transform.lossyScale, at = go.transform.position;
		if (box != null)
			at += new Vector3(box.offset.x * s.x, box.offset.y * s.y, 0);
		// The projection always uses the main camera, even for objects the track camera draws.
		Vector3 screen = Camera.main.WorldToScreenPoint(at);
		return new Vector2(screen.x, screen.y);
	}

	public void Wait(float seconds)
	{
		// The step count is rounded, so Wait(0.004f) runs no frame and Wait(0.026f) runs three;
		// stepping stops early once FrameLoop reports a quit.
		int n = (int)Math.Round(seconds / Frame);
		for (int i = 0; i < n && !FrameLoop.QuitRequested; i++)
			Step();
	}

	public void Tap(string name)
	{
		// Down returns false for an unknown name, so nothing is released; a found object always
		// gets a Began frame followed by an Ended frame.
		if (Down(name))
			Release(name);
	}

	public void Hold(string name)
	{
		// The finger stays down, Stationary on every later frame, until Release or Slide acts on
		// it.
		Down(name);
	}

	bool Down(string name)
	{
		GameObject go = Find(name);
		if (go == null)
			return Say("no object named " + name);
		// The finger starts at the object's current screen point with phase Began, and one frame
		// runs at once.
		fingers.Add(new Finger { Id = nextFinger++, Name = name, On = go, Pos = ScreenPoint(go), Phase = TouchPhase.Began });
		Step();
		return true;
	}

	public void Release(string name)
	{
		// Held prints a message when no finger is on the name, and then no frame runs.
		Finger f = Held(name);
		if (f == null)
			return;
		// The Ended touch is sent in this step, and Step then removes the finger.
		f.Phase = TouchPhase.Ended;
		Step();
	}

	// The finger held on NAME moves onto OTHER: NAME gets its exit, OTHER the touch.
	public void Slide(string name, string other)
	{
		Finger f = Held(name);
		GameObject go = Find(other);
		if (go == null)
			Say("no object named " + other);
		// With no finger or no target, nothing changes and no frame runs.
		if (f == null || go == null)
			return;
		// The finger keeps its id, so the next Step sends it as Moved to the target's point: a
		// drag, not a new touch.
		f.Name = other;
		f.On = go;
		Step();
	}

	Finger Held(string name)
	{
		// When several fingers are down on one name, the first unfinished one wins.
		Finger f = fingers.Find(x => x.Name == name && x.Phase != TouchPhase.Ended);
		if (f == null)
			Say("no finger on " + name);
		return f;
	}

	public void Click(string name)
	{
		GameObject go = Find(name);
		if (go == null)
		{
			Say("no object named " + name);
			return;
		}
		// Hidden objects are refused, unlike with Call, which reaches inactive objects too.
		if (!go.activeInHierarchy)
		{
			Say(name + " is not shown");
			return;
		}
		Toggle t = go.GetComponent<Toggle>();
		IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
		// A toggle is flipped directly, and an object with neither a toggle nor handlers is only
		// reported; the loop below then calls every pointer-click handler with a fresh event,
		// without stepping a frame.
		if (t != null)
			t.isOn = !t.isOn;
		else if (handlers.Length == 0)
			Say(name + " takes no clicks");
		foreach (IPointerClickHandler h in handlers)
			h.OnPointerClick(new PointerEventData());
	}

	public void Call(string name, string componentDotMethod, string arg = null)
	{
		GameObject go = Find(name);
		if (go == null)
		{
			Say("no object named " + name);
			return;
		}
		// componentDotMethod has the form Component.Method; any text that does not split into
		// exactly two parts is refused below.
		string[] cm = componentDotMethod.Split('.');
		Component comp = null;
		// Components match by their short type name, and if several match, the last one wins.
		foreach (Component c in go.GetComponents<Component>())
			if (c.GetType().Name == cm[0])
				comp = c;
		if (comp == null || cm.Length != 2)
		{
			Say(name + " has no component " + cm[0]);
			return;
		}
		// A null arg calls with no value; otherwise the call takes exactly one.
		int argc = arg == null ? 0 : 1;
		MethodInfo m = null;
		// A method fits if it has exactly argc parameters, or more with the one at index argc
		// optional; the last fitting overload wins.
		foreach (MethodInfo mi in comp.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			if (mi.Name == cm[1] && mi.GetParameters().Length >= argc && (mi.GetParameters().Length == argc || mi.GetParameters()[argc].IsOptional))
				m = mi;
		if (m == null)
		{
			Say(cm[0] + " has no method " + cm[1] + (argc == 1 ? " taking one value" : ""));
			return;
		}
		// Every slot starts as Type.Missing, and OptionalParamBinding lets the optional ones take
		// their defaults.
		ParameterInfo[] ps = m.GetParameters();
		var args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			args[i] = Type.Missing;
		try
		{
			if (argc == 1)
			{
				Type pt = ps[0].ParameterType;
				// The value is converted by the first parameter's type: bool by bool.Parse, enums
				// by name, everything else through an invariant double; for example, "2.5" for an
				// int gives 2, because Convert rounds halves to even.
				args[0] = pt == typeof(bool) ? (object)bool.Parse(arg) : pt.IsEnum ? Enum.Parse(pt, arg) : Convert.ChangeType(double.Parse(arg, CultureInfo.InvariantCulture), pt);
			}
			m.Invoke(comp, BindingFlags.OptionalParamBinding, null, args, CultureInfo.InvariantCulture);
		}
		catch (TargetInvocationException e)
		{
			// Exceptions thrown inside the called method go to standard error, not standard
			// output.
			Console.Error.WriteLine(e.InnerException);
		}
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
		{
			// Parsing and conversion failures are reported as a bad value, and nothing is called.
			Say("bad value " + arg + " for " + componentDotMethod);
		}
	}

	static bool Say(string line)
	{
		Console.WriteLine(line);
		// Returns false so that bool methods can report and fail in one statement.
		return false;
	}

	// ---- looking ----

	static IEnumerable<GameObject> All()
	{
		// Depth-first pre-order over all roots of the active scene, inactive objects included;
		// roots and children are pushed in reverse so they come out in hierarchy order.
		var stack = new Stack<Transform>();
		GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
		for (int i = roots.Length - 1; i >= 0; i--)
			stack.Push(roots[i].transform);
		while (stack.Count > 0)
		{
			Transform t = stack.Pop();
			yield return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--)
				stack.Push(t.GetChild(i));
		}
	}

	// By name, active objects first.
	public GameObject Find(string name)
	{
		// Returns the first active match in All's order, otherwise the first inactive one,
		// otherwise null.
		GameObject inactive = null;
		foreach (GameObject go in All())
		{
			if (go.name != name)
				continue;
			if (go.activeInHierarchy)
				return go;
			if (inactive == null)
				inactive = go;
		}
		return inactive;
	}

	public string Show()
	{
		var sb = new StringBuilder();
		string layout = "none";
		// Among the layouts, in their stored order, the last active one wins.
		foreach (GameObject l in layouts)
			if (l != null && l.activeInHierarchy)
				layout = l.name;
		sb.Append("layout: ").Append(layout).Append('\n');
		// Writes one line per active object and component kind: text when not empty, fill with two
		// decimals (0.5 gives 0.50), toggle on or off, and the skeleton animation when it has a
		// name.
		foreach (GameObject go in All())
		{
			if (!go.activeInHierarchy)
				continue;
			Text t = go.GetComponent<Text>();
			if (t != null && !string.IsNullOrEmpty(t.text))
				sb.Append("text ").Append(go.name).Append(": ").Append(t.text).Append('\n');
			Image i = go.GetComponent<Image>();
			if (i != null)
				sb.Append("fill ").Append(go.name).Append(": ").Append(i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
			Toggle g = go.GetComponent<Toggle>();
			if (g != null)
				sb.Append("toggle ").Append(go.name).Append(": ").Append(g.isOn ? "on" : "off").Append('\n');
			SkeletonAnimation a = go.GetComponent<SkeletonAnimation>();
			if (a != null && !string.IsNullOrEmpty(a.AnimationName))
				sb.Append("anim ").Append(go.name).Append(": ").Append(a.AnimationName).Append('\n');
		}
		// The trailing newline is trimmed, so the result never ends with one.
		return sb.ToString().TrimEnd('\n');
	}

	public string Where(string name)
	{
		GameObject go = Find(name);
		if (go == null)
			return "no object named " + name;
		Vector3 p = go.transform.position;
		// Prints the world position with two decimals, e.g. "Exit active at 7.60 -4.10 0.00" while
		// the menu is shown.
		return string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0.00} {3:0.00} {4:0.00}", name, go.activeInHierarchy ? "active" : "inactive", p.x, p.y, p.z);
	}
}
