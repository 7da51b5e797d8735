using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TextTests : GameTest {
	[Fact]
	public void LettersAndFeedbackAreReadFromTheShippedFiles () {
		Load("Boot");
		Assert.Equal("Dear Jean,\nthis is the second letter for Tuesday. It tells you about the week in the village.", TextReader.Jean.GetLetter(1, 2));
		CharFeedback angry = TextReader.Diane.ReadFeedback(2, new int[] { 3 });
		Assert.Equal(new object[] { 2, 2, "Diane is angry." }, new object[] { angry.disappearance, angry.stateNumber, angry.dialog });

		World.currentDay = 1;
		Assert.Equal(0, TextReader.GetFeedback(NPC.JEAN).stateNumber);
	}

	[Fact]
	public void AKeyThatIsNotThereLogsAndGivesNull () {
		Load("Boot");
		StringWriter log = new StringWriter();
		TextWriter console = Console.Error;
		Console.SetError(log);
		try {
			Assert.Null(TextReader.Diane.GetLetter(6, 1));
			// "DianeThursday11" is there, but one choice must not match a longer key.
			Assert.Null(TextReader.Diane.ReadFeedback(3, new int[] { 1 }));
		} finally {
			Console.SetError(console);
		}
		Assert.Contains("config not found : DianeThursday1", log.ToString());
	}

	// Folding through every version reads each letter of the week; a missing one throws.
	[Fact]
	public void TheDeskFindsEveryLetterOfTheWeek () {
		Start("Boot", 0);
		for (int day = 0; day < 6; ++day) {
			Assert.Equal(day, World.currentDay);
			Load("Desk");
			while (Application.loadedLevelName == "Desk") {
				string first = Letter;
				do {
					Fold();
				} while (Letter != first);
				Pick();
			}
		}
		Assert.Equal(6, World.currentDay);
	}

	// Every letter given (Pierre's Monday one counts as 0), each day's desk picks any version it offers.
	[Fact]
	public void EveryPickPathFindsEveryResidentsFeedback () {
		Load("Boot");
		World.NoteChoiceOutOfDesk(NPC.PIERRE, 0);
		Walk(0);
	}

	static void Walk (int day) {
		TextReader[] readers = { TextReader.Diane, TextReader.Jean, TextReader.Pierre, TextReader.Francois };
		World.currentDay = day;
		for (NPC npc = NPC.DIANE; npc < NPC.COUNT; ++npc) {
			Assert.NotNull(readers[(int)npc].ReadFeedback(day, World.GetChoices(npc)));
		}
		if (day == 6) {
			return;
		}
		// Versions offered: Diane three until Tuesday, the twins until Monday, Francois always.
		int[] offered = { day > 2 ? 2 : 3, day > 1 ? 2 : 3, day > 1 ? 2 : 3, 3 };
		for (int version = 1; version <= 3; ++version) {
			World.currentDay = day;
			for (NPC npc = NPC.DIANE; npc < NPC.COUNT; ++npc) {
				// Pierre is at the desk on Monday and Thursday only.
				if (npc != NPC.PIERRE || day == 1 || day == 4) {
					World.NoteChoiceFromDesk(npc, Mathf.Min(version, offered[(int)npc]));
				}
			}
			Walk(day + 1);
		}
	}
}
