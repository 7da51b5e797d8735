/*
 * Tests the profile file in the persistent data path: what the desk writes, that choosing the
 * profile from the menu restores the same state, that deletion removes it and that a missing file
 * starts the open world, and how desk and non-desk picks are stored per day and read back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest {
	static string ProfilePath { get { return Application.persistentDataPath + "/profile0"; } }

	[Fact]
	public void ProfileSavedAtTheDeskLoadsBackFromTheMenuWithTheDesksOwnState () {
		Start("Desk", 1);
		Fold();
		// Moving on to Jean saves the desk with his first letter.
		Pick();
		string saved = File.ReadAllText(ProfilePath);
		// The saved file must begin with exactly these five lines for this start.
		Assert.StartsWith("1\n1011000020000000000000000000\n1\n3 0 1 2 -1 \n11\n", saved);

		// Changes the day, a choice and the world data after saving, so the later comparison shows
		// that loading overwrote them from the file.
		World.currentDay = 4;
		World.NoteChoiceFromDesk(NPC.FRANCOIS, 3);
		World.data.FromSaveCode("1 2 5 ");
		Load("Menu");
		Player.ClickMenu("/StartScreenPack/Jouer");
		Player.ClickMenu("/ChooseProfilePack/Profil1");
		// One frame for the profile's scene to load.
		Host.Step(Frame);

		Assert.Equal("Desk", Application.loadedLevelName);
		// The desk shows Jean's letter formatted through Flexagon at width 25.
		Assert.Equal(Flexagon.FormatString(TextReader.Jean.GetLetter(1, 1), 25), Letter);
		// The desk saves again on start: day, choices, scene, world data and its own state came back.
		Assert.Equal(saved, File.ReadAllText(ProfilePath));
	}

	[Fact]
	public void DeleteRemovesTheProfileAndAMissingOneStartsTheOpenWorld () {
		Start("OpenWorld", 2);
		Assert.True(File.Exists(ProfilePath));
		World.DeleteSave();
		Assert.False(File.Exists(ProfilePath));
		Load("Boot");
		// Loading slot 0 with no file on disk falls back to the open world.
		World.Load(0);
		Host.Step(Frame);
		Assert.Equal("OpenWorld", Application.loadedLevelName);
	}

	[Fact]
	public void PicksLandOnTheirDaysRows () {
		Load("Boot");
		// Before any day has passed the choice list is empty; each later day adds one entry, so on
		// day 6 every character has five.
		Assert.Equal(new int[0], World.GetChoices(NPC.DIANE));
		World.NoteChoiceFromDesk(NPC.DIANE, 3);
		World.currentDay = 1;
		Assert.Equal(new int[] { 1 }, World.GetChoices(NPC.DIANE));
		Assert.Equal(new int[] { 0 }, World.GetChoices(NPC.JEAN));
		World.NoteChoiceFromDesk(NPC.JEAN, 2);
		// Wednesday and Thursday route Jean's pick between the brothers.
		World.currentDay = 2;
		World.NoteChoiceFromDesk(NPC.JEAN, 1);
		World.NoteChoiceOutOfDesk(NPC.DIANE, 0);
		World.currentDay = 3;
		World.NoteChoiceFromDesk(NPC.JEAN, 2);
		// On day 3 Jean's pick from the previous day reads back as 0.
		Assert.Equal(0, World.GetLetterChoiceYesterday(NPC.JEAN));
		World.currentDay = 5;
		World.NoteChoiceFromDesk(NPC.DIANE, 2);
		World.NoteChoiceOutOfDesk(NPC.DIANE, 2);

		World.currentDay = 6;
		Assert.Equal(new int[] { 3, 0, 0, 0, 0 }, World.GetChoices(NPC.DIANE));
		Assert.Equal(new int[] { 0, 2, 0, 1, 0 }, World.GetChoices(NPC.JEAN));
		Assert.Equal(new int[] { 0, 0, 1, 0, 0 }, World.GetChoices(NPC.PIERRE));
	}
}
