/*
 * Base of every test class: the constructor resets the host and the sound stub, points the save
 * folder at a fresh temporary directory and registers the scenes, adding builders for the desk and
 * the three houses, and Dispose deletes that directory. Tests call Start or Load, which load a
 * level and step one frame, then drive it through Player and the Fold, Pick and Find helpers,
 * which look objects up by their path in the scene. Parallel runs are off because the host, the
 * sound stub and WorldState are static and shared by all tests.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets both engines for each test, gives it a save folder of its own, and builds the scenes the
/// example does not reach: the desk and the three houses.
/// </summary>
public abstract class GameTest : IDisposable {
	protected const float Frame = Player.Frame;

	protected GameTest () {
		Host.Reset();
		// Both resets come before any scene loads, so banks, events and RTPC values from an
		// earlier test never reach the lists this test asserts on.
		AkSoundEngine.Reset();
		// A folder per test keeps profile files written by one test out of the next; Dispose
		// removes it with everything in it.
		Host.PersistentDataPath = Directory.CreateTempSubdirectory("postman-test-").FullName;
		Scenes.Register();
		// These entries are added after Register, so they override any builder it gave under the
		// same names.
		Host.Scenes["Boot"] = Scenes.Common;
		Host.Scenes["Desk"] = Desk;
		Host.Scenes["Diane"] = Diane;
		Host.Scenes["Twins"] = Twins;
		Host.Scenes["Francois"] = Francois;
	}

	public void Dispose () {
		Directory.Delete(Host.PersistentDataPath, true);
	}

	protected static WorldState World { get { return WorldState.get; } }

	// A profile in slot 0 on that day with the houses in order, then the level.
	protected static void Start (string level, int day) {
		// Boot loads before the fields are set and the level after, so the level starts with slot
		// 0, that day and houses in the order 0, 1, 2.
		Load("Boot");
		World.currentProfileNumber = 0;
		World.currentDay = day;
		World.data.housesOrder = new int[] { 0, 1, 2 };
		Load(level);
	}

	protected static void Load (string level) {
		Application.LoadLevel(level);
		// One frame is stepped so the new scene has run once before the test looks at it.
		Host.Step(Frame);
	}

	protected static bool Posted (string eventName) {
		// Matches any posting since the constructor's reset, not only the latest one.
		return AkSoundEngine.PostedEvents.Exists(e => e.Key == eventName);
	}

	protected static T Find<T> (string path) where T : Component {
		return GameObject.Find(path).GetComponent<T>();
	}

	static void Desk () {
		Scenes.Common();
		Scenes.MenuRig(false);
		GameObject cam = Scenes.Make("DeskCamera", null, new Vector3(0, 0, -10));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject toy = Scenes.Make("Flexagon", null, Vector3.zero);
		toy.AddComponent<Animator>();
		foreach (string part in new string[] { "flexagone_01", "flexagone_02", "other_flexagone" }) {
			// other_flexagone sits at z 2, behind the two front parts as seen from the camera at z
			// -10.
			GameObject p = Scenes.Make(part, toy.transform, new Vector3(0, 0, part == "other_flexagone" ? 2 : 0));
			p.AddComponent<Renderer>();
			p.AddComponent<BoxCollider>();
		}
		Flexagon flex = toy.AddComponent<Flexagon>();
		flex.sceneIdentification = SceneCode.DESK;
		flex.postIt = Scenes.Make("PostIt", null, new Vector3(3, 0, 0));
		flex.postIt.AddComponent<BoxCollider>();
		flex.postIt.AddComponent<ObjectAnim>()._anim = Scenes.Clips(flex.postIt, "Validate");
		flex.letterText = Scenes.Make("LetterText", null, Vector3.zero);
		flex.letterText.AddComponent<TextMesh>();
		flex.letterBG = Scenes.Make("LetterBG", null, Vector3.zero);
		flex.letterBG.AddComponent<Renderer>();
		flex.portrait = Scenes.Make("Portrait", null, Vector3.zero);
		flex.portrait.AddComponent<Renderer>();
		// Three background materials named letter1 to letter3 and four portraits named after NPC 0
		// to 3; DeskTests compares these names, so renaming them breaks its assertions.
		for (int i = 0; i < 4; ++i) {
			if (i < 3) flex.letterBGMaterials[i] = new Material { name = "letter" + (i + 1) };
			flex.portraitMaterials[i] = new Material { name = ((NPC)i).GetName() };
		}
	}

	// What every house holds: the rider with its animations and fader, the camera that spirals in, the
	// overlays, and the residents.
	static GameObject House (string bank) {
		Scenes.Common();
		Scenes.MenuRig(false);
		// The rider starts at (0, 0, -6); HouseTests waits for it to come back to exactly this
		// point after a letter scene.
		GameObject fakteur = Scenes.Make("__Fakteur", null, new Vector3(0, 0, -6));
		Scenes.Clips(fakteur, "Stand", "Move", "Stop", "GiveRight", "GiveRightStand");
		fakteur.AddComponent<ScreenFader>();
		GameObject cam = Scenes.Make("__Camera", null, Vector3.zero);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// Look-around starts off, and the tests expect it on only once the intro has handed over.
		cam.AddComponent<CameraLookAround>().enabled = false;
		CameraRotation intro = cam.AddComponent<CameraRotation>();
		intro.wwiseBankName = bank;
		intro._startTarget = Scenes.Make("HouseDoor", null, new Vector3(0, 1, 5)).transform;
		intro._endTarget = fakteur.transform;
		Scenes.Make("__CutSceneFade", null, Vector3.zero).AddComponent<GUITexture>();
		Scenes.Make("__Feedback", null, new Vector3(0.5f, 0.5f, 0)).AddComponent<GUIText>();
		// The wallpaper starts hidden; the letter-scene test expects it shown while the feedback
		// text is up.
		Scenes.Make("__FeedbackWallpaper", null, Vector3.zero).AddComponent<GUITexture>().enabled = false;
		GameObject mailbox = Scenes.Make("Mailbox", null, new Vector3(2, 0, -7));
		mailbox.AddComponent<BoxCollider>();
		Scenes.Make("Box", mailbox.transform, Vector3.zero).AddComponent<Renderer>();
		// The Sunday test expects this mailbox's collider and its Box child's renderer to be off
		// on day 6.
		mailbox.AddComponent<KillMeOnSunday>();
		return fakteur;
	}

	protected static string Letter { get { return Find<TextMesh>("/LetterText").text; } }

	// Clicks the toy; the test moves its Animator through the fold as the controller would.
	protected static void Fold () {
		Player.Click(Camera.main, GameObject.Find("/Flexagon/flexagone_01"));
		Animator animator = Find<Animator>("/Flexagon");
		// Each waiting state is held for one frame, in order, before Idle, so the toy's script
		// sees both on its way through the fold and is left ready for the next one.
		animator.Play("WaitingBeforeFoldOut");
		Host.Step(Frame);
		animator.Play("WaitingAfterFoldOut");
		Host.Step(Frame);
		animator.Play("Idle");
	}

	// Clicks the post-it and waits for the toy's move.
	protected static void Pick () {
		Player.Click(Camera.main, GameObject.Find("/PostIt"));
		Player.Run(2.1f);
	}

	protected static GameObject Resident (string name, Vector3 position) {
		GameObject go = Scenes.Make(name, null, position);
		// Every resident gets the same five clips, which the house tests read by name.
		Scenes.Clips(go, "Stand", "GetLetter", "Cross", "Crying", "Angry");
		return go;
	}

	static void Diane () {
		// The mover goes on the rider, so tests find it at /__Fakteur.
		MoveNearHouse mover = House("Diane.bnk").AddComponent<MoveNearHouse>();
		mover.sceneIdentification = SceneCode.SCENE_DIANE;
		mover._npc = NPC.DIANE;
		mover._npcObject = Resident("Diane", new Vector3(0, 0, -7));
		mover._cutSceneCameraLook = mover._npcObject.transform;
	}

	static void Twins () {
		MoveNearTwinsHouse mover = House("Jumeaux.bnk").AddComponent<MoveNearTwinsHouse>();
		mover.sceneIdentification = SceneCode.SCENE_TWINS;
		mover._jeanObject = Resident("Jean", new Vector3(0, 0, -7));
		mover._pierreObject = Resident("Pierre", new Vector3(1, 0, -6));
		mover._cutSceneCameraLook = new Transform[] { mover._jeanObject.transform, mover._pierreObject.transform };
	}

	static void Francois () {
		MoveNearHouseAutist mover = House("Francois.bnk").AddComponent<MoveNearHouseAutist>();
		mover.sceneIdentification = SceneCode.SCENE_FRANCOIS;
		mover._npc = NPC.FRANCOIS;
		mover._npcObject = Resident("Francois", new Vector3(0, 0, -7));
		mover._cutSceneCameraLook = mover._npcObject.transform;
		for (int i = 0; i < 3; ++i) {
			// Mood0 to Mood2 each get a Feedback clip; the Francois test expects Mood0 playing on
			// day 0.
			mover._npcAnim.Add(Scenes.Clips(Scenes.Make("Mood" + i, null, Vector3.zero), "Feedback"));
		}
	}
}
