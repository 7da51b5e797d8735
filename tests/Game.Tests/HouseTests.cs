/*
 * Plays through the house scenes that GameTest builds: the intro camera's spiral to the rider,
 * riding with the arrow keys, the letter scene started with Space and the letter given with a
 * click, riding out, the Sunday mailbox and the mood scenery. Each test waits out the intro with
 * Player.Run(10.5f) before using the controls. Results are read from the rider and camera
 * transforms, the fade overlay's alpha, which is near 1 when dark and 0 when clear, and the events
 * and RTPC values the sound stub kept.
 */
using UnityEngine;
using Xunit;

public class HouseTests : GameTest {
	static Transform Rider { get { return GameObject.Find("/__Fakteur").transform; } }
	/// <summary>
	/// No leading slash: once the intro parents the camera to the rider it is no longer at the
	/// root, and a root path would miss it.
	/// </summary>
	static Transform Cam { get { return GameObject.Find("__Camera").transform; } }
	static float Fade { get { return Find<GUITexture>("/__CutSceneFade").color.a; } }

	static int Order (string eventName) {
		// FindIndex gives the first posting of the event, or -1 when it was never posted.
		return AkSoundEngine.PostedEvents.FindIndex(e => e.Key == eventName);
	}

	// Steps until the rider is back where the letter scene found it; how dark the screen is then.
	static float DarknessWhenPutBack () {
		// Stops after 300 frames even if the rider never gets back, and then reads the fade as it
		// stands.
		for (int frames = 0; Rider.position != new Vector3(0, 0, -6) && frames < 300; ++frames) {
			Host.Step(Frame);
		}
		return Fade;
	}

	[Fact]
	public void TheIntroSpiralsRoundToTheRiderThenHandsOverTheControls () {
		Start("Diane", 0);
		MoveNearHouse mover = Find<MoveNearHouse>("/__Fakteur");
		// At the start the camera is high behind at (0, 8, -8), the mover is off and the screen is
		// still dark.
		Assert.Equal(new Vector3(0, 8, -8), Cam.position);
		Assert.False(mover.enabled);
		Assert.True(Fade > 0.9f);
		Player.Run(5f);
		Assert.Equal(0, Fade);
		Assert.True(Vector3.Distance(new Vector3(0, 5, 6.5f), Cam.position) < 0.2f);
		Assert.True(Vector3.Angle(Cam.forward, new Vector3(0, 1, -0.5f) - Cam.position) < 2f);
		Player.Run(5.5f);
		Assert.True(Vector3.Distance(new Vector3(0, 2, -5), Cam.position) < 0.2f);
		// After 10.5 s in all the intro is over: the camera rides as the rider's child, mover and
		// look-around are on and CameraRotation has removed itself.
		Assert.Equal(Rider, Cam.parent);
		Assert.True(mover.enabled);
		Assert.True(Find<CameraLookAround>("__Camera").enabled);
		Assert.Null(Cam.GetComponent<CameraRotation>());
		Assert.Contains("Diane.bnk", AkSoundEngine.LoadedBanks);
		Assert.True(Order("Play_Jingle_Normal") < Order("Play_Diane_Music_Normal"));
		Assert.True(Posted("Play_Diane_Amb"));

		// The camera then turns a little after the mouse.
		Vector3 rest = Cam.forward;
		// The mouse sits at the right edge, half-way up; a turn toward +x shows as a positive y in
		// the cross product of the old and new forward.
		Host.mousePosition = new Vector3(Host.screenWidth, Host.screenHeight / 2, 0);
		Player.Run(2f);
		Assert.True(Vector3.Angle(rest, Cam.forward) > 5f);
		Assert.True(Vector3.Cross(rest, Cam.forward).y > 0);
	}

	[Theory]
	[InlineData(1, "Normal")]
	[InlineData(2, "Triste")]
	[InlineData(3, "Colere")]
	public void TheJingleAndMusicFollowTheMood (int pick, string mood) {
		Load("Boot");
		// Picks 1, 2 and 3 choose the suffix of both the jingle and the music, as the InlineData
		// pairs list.
		World.NoteChoiceFromDesk(NPC.DIANE, pick);
		Start("Diane", 2);
		Player.Run(10.5f);
		Assert.True(Posted("Play_Jingle_" + mood));
		Assert.True(Posted("Play_Diane_Music_" + mood));
	}

	[Fact]
	public void TheRideAcceleratesReversesCoastsTurnsAndRings () {
		Start("Diane", 0);
		Player.Run(10.5f);
		Host.Hold(KeyCode.UpArrow);
		Player.Run(3f);
		Assert.True(Posted("Play_Velo_Move_Play"));
		float z = Rider.position.z;
		Player.Run(1f);
		// Once at speed one second covers 8 units; with 0 decimal places both sides are rounded to
		// whole numbers before comparing.
		Assert.Equal(8f, Rider.position.z - z, 0);
		Assert.Equal(100f, AkSoundEngine.RTPCValues["Velo_speed"]);
		// Pressing again while coasting starts the move sound again, and the next release stops it.
		Host.Release(KeyCode.UpArrow);
		Player.Run(0.5f);
		Host.Hold(KeyCode.UpArrow);
		Player.Run(0.5f);
		Assert.Equal(2, AkSoundEngine.PostedEvents.FindAll(e => e.Key == "Play_Velo_Move_Play").Count);
		Host.Release(KeyCode.UpArrow);
		// 5.1 s of coasting ends in a stop, after which the speed parameter is 0 and the rider no
		// longer moves.
		Player.Run(5.1f);
		Assert.Equal(2, AkSoundEngine.PostedEvents.FindAll(e => e.Key == "Play_Velo_Stop").Count);
		Assert.Equal(0f, AkSoundEngine.RTPCValues["Velo_speed"]);
		z = Rider.position.z;
		Player.Run(0.5f);
		Assert.Equal(z, Rider.position.z);

		Host.Hold(KeyCode.DownArrow);
		Player.Run(2f);
		z = Rider.position.z;
		Player.Run(1f);
		// Backwards the rider reaches only 4 units a second.
		Assert.Equal(-4f, Rider.position.z - z, 0);
		Host.Release(KeyCode.DownArrow);

		Host.Hold(KeyCode.LeftArrow);
		Player.Run(1f);
		Host.Release(KeyCode.LeftArrow);
		// One second of left arrow is expected to turn by -8π, about -25.13, which rounds to -25;
		// the sign of forward.x makes a turn toward -x negative.
		Assert.Equal(-8 * Mathf.PI, Vector3.Angle(Vector3.forward, Rider.forward) * System.Math.Sign(Rider.forward.x), 0);
		Host.Hold(KeyCode.RightArrow);
		Player.Run(1f);
		Host.Release(KeyCode.RightArrow);
		Assert.Equal(0f, Vector3.Angle(Vector3.forward, Rider.forward), 0);
		Player.Press(KeyCode.Space);
		Assert.True(Posted("Play_Velo_Sonnette"));
	}

	[Fact]
	public void DianeGetsHerLetterReactsAndTheRideGoesOn () {
		Start("Diane", 0);
		Player.Run(10.5f);
		Player.Press(KeyCode.Space);
		Assert.False(Find<CameraLookAround>("__Camera").enabled);
		Player.Run(0.5f);
		// Half a second after Space the rider stands at the origin and the camera is fixed apart
		// from it at (-0.25, 2, -2).
		Assert.Equal(Vector3.zero, Rider.position);
		Assert.Equal(new Vector3(-0.25f, 2, -2), Cam.position);
		Assert.Null(Cam.parent);
		Player.Run(0.6f);
		Assert.Equal(0, Fade);
		CharFeedback feedback = TextReader.Diane.ReadFeedback(0, new int[0]);
		// The feedback is shown with each sentence on a line of its own, then wrapped at 35
		// characters.
		Assert.Equal(Flexagon.FormatString(feedback.dialog.Replace(". ", ".\n"), 35), Find<GUIText>("/__Feedback").text);
		Assert.True(Find<GUITexture>("/__FeedbackWallpaper").enabled);
		Animation diane = GameObject.Find("Diane").animation;
		Assert.True(diane["Cross"].time > 0 || diane["Stand"].time > 0);

		Player.Press(KeyCode.Mouse0);
		Assert.True(Rider.animation["GiveRight"].time > 0);
		Player.Run(2.1f);
		Assert.True(diane["GetLetter"].time > 0);
		// After the give the screen is dark while the rider is put back at (0, 0, -6) with the
		// camera on it again, and clears within 0.6 s.
		Assert.True(DarknessWhenPutBack() > 0.9f);
		Assert.Equal(Rider, Cam.parent);
		Player.Run(0.6f);
		Assert.True(Fade < 0.1f);
		Assert.True(Find<CameraLookAround>("__Camera").enabled);
		Host.Hold(KeyCode.UpArrow);
		Player.Run(1f);
		Assert.True(Rider.position.z > -6f);
	}

	[Fact]
	public void TheTwinsHaveALetterSceneEachAndOnlyAPickedLetterIsGiven () {
		Load("Boot");
		// Pierre has choice 0 from outside the desk and Jean choice 2 from it; the first letter
		// scene gives a letter and the second does not.
		World.NoteChoiceOutOfDesk(NPC.PIERRE, 0);
		World.NoteChoiceFromDesk(NPC.JEAN, 2);
		Start("Twins", 1);
		Player.Run(10.5f);
		Assert.True(Posted("Play_Twins_Music_Normal"));
		Player.Press(KeyCode.Space);
		Player.Run(1.1f);
		Player.Press(KeyCode.Mouse0);
		Assert.True(Rider.animation["GiveRight"].time > 0);
		Player.Run(6f);
		Assert.True(Find<CameraLookAround>("__Camera").enabled);

		Player.Press(KeyCode.Space);
		Assert.False(Find<CameraLookAround>("__Camera").enabled);
		Player.Run(1.1f);
		Assert.True(Find<GUIText>("/__Feedback").enabled);
		Player.Press(KeyCode.Mouse0);
		Assert.Equal(0, Rider.animation["GiveRight"].time);
		Player.Run(2f);
		Assert.True(Find<CameraLookAround>("__Camera").enabled);
		// After both scenes Space only rings the bell and leaves look-around on.
		Player.Press(KeyCode.Space);
		Assert.True(Posted("Play_Velo_Sonnette"));
		Assert.True(Find<CameraLookAround>("__Camera").enabled);
	}

	[Fact]
	public void FrancoisPlaysHisMoodAndTheCameraWidensForTheScene () {
		Start("Francois", 0);
		Player.Run(10.5f);
		Player.Press(KeyCode.Space);
		Player.Run(1.1f);
		// The field of view is 80 during Francois's scene and back to 60 once the rider is put
		// back.
		Assert.Equal(80f, Cam.camera.fov);
		Assert.True(GameObject.Find("Mood0").animation.isPlaying);
		Assert.Equal("...", Find<GUIText>("/__Feedback").text);
		Player.Press(KeyCode.Mouse0);
		Player.Run(4.1f);
		Assert.True(DarknessWhenPutBack() > 0.9f);
		Assert.Equal(60f, Cam.camera.fov);
	}

	[Fact]
	public void RidingOutFadesNotesTheLettersNotGivenAndGoesBack () {
		Load("Boot");
		World.NoteChoiceFromDesk(NPC.DIANE, 2);
		Start("Diane", 1);
		Player.Run(10.5f);
		// The exit radius is cut to 7 so that backing out from the start point leaves the house
		// within a few seconds.
		Find<MoveNearHouse>("/__Fakteur")._radiusExit = 7;
		Host.Hold(KeyCode.DownArrow);
		Player.Run(1.5f);
		Assert.True(Fade > 0);
		Assert.Equal("Diane", Application.loadedLevelName);
		Player.Run(1f);
		Assert.Equal("OpenWorld", Application.loadedLevelName);
		// Riding out without giving counts the desk pick as not given, so yesterday's choice reads
		// 0.
		Assert.Equal(0, World.GetLetterChoiceYesterday(NPC.DIANE));
		Assert.True(Posted("Stop_Diane_Amb"));
		Host.Release(KeyCode.DownArrow);

		World.NoteChoiceOutOfDesk(NPC.JEAN, 2);
		Start("Twins", 0);
		Player.Run(10.5f);
		Find<MoveNearTwinsHouse>("/__Fakteur")._radiusExit = 7;
		Host.Hold(KeyCode.DownArrow);
		Player.Run(2.5f);
		Assert.Equal("OpenWorld", Application.loadedLevelName);
		Assert.Equal(0, World.GetLetterChoiceYesterday(NPC.JEAN));
		Assert.Equal(0, World.GetLetterChoiceYesterday(NPC.PIERRE));
	}

	[Fact]
	public void OnSundayTheMailboxGoesAndNoLetterCanBeGiven () {
		Load("Boot");
		// A pick is noted for Francois on each of days 0 to 4 before the house starts on day 6.
		for (int day = 0; day < 5; ++day) {
			World.currentDay = day;
			World.NoteChoiceFromDesk(NPC.FRANCOIS, 1);
		}
		Start("Francois", 6);
		Assert.False(Find<BoxCollider>("/Mailbox").enabled);
		Assert.False(Find<Renderer>("/Mailbox/Box").enabled);
		Assert.Equal(0, Find<MoveNearHouseAutist>("/__Fakteur")._radiusGive);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void MoodsShowTheirMaterialsAndObjectsOrRemoveThem (int pick) {
		Material sad = new Material { name = "sad" }, angry = new Material { name = "angry" };
		// This test adds its own scene: two trees with disappear limits 10 and 2 and a set of
		// three faces.
		Host.Scenes["Moods"] = () => {
			Scenes.Common();
			foreach (int limit in new int[] { 10, 2 }) {
				TexMoodApplier applier = Scenes.Make("Tree" + limit, null, Vector3.zero).AddComponent<TexMoodApplier>();
				applier.sadMaterial = sad;
				applier.angryMaterial = angry;
				applier.disappearLimit = limit;
				Scenes.Make("Leaves", Scenes.Make("Branch", applier.transform, Vector3.zero).transform, Vector3.zero).AddComponent<Renderer>();
			}
			MakeObjectAppear appear = new GameObject("Faces").AddComponent<MakeObjectAppear>();
			appear._happy = new GameObject("Happy");
			appear._sad = new GameObject("Sad");
			appear._angry = new GameObject("Angry");
		};
		Load("Boot");
		World.NoteChoiceFromDesk(NPC.DIANE, pick);
		Start("Moods", 2);
		Host.Step(Frame);
		Material[] materials = { null, sad, angry };
		// Leaves keep no material for pick 1 and get the sad or angry one for 2 or 3; the tree
		// with limit 2 survives only pick 1, and only the matching face stays.
		Assert.Equal(materials[pick - 1], Find<Renderer>("/Tree10/Branch/Leaves").material);
		Assert.Equal(pick == 1, GameObject.Find("/Tree2") != null);
		Assert.Equal(new bool[] { pick == 1, pick == 2, pick == 3 }, new bool[] { GameObject.Find("Happy") != null, GameObject.Find("Sad") != null, GameObject.Find("Angry") != null });
	}
}
