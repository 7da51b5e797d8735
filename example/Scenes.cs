/*
 * Registers the three level builders in Host.Scenes so that Application.LoadLevel can run them,
 * and supplies the helpers they share. Menu and OpenWorld build the same objects and differ only
 * in the flag they pass to MenuRig and World. Each builder adds components first and sets their
 * fields afterwards, which works because Host holds back Awake and OnEnable until the builder
 * returns. Host.Reset empties the scene table, so Register must run again after every reset.
 */
using UnityEngine;

/// <summary>
/// Builds the scenes the example reaches, with the objects their scripts look up, as the engine would load
/// them; the tests build the others with the same pieces.
/// </summary>
public static class Scenes {
	public static void Register () {
		Host.Scenes["Splash"] = Splash;
		Host.Scenes["Menu"] = Menu;
		Host.Scenes["OpenWorld"] = OpenWorld;
	}

	/// <summary>
	/// The parent is set first so that localPosition is then read relative to it. With a null
	/// parent, localPosition is the world position.
	/// </summary>
	public static GameObject Make (string name, Transform parent, Vector3 localPosition) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// Each clip lasts one second and is stored under its own name. The Animation is returned so a
	/// caller can keep it, as World does for the butterfly.
	/// </summary>
	public static Animation Clips (GameObject go, params string[] names) {
		Animation anim = go.AddComponent<Animation>();
		foreach (string n in names) {
			anim.AddClip(new AnimationClip { name = n, length = 1f }, n);
		}
		return anim;
	}

	// A model that unfolds when it appears beside the road and folds with its segment.
	public static GameObject Piece (string name) {
		GameObject go = Make(name, null, new Vector3(0, -100, 0));
		go.AddComponent<Renderer>();
		Clips(go, "Unfold");
		go.AddComponent<Folder>();
		go.AddComponent<OpenWorldDecoObject>();
		return go;
	}

	// Every scene holds the profile keeper and the four text readers.
	public static void Common () {
		// The character field is set after AddComponent. Inside a scene build that still comes
		// before Awake, but outside one Awake would already have run. The reader objects are named
		// from the enum, for example "TextDIANE".
		new GameObject("WorldState").AddComponent<WorldState>();
		foreach (NPC npc in new NPC[] { NPC.DIANE, NPC.JEAN, NPC.PIERRE, NPC.FRANCOIS }) {
			new GameObject("Text" + npc).AddComponent<TextReader>().character = npc;
		}
	}

	public static void Splash () {
		new GameObject("SplashScreen").AddComponent<SplashScreen>();
	}

	public static void Menu () {
		// With true, the start pack sits at the origin and the manager gets demoMode true.
		// OpenWorld builds the same objects with false.
		Common();
		MenuRig(true);
		World(true);
	}

	public static void OpenWorld () {
		Common();
		MenuRig(false);
		World(false);
	}

	/// <summary>
	/// The 1.5 by 1 by 0.2 box collider is centred on the button, and that box is what
	/// Physics.Raycast tests. So x and y, relative to the pack, place both the button and its
	/// clickable area.
	/// </summary>
	static void Button (Transform pack, string name, ButtonFunction function, float x, float y) {
		GameObject go = Make(name, pack, new Vector3(x, y, 0));
		go.AddComponent<Animator>();
		go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 0.2f);
		go.AddComponent<PostIt>().function = function;
	}

	static void ScreenCamera (Transform parent, string name, string text) {
		GameObject go = Make(name, parent, Vector3.zero);
		go.AddComponent<Camera>();
		go.AddComponent<DisableCameraASAP>();
		// Every screen camera gets a text child with the same name. Only a path through its
		// camera, such as "/CameraMenuIngame/CameraProfil2/TextDay", tells them apart.
		Make(text, go.transform, Vector3.zero).AddComponent<TextMesh>();
	}

	// The menu's packs of buttons, in view at the origin and hidden above it, and the camera that sees them.
	public static void MenuRig (bool startScreen) {
		new GameObject("MenuManager").AddComponent<MenuManager>().startScreen = startScreen;
		GameObject cam = Make("CameraMenuIngame", null, new Vector3(0, 0, -10));
		cam.AddComponent<Camera>();
		for (int i = 1; i <= 3; ++i) {
			ScreenCamera(cam.transform, "CameraProfil" + i, "TextDay");
		}
		foreach (string v in new string[] { "Music", "Fx", "Amb" }) {
			ScreenCamera(cam.transform, "CameraVolume" + v, "TextVolume");
		}

		// When startScreen is false, the start pack is parked at y 10, the same spot where the
		// profile pack waits.
		Transform start = Make("StartScreenPack", null, startScreen ? Vector3.zero : new Vector3(0, 10, 0)).transform;
		Button(start, "Jouer", ButtonFunction.DEBUT_CHOIX_PROFIL, -3, 1);
		Button(start, "Options", ButtonFunction.DEBUT_OPTIONS, -1, 1);
		Button(start, "Credits", ButtonFunction.CREDITS, 1, 1);
		Button(start, "Quitter", ButtonFunction.QUITTER, 3, 1);

		Transform profiles = Make("ChooseProfilePack", null, new Vector3(0, 10, 0)).transform;
		for (int i = 1; i <= 3; ++i) {
			// For i = 1, 2 and 3 this gives columns at x = -3, 0 and 3. The enum additions step to
			// the next values, so i = 2 gives DEBUT_PROFIL1 + 1, DELETE1 + 1 and CONFIRM_DELETE1 +
			// 1.
			float x = 3 * (i - 2);
			Button(profiles, "Profil" + i, ButtonFunction.DEBUT_PROFIL1 + (i - 1), x, 1);
			Button(profiles, "Delete" + i, ButtonFunction.DELETE1 + (i - 1), x, -1);
			Button(profiles, "ConfirmD" + i, ButtonFunction.CONFIRM_DELETE1 + (i - 1), x, -2.5f);
		}
		Button(profiles, "Retour", ButtonFunction.RETOUR, 0, -4);

		Transform options = Make("OptionsPack", null, new Vector3(0, 16, 0)).transform;
		Button(options, "Music", ButtonFunction.MUSIC_VOLUME, -3, 1);
		Button(options, "Fx", ButtonFunction.FX_VOLUME, 0, 1);
		Button(options, "Amb", ButtonFunction.AMB_VOLUME, 3, 1);
		Button(options, "Retour", ButtonFunction.RETOUR, -2, -2);
		Button(options, "BackToMenu", ButtonFunction.BACK_TO_MENU, 2, -2);
	}

	// The road with a fence generator on its head, the avatar, the camera behind it, the mountains, a
	// butterfly and the three houses of the round.
	public static void World (bool demoMode) {
		Road road = new GameObject("Road").AddComponent<Road>();
		// The head is a root object of its own, not a child of the road. The fence template made
		// by Piece is also a live root object in the scene.
		road.head = new GameObject("RoadHead").transform;
		road.head.gameObject.AddComponent<FenceGenerator>().prefab = Piece("Fence");

		OpenWorldAvatar avatar = new GameObject("Avatar").AddComponent<OpenWorldAvatar>();
		GameObject cam = Make("Main Camera", null, new Vector3(0, 3, -6));
		// Only this camera carries the MainCamera tag, which Unity's Camera.main looks for. The
		// menu cameras keep the default "Untagged".
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<OpenWorldCamera>().avatar = avatar.transform;

		Mountains mountains = new GameObject("Mountains").AddComponent<Mountains>();
		GameObject mountain = Make("Mountain", null, Vector3.zero);
		mountain.AddComponent<Renderer>();
		Clips(mountain, "Unfold");
		mountains.prefabs = new GameObject[] { mountain };
		mountains.viewer = cam.transform;

		Butterfly butterfly = Make("Butterfly", null, new Vector3(30, 1, -30)).AddComponent<Butterfly>();
		butterfly.avatar = avatar.transform;
		butterfly.anim = Clips(butterfly.gameObject, "Fly");

		OpenWorldManager manager = new GameObject("OpenWorldManager").AddComponent<OpenWorldManager>();
		manager.demoMode = demoMode;
		manager.road = road;
		manager.avatar = avatar;
		// The Twins house holds two NPCs through House's params array. Each house gets its own
		// template, named "House" plus its scene name.
		manager.houses = new HouseInfo[] {
			House("Diane", NPC.DIANE),
			House("Twins", NPC.JEAN, NPC.PIERRE),
			House("Francois", NPC.FRANCOIS)
		};
	}

	static HouseInfo House (string scene, params NPC[] npc) {
		HouseInfo house = new HouseInfo();
		house.npc = npc;
		house.sceneName = scene;
		house.openWorldPrefab = Piece("House" + scene);
		return house;
	}
}
