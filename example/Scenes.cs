// The scenes, built in code as the engine would load them: the objects each scene holds that the
// scripts look up, with blank clips, materials and meshes in place of art and sound.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Each map becomes a scene Map_ plus its name. Map builds all of them, so here they differ
	/// only in name.
	/// </summary>
	public static readonly string[] Maps = { "Farm", "Ice", "Underwater", "Wasteland", "Moon", "Battlefield" };

	/// <summary>The current scene's prefabs by name, for the example's arrive command.</summary>
	public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// The parent is set before components are added, and components are added in the order given.
	/// The constructor registers the object with the engine.
	/// </summary>
	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Marks the object as a template, which keeps it and its children hidden and out of
	/// FindObjectsOfType. It is recorded by name for arrive, and a later prefab of the same name
	/// replaces it in the table.
	/// </summary>
	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Engine.Prefab(Make(name, null, components));
		Prefabs[name] = go;
		return go;
	}

	static T Get<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	/// <summary>
	/// A child object holding a UILabel with that text.
	/// </summary>
	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Get<UILabel>(Make(name, parent, typeof(UILabel)));
		label.text = text;
		return label;
	}

	static AudioClip Clip(string name) { return new AudioClip(name); }

	/// <summary>
	/// GUIManager first, with every GameObject field made and named after it: screens (with a
	/// UIPanel) at the top, each button under the screen its name starts with. Only `shown` stays up.
	/// </summary>
	static GUIManager Gui(string shown)
	{
		// Both scenes call Gui first, so clearing here limits Prefabs to the current scene's
		// prefabs.
		Prefabs.Clear();
		GUIManager gui = Get<GUIManager>(Make("GUIManager", null, typeof(GUIManager)));
		// Every public GameObject field of GUIManager, taken in reflection order.
		FieldInfo[] fields = typeof(GUIManager).GetFields().Where(f => f.FieldType == typeof(GameObject)).ToArray();
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
		foreach (FieldInfo f in fields)
		{
			// A field's screen is the longest other field name it starts with, followed by an
			// underscore. So A_B_C goes under A_B rather than A when both are fields. Any field
			// starting with GScreen_Demo goes under it even without the underscore. A field is
			// never its own screen.
			string screen = fields.Select(s => s.Name).Where(s => f.Name.StartsWith(s + "_") || (f.Name.StartsWith("GScreen_Demo") && s == "GScreen_Demo" && f.Name != s))
				.OrderByDescending(s => s.Length).FirstOrDefault();
			// made[screen] must already exist, so each screen field has to come before its buttons
			// in reflection order; otherwise the lookup throws KeyNotFoundException. Top-level
			// screens get a UIPanel, buttons get no components.
			GameObject go = screen == null ? Make(f.Name, null, typeof(UIPanel)) : Make(f.Name, made[screen]);
			// Only top-level screens are switched on or off; buttons stay active and show with
			// their screen. With Gui(null) every screen starts hidden.
			if (screen == null) go.active = f.Name == shown;
			made[f.Name] = go;
			f.SetValue(gui, go);
		}

		// hardware settings
		GameObject settings = gui.GMenu_SettingsHardware;
		GameObject up = Make("ContainerUp", settings), down = Make("ContainerDown", settings);
		GameObject slider = Make("GSlider_SoundVolume", up, typeof(UISlider), typeof(VolumeChangeReceiver));
		// The slider reports to its own object, so ForceUpdate's message goes to the scripts
		// there, VolumeChangeReceiver among them.
		Get<UISlider>(slider).eventReceiver = slider;
		PanelSettingsHardware hardware = settings.AddComponent<PanelSettingsHardware>();
		hardware.GSlider_SoundVolume = slider;
		hardware.GCheckBox_Vibes = Make("GCheckBox_Vibes", up, typeof(UICheckbox));
		hardware.GCheckBox_Shadows = Make("GCheckBox_Shadows", up, typeof(UICheckbox));
		hardware.GCheckBox_CameraLock = Make("GCheckBox_CameraLock", up, typeof(UICheckbox));
		// Moves the calibration button, which the loop made under the hardware screen, into
		// ContainerDown.
		gui.GMenu_SettingsHardware_Calibration.transform.parent = down.transform;
		hardware.ContainerUp = up;
		hardware.ContainerDown = down;

		gui.GScreen_Calibration.AddComponent<PanelCalibration>().Label = Label("Label", gui.GScreen_Calibration);
		Make("Spinner", gui.GScreenLoading, typeof(SpinWaiting));
		Label("LabelFPS", gui.GScreen_FPS).gameObject.AddComponent<UILabelFPS>();
		gui.GScreen_Story.AddComponent<EndOfStory>().Loading = gui.GScreenLoading;
		// The waiting panel is not a GUIManager field, so it is made here as its own root and
		// starts hidden.
		GameObject waiting = Make("GScreen_Waiting", null, typeof(UIPanel));
		waiting.active = false;
		GUIWaitingScreen waitingScreen = Make("GUIWaitingScreen", null, typeof(GUIWaitingScreen)).GetComponent<GUIWaitingScreen>();
		waitingScreen.PanelWaiting = waiting;
		waitingScreen.Label = Label("Label", waiting);
		return gui;
	}

	static void Music(bool menu)
	{
		// The four clips are blank and named after their fields. loop_Main is set for the menu and
		// loop_Game for the maps.
		MusicManager music = Get<MusicManager>(Make("MusicManager", null, typeof(MusicManager)));
		music.clip_Story = Clip("clip_Story");
		music.clip_Main = Clip("clip_Main");
		music.clip_Game = Clip("clip_Game");
		music.clip_End = Clip("clip_End");
		music.loop_Main = menu;
		music.loop_Game = !menu;
	}

	public static void MainMenu()
	{
		// Only GMenu_Main is shown; every other screen starts hidden.
		GUIManager gui = Gui("GMenu_Main");
		Make("MainMenuNGUI", null, typeof(MainMenuNGUI));
		Music(true);

		GameObject select = gui.GMenu_SelectMap;
		PanelSelectStadiumNew stadium = select.AddComponent<PanelSelectStadiumNew>();
		// The buttons, the label and the grid are plain children of the select-map screen.
		stadium.ButtonLimit = Make("ButtonLimit", select);
		stadium.ButtonPowerupOn = Make("ButtonPowerupOn", select);
		stadium.ButtonPowerupOff = Make("ButtonPowerupOff", select);
		stadium.ButtonComputerOn = Make("ButtonComputerOn", select);
		stadium.ButtonComputerOff = Make("ButtonComputerOff", select);
		stadium.LabelLimit = Label("LabelLimit", select);
		stadium.MapGrid = Make("MapGrid", select, typeof(UIGrid));
		stadium.UIManager = gui;

		// A template, so it stays hidden. Its preview sprite, play button and description label
		// are its own children, so when it is cloned, these references are pointed at the copy's
		// children.
		GameObject item = Prefab("MapGridItemPrefab", typeof(MapGridItem), typeof(UIDragObject));
		MapGridItem mapItem = Get<MapGridItem>(item);
		mapItem.previewSprite = Get<UISprite>(Make("Preview", item, typeof(UISprite)));
		mapItem.playButton = Make("ButtonPlay", item, typeof(UISprite), typeof(UIImageButton));
		// The image button drives the sprite on its own object.
		Get<UIImageButton>(mapItem.playButton).target = Get<UISprite>(mapItem.playButton);
		mapItem.descriptionLabel = Make("Description", item, typeof(UILabel), typeof(UILocalizeFix));
		stadium.MapGridItemPrefab = item;
	}

	static Material Mat(string name, Color color) { return new Material { name = name, color = color }; }

	/// <summary>
	/// Gives the object a MeshFilter and a MeshRenderer with the shared material; show prints the
	/// colour when it is not white.
	/// </summary>
	static MeshRenderer Look(GameObject go, Material material)
	{
		go.AddComponent<MeshFilter>();
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = material;
		return r;
	}

	static GameObject Billboard(string name, Type type)
	{
		GameObject go = Prefab(name, type);
		// Half-transparent black, so show reports its colour.
		Look(go, Mat(name, new Color(0, 0, 0, 0.5f)));
		return go;
	}

	static AudioClip[] Clips(string name) { return new[] { Clip(name + "1"), Clip(name + "2") }; }

	/// <summary>
	/// Spawn points sit at y 0 with the given prefab and team. The powerup points below are raised
	/// to y 0.5 and use team -1.
	/// </summary>
	static GameObject Spawn(string name, float x, float z, GameObject prefab, int team)
	{
		GameObject go = Make(name, null, typeof(SpawnPoint));
		go.transform.position = new Vector3(x, 0, z);
		SpawnPoint spawn = Get<SpawnPoint>(go);
		spawn.prefab = prefab;
		spawn.teamID = team;
		return go;
	}

	static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	/// <summary>
	/// A Map_ scene: the field runs along z, team 0 defends gate-t0 at z -15 and attacks gate-t1 at
	/// z 15; team 1's spawn points mirror team 0's through the centre.
	/// </summary>
	public static void Map()
	{
		// Gui(null): every screen starts hidden.
		GUIManager gui = Gui(null);
		GameObject hud = Make("HUD", null, typeof(HUD), typeof(GUIHUD), typeof(GUISummary), typeof(GUISplashText));
		GUIHUD guiHud = Get<GUIHUD>(hud);
		guiHud.LabelTeam0Name = Label("LabelTeam0Name", gui.GScreen_HUD);
		guiHud.LabelTeam1Name = Label("LabelTeam1Name", gui.GScreen_HUD);
		guiHud.LabelCounter = Label("LabelCounter", gui.GScreen_HUD);
		guiHud.LabelTimer = Label("LabelTimer", gui.GScreen_HUD);
		GUISummary summary = Get<GUISummary>(hud);
		summary.LabelCounter = Label("LabelCounter", gui.GScreen_Summary);
		summary.LabelTeam0Name = Label("LabelTeam0Name", gui.GScreen_Summary);
		summary.LabelTeam1Name = Label("LabelTeam1Name", gui.GScreen_Summary);
		summary.LabelStatus = Label("LabelStatus", gui.GScreen_Summary);
		summary.SpriteA = Make("SpriteA", gui.GScreen_Summary, typeof(UISprite));
		summary.SpriteB = Make("SpriteB", gui.GScreen_Summary, typeof(UISprite));
		// The splash prefab has no script of its own, only a TextMesh child drawn in white.
		GameObject splash = Prefab("PrefabSplashTextLabel");
		Look(Make("Text", splash, typeof(TextMesh)), Mat("splash", Color.white));
		Get<GUISplashText>(hud).PrefabSplashTextLabel = splash;
		GameObject splashes = Make("ContainerSplashText", gui.GPanelContainer);
		gui.GPanelContainer.AddComponent<HideSplashText>().SlashTextContainer = splashes;
		GameObject dialog = Prefab("DialogBoxPrefab", typeof(DialogBoxPrefab));
		DialogBoxPrefab buttons = Get<DialogBoxPrefab>(dialog);
		buttons.ButonAllow = Make("ScreenDialogBox_ButtonAllow", dialog);
		buttons.ButonDisallow = Make("ScreenDialogBox_ButtonDisallow", dialog);
		buttons.ButonOk = Make("ScreenDialogBox_ButtonOk", dialog);
		Label("Label", dialog);
		Make("ContainerDialogBox", gui.GPanelContainer, typeof(DialogBoxContainer)).GetComponent<DialogBoxContainer>().prefab = dialog;

		// The touch command casts through this camera onto the ground at layer 9, which lies 100
		// units below it.
		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(CameraController));
		// straight above the field looking down, the screen's right along the field (+z), its up along -x
		cam.transform.position = new Vector3(0, 100, 0);
		cam.transform.rotation = Quaternion.LookRotation(-Vector3.up, -Vector3.right);

		GameObject shadow = Billboard("Shadow", typeof(Shadow));
		GameObject force = Billboard("ForceIndicator", typeof(ForceIndicator));
		// Five one-pixel textures as the indicator's steps.
		for (int i = 0; i < 5; i++) Get<ForceIndicator>(force).steps.Add(new Texture2D(1, 1));
		GameObject radius = Billboard("RadiusIndicator", typeof(RadiusIndicator));

		// Pawns are on layer 8. The unit box at height 1.5 and the sphere at 0.5 are their two
		// colliders.
		GameObject pawn = Prefab("soccer", typeof(SoccerPawnSerialized), typeof(Rigidbody), typeof(NetworkView));
		pawn.layer = 8;
		Box(pawn, new Vector3(0, 1.5f, 0), Vector3.one, false);
		SphereCollider foot = pawn.AddComponent<SphereCollider>();
		foot.center = new Vector3(0, 0.5f, 0);
		SoccerPawn soccer = Get<SoccerPawn>(pawn);
		soccer.prefabShadow = shadow;
		soccer.prefabForceIndicator = force;
		soccer.prefabRadiusIndicator = radius;
		GameObject male = Make("male", pawn);
		Make("body", male);
		Look(Make("armHead", male), Mat("armHead", Color.white));

		GameObject ball = Prefab("ball", typeof(BallPawnSerialized), typeof(Rigidbody), typeof(SphereCollider), typeof(TrailRenderer), typeof(NetworkView));
		ball.transform.position = new Vector3(0, 0.5f, 0);
		Look(ball, Mat("ball", Color.white));
		BallPawn ballPawn = Get<BallPawn>(ball);
		ballPawn.prefabShadow = shadow;
		ballPawn.colorLight = new Color(0.5f, 0.8f, 1);
		ballPawn.colorHeavy = new Color(0.3f, 0.3f, 0.3f);

		GameObject powerup = Prefab("powerup", typeof(PowerupSerialized), typeof(NetworkView));
		Box(powerup, Vector3.zero, Vector3.one, true);

		GameObject lightning = Prefab("Lightning", typeof(LightningBolt), typeof(ParticleEmitter));
		lightning.transform.position = new Vector3(0, 20, 0);
		Look(lightning, Mat("lightning", Color.white));

		GameObject match = Make("MatchManager", null, typeof(FXManager), typeof(NetworkView), typeof(MatchManager));
		MatchManager mm = Get<MatchManager>(match);
		mm.prefabBall = ball;
		mm.matTeam0 = Mat("team0", new Color(1, 0, 0));
		mm.matTeam1 = Mat("team1", new Color(0, 0, 1));
		// Team 0 spawn-point names as made in the loop below, kept as written; p1 and p4 each
		// appear twice.
		mm.aiPairs = new List<string> { "soccer-t0-p0", "soccer-t0-p1", "soccer-t0-p1", "soccer-t0-p4", "soccer-t0-p4", "soccer-t0-p10" };
		FXManager fx = Get<FXManager>(match);
		mm.fxManager = fx;
		fx.cameraController = Get<CameraController>(cam);
		fx.pEffectLighting = lightning;
		fx.pEffectGoal = Prefab("EffectGoal");
		fx.pEffectSpawn = Prefab("EffectSpawn");
		fx.pEffectPowerup = Prefab("EffectPowerup");
		fx.pEffectSmoke = Prefab("EffectSmoke");
		// Each AudioClip field gets a clip named after it. Each AudioClip[] field gets two clips
		// with 1 and 2 appended, so a field x gets x1 and x2.
		foreach (FieldInfo f in typeof(FXManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(fx, Clip(f.Name));
			else if (f.FieldType == typeof(AudioClip[])) f.SetValue(fx, Clips(f.Name));

		// The ground is on layer 9, the one the touch command casts against. It is a 60 by 60 slab
		// centred on the origin, 0.02 thick.
		GameObject ground = Make("helper", null);
		ground.layer = 9;
		Box(ground, Vector3.zero, new Vector3(60, 0.02f, 60), false);
		for (int team = 0; team < 2; team++)
		{
			// side is 1 for team 0 and -1 for team 1, so team 1 mirrors team 0 through the centre.
			// Team 0's gate is at z -15 and team 1's at z 15. Team 0's p1 is at (-4, -8) and team
			// 1's at (4, 8).
			float side = team == 0 ? 1 : -1;
			GameObject gate = Make("gate-t" + team, null, typeof(GatePawn));
			gate.transform.position = new Vector3(0, 0, -15 * side);
			gate.transform.localScale = new Vector3(6, 1, 1);
			Box(gate, Vector3.zero, Vector3.one, true);
			// p0 stands 2 units in front of its own gate and is handed to that team's goalie
			// below.
			GameObject keeper = Spawn("soccer-t" + team + "-p0", 0, -13 * side, pawn, team);
			Spawn("soccer-t" + team + "-p1", -4 * side, -8 * side, pawn, team);
			Spawn("soccer-t" + team + "-p4", 4 * side, -3 * side, pawn, team);
			Spawn("soccer-t" + team + "-p10", -4 * side, 7 * side, pawn, team);
			GameObject goalie = Make("goalie-t" + team, null, typeof(GoalieController));
			// Goalies are on layer 10: a 3 by 0.5 by 0.3 box at z -14.8 times side, just in front
			// of the gate line.
			goalie.layer = 10;
			goalie.transform.position = new Vector3(0, 0.25f, -14.8f * side);
			Box(goalie, Vector3.zero, new Vector3(3, 0.5f, 0.3f), false);
			Get<GoalieController>(goalie).goalieSpawnPoint = Get<SpawnPoint>(keeper);
		}
		// Two powerup points on the centre line at x -6 and 6, raised to 0.5, with team -1.
		Spawn("powerup-a", -6, 0, powerup, -1).transform.position = new Vector3(-6, 0.5f, 0);
		Spawn("powerup-b", 6, 0, powerup, -1).transform.position = new Vector3(6, 0.5f, 0);
		GameObject bounds = Make("bounds", null, typeof(BallBounds));
		// A trigger 22 wide in x and 32 long in z, centred, so it reaches z ±16, one unit past
		// each gate.
		Box(bounds, Vector3.zero, new Vector3(22, 10, 32), true);
		Music(false);
		SoundManager sound = Make("SoundManager", null, typeof(SoundManager), typeof(MessengerHelper)).GetComponent<SoundManager>();
		// Every public field of SoundManager is set to a clip named after it, so all of them must
		// be AudioClip fields or SetValue throws.
		foreach (FieldInfo f in typeof(SoundManager).GetFields()) f.SetValue(sound, Clip(f.Name));
		Make("SplashTextButton", null, typeof(SplashTextButton));
		// Plain named objects with no components.
		foreach (string name in new[] { "Button - SplashText1", "Button - SplashText2", "Button - Summary1", "Button - Summary2" }) Make(name, null);
		Make("DialogBoxButtonTest", null, typeof(DialogBoxButtonTest));
		Make("NetworkStartTime", null, typeof(NetworkStartTime));
	}
}
