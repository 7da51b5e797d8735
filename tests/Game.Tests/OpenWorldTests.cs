/*
 * Drives the open-world and menu scenes through the test host's simulated frames, keys, mouse and
 * clock, and checks behaviour from outside: the avatar riding the road with the camera following,
 * fence pieces laid beside the road head, the mountain ring around the viewer, a butterfly
 * reacting to the avatar, delayed prop animations, a mesh morpher, and the round of houses that
 * ends at the desk and finally the menu. Each test opens with Start or Load and then advances time
 * with Player.Run or Host.Step, so every assertion holds only at that point in simulated time. The
 * static helpers look objects up again on each use because a scene load replaces them.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class OpenWorldTests : GameTest {
	static Transform Avatar { get { return GameObject.Find("/Avatar").transform; } }
	static Transform Cam { get { return Camera.main.transform; } }
	/// <summary>
	/// Drops the height so that distances and angles are compared on the ground plane.
	/// </summary>
	static Vector3 Flat (Vector3 v) { return new Vector3(v.x, 0, v.z); }

	// The camera starts 6.708 from the avatar at a height of 3.
	const float Behind = 6.708f;

	[Fact]
	public void HoldingForwardRidesTheRoadWithTheCameraBehindAndAfterTheMouse () {
		Start("OpenWorld", 0);
		Vector3 p, target;
		float heading;
		// Parameter 0.4 along the road is where the avatar is placed; the heading is in degrees
		// about y, so the forward check rebuilds that same rotation.
		Road.Instance.GetFromParametric(0.4f, out p, out heading);
		Assert.Equal(p, Avatar.position);
		Assert.Equal(Quaternion.Euler(0, heading, 0) * Vector3.forward, Avatar.forward);
		// With no input the avatar must stay exactly where it was placed.
		Player.Run(1f);
		Assert.Equal(p, Avatar.position);

		// The mouse at the right edge and mid height should pull the camera's look to the right.
		Host.mousePosition = new Vector3(Host.screenWidth, Host.screenHeight / 2, 0);
		Host.Hold(KeyCode.UpArrow);
		Player.Run(3f);
		Assert.True(Vector3.Distance(p, Avatar.position) > 20);
		// The point at parameter 0.9 serves as a spot on the road ahead of the avatar.
		Road.Instance.GetFromParametric(0.9f, out target, out heading);
		Assert.Equal(3f, Cam.position.y, 3);
		Assert.Equal(Behind, Vector3.Distance(Flat(Cam.position), Flat(Avatar.position)), 2);
		// A negative dot product puts the camera on the opposite side from the road ahead, that
		// is, behind the avatar.
		Assert.True(Vector3.Dot(Cam.position - Avatar.position, target - Avatar.position) < 0);
		// Eased toward 20 degrees to the right of the road ahead.
		Vector3 ahead = Flat(target - Cam.position);
		// Between 10 and 20 degrees means the eased turn is under way but has not yet reached its
		// full angle; a positive cross-product y puts the look to the right of the road.
		Assert.InRange(Vector3.Angle(ahead, Flat(Cam.forward)), 10f, 20f);
		Assert.True(Vector3.Cross(ahead, Cam.forward).y > 0);

		Host.Release(KeyCode.UpArrow);
		// In the menu the avatar moves without input, more than 7 units in a second, and the
		// camera holds a fixed offset of Behind along x and 0.2 times Behind in height.
		Load("Menu");
		Vector3 demo = Avatar.position;
		Player.Run(1f);
		Assert.True(Vector3.Distance(demo, Avatar.position) > 7);
		Assert.True(Vector3.Distance(Avatar.position + new Vector3(Behind, 0.2f * Behind, 0), Cam.position) < 0.01f);
	}

	// In the menu's demo world the road runs by itself and no house is ever reached.
	[Fact]
	public void FencesAreLaidBesideTheFrontInStretchesAndFoldWithTheirSegment () {
		Load("Menu");
		Transform head = GameObject.Find("/RoadHead").transform;
		List<GameObject> pieces = new List<GameObject>();
		float gap = 0, stretch = 0;
		// Steps one frame at a time, adding the head's travel to gap until the first piece appears
		// and to stretch afterwards; the loop stops once stretch reaches 25 or after 600 frames.
		for (int frame = 0; frame < 600 && (pieces.Count == 0 || stretch < 25); ++frame) {
			// Position and right are read before the step because a piece is placed where the head
			// was before that frame.
			Vector3 before = head.position, right = head.right;
			Host.Step(Frame);
			foreach (GameObject go in Road.Instance.FrontSegment.linkedObjects) {
				if (!pieces.Contains(go)) {
					pieces.Add(go);
					// Each new piece stands 2 units to the right of the head, faces back toward
					// the road, and is already animating.
					Assert.Equal(before + 2 * right, go.transform.position);
					Assert.Equal(-right, go.transform.forward);
					Assert.True(go.animation.isPlaying);
				}
			}
			if (pieces.Count == 0) gap += Vector3.Distance(before, head.position);
			else stretch += Vector3.Distance(before, head.position);
		}
		Assert.InRange(gap, 30f, 61f);
		// A piece every half unit for a stretch of 10 to 20 units.
		Assert.InRange(pieces.Count, 10 / 0.54f, 20 / 0.5f + 1);
		Assert.True(pieces[0].activeSelf);
		// Ten seconds later the segment has folded and its first piece is inactive.
		Player.Run(10f);
		Assert.False(pieces[0].activeSelf);
	}

	[Fact]
	public void MountainsRingTheViewerAndUnfoldWhileInView () {
		Load("Menu");
		Transform ring = GameObject.Find("/Mountains").transform;
		Host.Step(Frame);
		Assert.True(ring.childCount > 0);
		List<Transform> mountains = new List<Transform>();
		foreach (Transform wrapper in ring) {
			// Every wrapper sits 80 units from the ring's centre on the ground plane; the
			// mountains themselves are the wrappers' children.
			Assert.Equal(80f, Vector3.Distance(Flat(wrapper.position), Flat(ring.position)), 2);
			foreach (Transform m in wrapper) mountains.Add(m);
		}
		bool folded = false;
		for (int frame = 0; frame < 60; ++frame) {
			if (frame == 30) {
				// The viewer turns round: what it saw leaves, what was behind comes into view.
				Cam.GetComponent<OpenWorldCamera>().enabled = false;
				Cam.Rotate(0, 180, 0);
			}
			// Recorded before the step because the ring must be moved onto the viewer during that
			// step.
			Vector3 viewer = Cam.position;
			Host.Step(Frame);
			Assert.Equal(viewer, ring.position);
			foreach (Transform m in mountains) {
				// Within 30 degrees of the camera's forward counts as in view: such a mountain
				// unfolds at speed 0.25, and any other mountain must have some other speed.
				bool inView = Vector3.Angle(Cam.forward, m.position - Cam.position) <= 30f;
				float speed = m.animation["Unfold"].speed;
				Assert.True(inView ? speed == 0.25f : speed != 0.25f);
				// After the turn, mountains that leave the view must at some point play backwards
				// at speed -1.
				folded |= speed == -1f;
			}
		}
		Assert.True(folded);
	}

	[Fact]
	public void AButterflyRestsUntilTheAvatarComesThenFliesAndGoes () {
		Start("OpenWorld", 0);
		Transform butterfly = GameObject.Find("/Butterfly").transform;
		// Places the butterfly 15 units ahead of the avatar and 1 unit up.
		butterfly.position = Avatar.position + 15 * Avatar.forward + Vector3.up;
		// A copy set far away and sent OnAppear must have moved within a second, while the
		// original stays put and unanimated.
		Transform sent = ((GameObject)Object.Instantiate(butterfly.gameObject, new Vector3(0, 1, -50), Quaternion.identity)).transform;
		sent.gameObject.SendMessage("OnAppear");
		Vector3 rest = butterfly.position;
		Player.Run(1f);
		Assert.Equal(rest, butterfly.position);
		Assert.False(butterfly.animation.isPlaying);
		Assert.NotEqual(new Vector3(0, 1, -50), sent.position);

		Host.Hold(KeyCode.UpArrow);
		// Holding forward for 1.5 seconds brings the avatar near enough to set the butterfly
		// flying.
		Player.Run(1.5f);
		Host.Release(KeyCode.UpArrow);
		Assert.True(butterfly.animation.isPlaying);
		Assert.NotEqual(rest, butterfly.position);
		Player.Run(20f);
		Assert.Null(GameObject.Find("/Butterfly"));
	}

	[Fact]
	public void PropsWaitTheirDelayThenPlayOnce () {
		// Builds the scene in code: a well with a 1-second unfold at speed 2 and a sound event, a
		// fountain with a 1-second unfold plus WaterStartAnimation, and a sign that swings after
		// 0.5 seconds at speed 3.
		Host.Scenes["Props"] = () => {
			GameObject well = Scenes.Make("Well", null, new Vector3(0, 3, 0));
			Scenes.Clips(Scenes.Make("Model", well.transform, Vector3.zero), "Unfold", "Loop");
			ObjectUnfold unfold = well.AddComponent<ObjectUnfold>();
			unfold._delay = 1f;
			unfold._speed = 2f;
			unfold.wwiseEvent = "Play_Well";
			GameObject fountain = new GameObject("Fountain");
			fountain.AddComponent<ObjectUnfold>()._delay = 1f;
			fountain.AddComponent<WaterStartAnimation>();
			Scenes.Clips(Scenes.Make("Water", fountain.transform, Vector3.zero), "Flow");
			GameObject sign = Scenes.Make("Sign", null, Vector3.zero);
			ObjectAnim anim = sign.AddComponent<ObjectAnim>();
			anim._anim = Scenes.Clips(sign, "Swing");
			anim._delay = 0.5f;
			anim._speed = 3f;
		};
		Load("Props");
		Animation model = GameObject.Find("Model").animation, sign = GameObject.Find("Sign").animation, water = GameObject.Find("Water").animation;
		// Loading gives the well the sound engine's per-object component.
		Assert.NotNull(GameObject.Find("Well").GetComponent<AkGameObject>());
		// At 0.3 seconds the sign's 0.5-second delay has not run out; at 0.7 it swings at speed 3
		// while the 1-second props still wait and the well is still at height 3.
		Player.Run(0.3f);
		Assert.False(sign.isPlaying);
		Player.Run(0.4f);
		Assert.Equal(3f, sign["Swing"].speed);
		Assert.True(sign.isPlaying);
		Assert.False(model.isPlaying || water.isPlaying);
		Assert.Equal(3f, GameObject.Find("Well").transform.position.y);
		// At 1.2 seconds the well's unfold plays at speed 2, the well drops to height 0 and its
		// event is posted.
		Player.Run(0.5f);
		Assert.True(model.isPlaying);
		Assert.Equal(2f, model["Unfold"].speed);
		Assert.Equal(0f, GameObject.Find("Well").transform.position.y);
		Assert.True(Posted("Play_Well"));
		// At 1.7 seconds the Loop clip has started and the ObjectUnfold component has removed
		// itself.
		Player.Run(0.5f);
		Assert.True(model["Loop"].time > 0);
		Assert.Null(GameObject.Find("Well").GetComponent<ObjectUnfold>());
		// Unlike the well's, the water's animation goes on after its clip ends.
		Player.Run(0.5f);
		Assert.True(water.isPlaying);
	}

	[Fact]
	public void MeshMorpherBlendsItsShapesInALevelLoadedLate () {
		Host.Scenes["Morph"] = () => {
			GameObject morph = new GameObject("Morph");
			morph.AddComponent<MeshMorpher>();
			for (int i = 0; i < 3; ++i) {
				Mesh mesh = new Mesh();
				mesh.vertices = new Vector3[] { Vector3.zero, new Vector3(i + 1, 0, 0), new Vector3(0, i + 1, 0) };
				mesh.triangles = new int[] { 0, 1, 2 };
				Scenes.Make("V" + i, morph.transform, Vector3.zero).AddComponent<MeshFilter>().sharedMesh = mesh;
			}
		};
		// Runs 6 seconds first, so the blend timing must count from the level's load and not from
		// the start of the run.
		Player.Run(6f);
		Load("Morph");
		MeshFilter filter = GameObject.Find("V0(Clone)").GetComponent<MeshFilter>();
		Player.Run(1.25f);
		// Each shape's second vertex has x = i + 1; 1.5 after 1.25 seconds is halfway from 1 to 2,
		// and 2.5 at 3.75 seconds is halfway from 2 to 3, so each blend takes 2.5 seconds.
		Assert.Equal(1.5f, filter.mesh.vertices[1].x, 1);
		// The morphed triangle lies in the xy plane, so its recomputed normal is Vector3.forward.
		Assert.Equal(Vector3.forward, filter.mesh.normals[0]);
		Player.Run(2.5f);
		Assert.Equal(2.5f, filter.mesh.vertices[1].x, 1);
		// The shape objects are cloned on load, so the original names are no longer found.
		Assert.Null(GameObject.Find("V1"));
	}

	[Fact]
	public void TheRoundVisitsEveryHouseThenTheDeskAndOnSundayEndsTheGame () {
		Start("OpenWorld", 1);
		WorldStateData data = World.data;
		// The fourth line of the profile file holds the world data's save code.
		Assert.Equal(data.ToSaveCode(), File.ReadAllLines(Application.persistentDataPath + "/profile0")[3]);
		List<string> visited = new List<string>();
		Host.Hold(KeyCode.UpArrow);
		// For each house in housesOrder the house object must exist, and six seconds of forward
		// travel loads its scene and advances nextHouseIndex.
		for (int house = 0; house < 3; ++house) {
			string scene = OpenWorldManager.Instance.houses[data.housesOrder[house]].sceneName;
			Assert.NotNull(GameObject.Find("House" + scene + "(Clone)"));
			Player.Run(6f);
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(house + 1, data.nextHouseIndex);
			visited.Add(scene);
			Load("OpenWorld");
		}
		Assert.Equal(3, new HashSet<string>(visited).Count);
		Player.Run(6f);
		Assert.Equal("Desk", Application.loadedLevelName);
		// After the third house the road leads to the desk, and the index becomes -1.
		Assert.Equal(-1, data.nextHouseIndex);

		World.NoteChoiceFromDesk(NPC.DIANE, 2);
		World.currentDay = 6;
		data.nextHouseIndex = 3;
		// With the day set to 6 and the index at 3, the open world stays loaded until Space is
		// pressed; then the game goes to the menu and shows the end screen.
		Load("OpenWorld");
		Player.Run(6f);
		Assert.Equal("OpenWorld", Application.loadedLevelName);
		Player.Press(KeyCode.Space);
		Player.Run(6f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(GameObject.Find("ecranFin").guiTexture.enabled);

		// A new game in the freed slot starts a new round.
		Host.Release(KeyCode.UpArrow);
		// Waits 15.1 seconds before the menu responds to Space, then picks the first profile slot
		// and presses through three pages.
		Player.Run(15.1f);
		Player.Press(KeyCode.Space);
		Player.ClickMenu("/StartScreenPack/Jouer");
		Player.ClickMenu("/ChooseProfilePack/Profil1");
		for (int page = 0; page < 3; ++page) {
			Player.Press(KeyCode.Space);
		}
		Assert.Equal(new object[] { "OpenWorld", 0, 0 }, new object[] { Application.loadedLevelName, World.currentDay, World.data.nextHouseIndex });
		Assert.NotNull(GameObject.Find("House" + OpenWorldManager.Instance.houses[World.data.housesOrder[0]].sceneName + "(Clone)"));
		// The second line of the rewritten profile file must be this exact string.
		Assert.Equal("1011" + new string('0', 24), File.ReadAllLines(Application.persistentDataPath + "/profile0")[1]);
	}
}
