using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the host's part from the start of the game: splash screen, menu, a new game in slot 1, the
/// controls and help pages, then the open world on day 0, riding until the first house asks for its scene.
/// </summary>
public static class Program {
	public static void Main () {
		Host.PersistentDataPath = Directory.CreateTempSubdirectory("postman-example-").FullName;
		Scenes.Register();
		bool atHouse = false;
		foreach (string house in new string[] { "Diane", "Twins", "Francois" }) {
			Host.Scenes[house] = () => atHouse = true;
		}

		Application.LoadLevel("Splash");
		Host.Step(Player.Frame);
		Say("level " + Application.loadedLevelName + ", splash screen shown: " + GameObject.Find("splashScreen").guiTexture.enabled);
		Player.Run(5.5f);
		Say("level " + Application.loadedLevelName);

		Player.ClickMenu("/StartScreenPack/Jouer");
		for (int i = 1; i <= 3; ++i) {
			Say("profile slot " + i + ": " + GameObject.Find("/CameraMenuIngame/CameraProfil" + i + "/TextDay").GetComponent<TextMesh>().text);
		}
		Player.ClickMenu("/ChooseProfilePack/Profil1");
		Pages();
		for (int i = 0; i < 3; ++i) {
			Player.Press(KeyCode.Space);
			Pages();
		}
		Say("level " + Application.loadedLevelName + ", day " + TextReader.dayNames[WorldState.get.currentDay]);

		float start = Time.time;
		Host.Hold(KeyCode.UpArrow);
		while (!atHouse) {
			Host.Step(Player.Frame);
		}
		Host.Release(KeyCode.UpArrow);
		Say("rode " + (Time.time - start).ToString("F1") + " s to the first house: level " + Application.loadedLevelName);
		Directory.Delete(Host.PersistentDataPath, true);
	}

	static void Pages () {
		foreach (string page in new string[] { "screenControls", "help1", "help2" }) {
			GameObject go = GameObject.Find(page);
			if (go != null && go.guiTexture.enabled) {
				Say("page shown: " + page);
			}
		}
	}

	static void Say (string line) {
		Console.WriteLine("> " + line);
	}
}
