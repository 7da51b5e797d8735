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
		Assert.Equal(new object[] { 9, 2, "Diane read the letter on Wednesday. She is angry." }, new object[] { angry.disappearance, angry.stateNumber, angry.dialog });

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

	// Week 1 picks every first version, week 2 every second; every letter is delivered.
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void BothWeeksFindEveryLetterAndFeedback (int pick) {
		Start("Boot", 0);
		for (int day = 0; day < 7; ++day) {
			Assert.Equal(day, World.currentDay);
			for (NPC npc = NPC.DIANE; npc < NPC.COUNT; ++npc) {
				Host.Step(1.1f);
				Assert.NotNull(TextReader.GetFeedback(npc));
			}
			if (day == 0) {
				World.NoteChoiceOutOfDesk(NPC.PIERRE, 0);
			}
			if (day == 6) {
				break;
			}
			Load("Desk");
			while (Application.loadedLevelName == "Desk") {
				// Folding through every version reads each letter; a missing one throws.
				string first = Letter;
				do {
					Fold();
				} while (Letter != first);
				for (int i = 1; i < pick; ++i) {
					Fold();
				}
				Pick();
			}
		}
	}
}
