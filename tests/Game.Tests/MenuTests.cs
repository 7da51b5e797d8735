/*
 * Checks the front end and pause menu: the splash timing, the profile slots read from and deleted
 * in the save folder, the new-game control and help screens, the volume buttons, Escape in a
 * house, the Sunday weekend screen and the ending. Buttons are pressed by path through
 * Player.ClickMenu and overlays checked through their GUITexture's enabled flag. A menu pack or
 * button counts as hidden when its position is (0, 16, 0) and as shown when it is in view.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// Files count slots from 0 while labels and Profil buttons count from 1, so Profil2 loads
	/// profile number 1.
	/// </summary>
	static string Slot (int i) { return Application.persistentDataPath + "/profile" + i; }
	static string Label (int i) { return Find<TextMesh>("/CameraMenuIngame/CameraProfil" + i + "/TextDay").text; }
	static bool Shown (string overlay) { return GameObject.Find(overlay).guiTexture.enabled; }
	static Vector3 Place (string path) { return GameObject.Find(path).transform.localPosition; }

	[Fact]
	public void SplashShowsThenTheMenuLoadsAfterFiveSeconds () {
		Load("Splash");
		Assert.True(Shown("splashScreen"));
		Player.Run(4.8f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Player.Run(0.3f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Posted("Play_Menu_Music"));
	}

	[Fact]
	public void ProfileScreenShowsEachSlotAndDeletesAfterConfirmation () {
		// A save's first line holds the day: 3 shows as Jeudi or Thursday and 5 as Samedi or
		// Saturday, and an empty slot offers a new game.
		File.WriteAllText(Slot(0), "3\n");
		File.WriteAllText(Slot(2), "5\n");
		Load("Menu");
		Player.ClickMenu("/StartScreenPack/Jouer");
		Assert.Equal(new string[] { "Jeudi", "Commencer", "Samedi" }, new string[] { Label(1), Label(2), Label(3) });
		// The delete button of an empty slot stays parked at (0, 16, 0).
		Assert.Equal(new Vector3(0, 16, 0), Place("/ChooseProfilePack/Delete2"));
		World.frenchVersion = false;
		// The labels follow the language only after the profile screen is opened again.
		Player.ClickMenu("/ChooseProfilePack/Retour");
		Player.ClickMenu("/StartScreenPack/Jouer");
		Assert.Equal(new string[] { "Thursday", "New game", "Saturday" }, new string[] { Label(1), Label(2), Label(3) });

		Assert.Equal(new Vector3(0, 16, 0), Place("/ChooseProfilePack/ConfirmD1"));
		Player.ClickMenu("/ChooseProfilePack/Delete1");
		// Delete only brings its confirm button into view; the file goes only when that is
		// clicked.
		Assert.Equal(new Vector3(-3, -2.5f, 0), Place("/ChooseProfilePack/ConfirmD1"));
		Player.ClickMenu("/ChooseProfilePack/ConfirmD1");
		Assert.False(File.Exists(Slot(0)));
		Assert.Equal("New game", Label(1));
		Assert.Equal(new Vector3(0, 16, 0), Place("/ChooseProfilePack/Delete1"));
	}

	[Fact]
	public void NewGameShowsTheControlsAndHelpThenASavedSlotLoadsAtOnce () {
		Load("Menu");
		Player.ClickMenu("/StartScreenPack/Jouer");
		Player.ClickMenu("/ChooseProfilePack/Profil2");
		Assert.True(Shown("screenControls"));
		Player.Press(KeyCode.Space);
		Assert.True(Shown("help1"));
		Player.Press(KeyCode.Space);
		Assert.True(Shown("help2"));
		Assert.Equal("Menu", Application.loadedLevelName);
		// A new game goes through the controls screen and two help screens, one Space each, and
		// loads the open world on day 0.
		Player.Press(KeyCode.Space);
		Assert.Equal("OpenWorld", Application.loadedLevelName);
		Assert.Equal(new int[] { 0, 1 }, new int[] { World.currentDay, World.currentProfileNumber });
		Assert.True(Posted("Stop_Menu_Music"));

		// That first run left slot 2 saved, so choosing it again loads at once with no controls
		// screen.
		Load("Menu");
		Player.ClickMenu("/StartScreenPack/Jouer");
		Player.ClickMenu("/ChooseProfilePack/Profil2");
		Assert.Equal("OpenWorld", Application.loadedLevelName);
		Assert.False(Shown("screenControls"));
	}

	[Fact]
	public void VolumeButtonsCycleAndSetTheirParameters () {
		Load("Menu");
		Player.ClickMenu("/StartScreenPack/Options");
		Assert.Equal(Vector3.zero, GameObject.Find("/OptionsPack").transform.position);
		// Five clicks step the music volume through 0 to 100 by 25, the first giving 0; the RTPC
		// and the label both follow.
		foreach (int percent in new int[] { 0, 25, 50, 75, 100 }) {
			Player.ClickMenu("/OptionsPack/Music");
			Assert.Equal(percent, AkSoundEngine.RTPCValues["Volume_Musique"]);
			Assert.Equal(percent + "%", Find<TextMesh>("/CameraMenuIngame/CameraVolumeMusic/TextVolume").text);
		}
		Player.ClickMenu("/OptionsPack/Fx");
		Player.ClickMenu("/OptionsPack/Amb");
		Assert.Equal(0, AkSoundEngine.RTPCValues["Volume_Bruitages"]);
		Assert.Equal("0%", Find<TextMesh>("/CameraMenuIngame/CameraVolumeAmb/TextVolume").text);
	}

	[Fact]
	public void EscapeInAGameScenePausesItUnlessTheSceneRefusesAndBackToMenuStopsItsSound () {
		Start("Diane", 0);
		MoveNearHouse mover = Find<MoveNearHouse>("/__Fakteur");
		Player.Press(KeyCode.Escape);
		Assert.Equal(new Vector3(0, 16, 0), GameObject.Find("/OptionsPack").transform.position);
		// Escape during the intro leaves the options hidden; after the 10.5 s intro it opens them
		// and disables the mover until Retour.
		Player.Run(10.5f);
		Player.Press(KeyCode.Escape);
		Assert.Equal(Vector3.zero, GameObject.Find("/OptionsPack").transform.position);
		Assert.False(mover.enabled);
		Player.ClickMenu("/OptionsPack/Retour");
		Assert.True(mover.enabled);
		Assert.Equal(new Vector3(0, 16, 0), GameObject.Find("/OptionsPack").transform.position);
		Player.Press(KeyCode.Escape);
		Player.ClickMenu("/OptionsPack/BackToMenu");
		// Going back to the menu stops the house music, posted with the same Normal suffix it
		// started with.
		Assert.True(Posted("Stop_Diane_Music_Normal"));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void SundayShowsTheWeekendScreenUntilSpace () {
		Load("Menu");
		World.currentProfileNumber = 0;
		World.currentDay = 6;
		Load("OpenWorld");
		Assert.True(Shown("samediDimanche"));
		// The weekend screen holds the open world's manager off until Space.
		Assert.False(OpenWorldManager.Instance.enabled);
		Player.Press(KeyCode.Space);
		Assert.False(Shown("samediDimanche"));
		Assert.True(OpenWorldManager.Instance.enabled);
	}

	[Fact]
	public void TheEndDeletesTheProfileThenShowsTheCredits () {
		Load("Menu");
		File.WriteAllText(Slot(0), "6\n");
		World.currentProfileNumber = 0;
		// The ending deletes slot 0's file at once; the end screen gives way to the credits after
		// 15 s.
		World.EndTheGame();
		Host.Step(Frame);
		Assert.True(Shown("ecranFin"));
		Assert.False(File.Exists(Slot(0)));
		Player.Run(15.1f);
		Assert.False(Shown("ecranFin"));
		Assert.True(Shown("credits"));
		Player.Press(KeyCode.Space);
		Assert.False(Shown("credits"));

		Player.ClickMenu("/StartScreenPack/Credits");
		Assert.True(Shown("credits"));
		Player.Press(KeyCode.Space);
		Player.ClickMenu("/StartScreenPack/Quitter");
		Assert.True(Host.QuitRequested);
	}
}
