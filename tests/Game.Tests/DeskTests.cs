using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DeskTests : GameTest {
	static string Portrait { get { return Find<Renderer>("/Portrait").material.name; } }
	static string Background { get { return Find<Renderer>("/LetterBG").material.name; } }

	// Folds until the first version shows again; the backgrounds on the way.
	static List<string> Versions () {
		List<string> seen = new List<string> { Background };
		string first = Letter;
		do {
			Fold();
			seen.Add(Background);
		} while (Letter != first);
		return seen;
	}

	[Fact]
	public void TheDeskOpensOnDianesFirstLetterAndSaves () {
		Start("Desk", 2);
		string letter = TextReader.Diane.GetLetter(2, 1);
		// FormatString wraps the raw letter at 25 characters, so the shown text has more lines
		// than the raw one, as the next assertion checks.
		Assert.Equal(Flexagon.FormatString(letter, 25), Letter);
		Assert.True(Letter.Split('\n').Length > letter.Split('\n').Length);
		Assert.Equal(new string[] { "letter1", "Diane" }, new string[] { Background, Portrait });
		Assert.Contains("Desk.bnk", AkSoundEngine.LoadedBanks);
		Assert.True(Posted("Play_Desk_Music"));
		// Starting the desk writes slot 0's profile file, and its third line is expected to be
		// "1".
		Assert.Equal("1", File.ReadAllLines(Application.persistentDataPath + "/profile0")[2]);
	}

	[Fact]
	public void FoldingCyclesTheVersionsOfTheDay () {
		Start("Desk", 2);
		Assert.Equal(new string[] { "letter1", "letter2", "letter3", "letter1" }, Versions());
		Pick();
		Fold();
		// After Pick the toy shows the twins, and there the portrait follows the fold: the second
		// version shows with Pierre and the next fold returns to the first with Jean, so the twins
		// have two versions that day.
		Assert.Equal(new string[] { "letter2", "Pierre" }, new string[] { Background, Portrait });
		Fold();
		Assert.Equal(new string[] { "letter1", "Jean" }, new string[] { Background, Portrait });

		Start("Desk", 3);
		Assert.Equal(new string[] { "letter1", "letter2", "letter1" }, Versions());
	}

	[Fact]
	public void ThePostItKeepsTheLetterAndMovesToTheNextResident () {
		Start("Desk", 1);
		Fold();
		Player.Click(Camera.main, GameObject.Find("/PostIt"));
		Assert.True(GameObject.Find("/PostIt").animation.isPlaying);
		Assert.True(Posted("Play_Desk_Postit"));
		Assert.Equal("Diane", Portrait);
		Player.Run(2.1f);
		List<string> residents = new List<string> { Portrait };
		Pick();
		residents.Add(Portrait);
		Pick();
		residents.Add(Portrait);
		Assert.Equal(new string[] { "Jean", "Pierre", "Francois" }, residents.ToArray());
		Pick();
		Assert.Equal("OpenWorld", Application.loadedLevelName);
		Assert.True(Posted("Stop_Desk_Music"));
		Assert.Equal(2, World.currentDay);
		// One fold before the post-it picked the second version, and it is read back as choice 2
		// for yesterday once the day has gone from 1 to 2.
		Assert.Equal(2, World.GetLetterChoiceYesterday(NPC.DIANE));

		// On day 2 two picks go from Diane to Francois, so the twins take one step together there,
		// as in the folding test, where on day 1 they took two.
		Start("Desk", 2);
		Pick();
		Pick();
		Assert.Equal("Francois", Portrait);
	}

	[Fact]
	public void ClicksDoNothingWhileTheOptionsArePausingTheDesk () {
		Start("Desk", 0);
		Player.Press(KeyCode.Escape);
		Player.Click(Camera.main, GameObject.Find("/Flexagon/flexagone_01"));
		Player.Click(Camera.main, GameObject.Find("/PostIt"));
		Assert.False(Find<Animator>("/Flexagon").GetBool("shouldFoldIn"));
		Assert.False(Posted("Play_Desk_Postit"));
		// The second Escape closes the options, and the same click on the toy now starts the fold.
		Player.Press(KeyCode.Escape);
		Player.Click(Camera.main, GameObject.Find("/Flexagon/flexagone_01"));
		Assert.True(Find<Animator>("/Flexagon").GetBool("shouldFoldIn"));
	}

	[Fact]
	public void FormatStringWrapsPastTheLimitAndRestartsAfterALineBreak () {
		// With a limit of 6 the break goes at the first space after the limit is passed, keeping
		// that space; an explicit line break restarts the count, so "cc dd" stays as it is.
		Assert.Equal("aaa bbb \nccc", Flexagon.FormatString("aaa bbb ccc", 6));
		Assert.Equal("aa bb\ncc dd", Flexagon.FormatString("aa bb\ncc dd", 6));
	}
}
