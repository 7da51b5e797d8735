/*
 * Loads each character's letter and feedback texts from Resources and answers lookups keyed by day
 * and choices. One component per character registers itself in a static field, so the static
 * GetFeedback can reach it by NPC. Both files are split into lines, and lookups scan for header
 * lines starting with ':' that carry the character name, a day name and digits, then read the
 * lines after the header. Feedback results are cached for one second of real time.
 */
using UnityEngine;
using System;
using System.IO;

public enum NPC { DIANE, JEAN, PIERRE, FRANCOIS, COUNT };

public class TextReader : MonoBehaviour {
	public static TextReader Diane = null;
	public static TextReader Jean = null;
	public static TextReader Pierre = null;
	public static TextReader Francois = null;

	public NPC character;

	protected string [] mOriginalFeedbackLines;
	protected string [] mOriginalLetterLines;

	protected CharFeedback mCurrentFeedback;

	/// <summary>
	/// Column offsets where the values begin on the three lines after a feedback header:
	/// disappearance, state, then dialog text.
	/// </summary>
	protected static int disappearenceOffset = 16;
	protected static int stateOffset = 8;
	protected static int feedbackOffset = 11;

	protected string mCharacterName = "Diane";

	/// <summary>
	/// Starts far in the past so the first GetFeedback always reads the file.
	/// </summary>
	protected float mTimeSinceLastCheck = -10000f;

	public static string [] dayNames = new string [] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
	public static string [] dayNamesFR = new string [] {"Lundi", "Mardi", "Mercredi", "Jeudi", "Vendredi", "Samedi", "Dimanche" };

	private void Awake () {
		mCharacterName = NPCHelpers.GetName(character);
		if (mCharacterName == "Diane") {
			if (Diane == null) {
				Diane = this;
			} else {
				// Destroy removes only this component and takes effect later, so the loading below
				// still runs for a duplicate.
				Destroy(this);
			}
		} else if (mCharacterName == "Jean") {
			if (Jean == null) {
				Jean = this;
			} else {
				Destroy(this);
			}
		} else if (mCharacterName == "Pierre") {
			if (Pierre == null) {
				Pierre = this;
			} else {
				Destroy(this);
			}
		} else if (mCharacterName == "Francois") {
			if (Francois == null) {
				Francois = this;
			} else {
				Destroy(this);
			}
		}
		TextAsset file = (TextAsset)Resources.Load("Text/Feedback" + mCharacterName);
		if (file != null) {
			// Feedback lines are set only when the feedback asset exists.
			mOriginalFeedbackLines = file.text.Split('\n');
		}
		file = (TextAsset)Resources.Load("Text/Mail" + mCharacterName);
		mOriginalLetterLines = file.text.Split('\n');
	}

	private void Update () {
		
	}

	/// <summary>
	/// Returns the index in dayNames, so Monday is 0, not the 1 of Days.MONDAY; returns -1 when no
	/// day name starts the string.
	/// </summary>
	public int GetDay (string s) {
		for (int i = 0; i < 7; ++i) {
			if (s.StartsWith (dayNames[i])) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A matching header has ':' at index 0, the name from index 7, then the day name, then the
	/// version digit; day 1 with version 2 needs "Tuesday2" right after the name.
	/// </summary>
	public string GetLetter (int day, int version) {
		int i = 0;
		for (; i < mOriginalLetterLines.Length; ++i) {
			string l = mOriginalLetterLines[i];
			if (l.Length > 0 && l[0] == ':') {
				if (l.Substring(7, mCharacterName.Length) == mCharacterName) {
					string daystuff = l.Substring (mCharacterName.Length + 7);
					int ldays = GetDay (daystuff);
					if (ldays != day) {
						continue;
					}
					daystuff = daystuff.Substring (dayNames[day].Length);
					if (daystuff [0] - '0' == version) {
						break;
					}
				}
			}
		}
		// Returns null when no header matches.
		if (i == mOriginalLetterLines.Length) {
			return null;
		}
		// The body starts on the line after the header and continues, joined with newlines, until
		// a line shorter than two characters.
		string o = mOriginalLetterLines[i+1];
		for (int j = i + 2; j < mOriginalLetterLines.Length; ++j) {
			if (mOriginalLetterLines[j].Length < 2) {
				break;
			}
			o += '\n';
			o += mOriginalLetterLines[j];
		}
		return o;
	}

	public static CharFeedback GetFeedback (NPC npc) {
		switch (npc) {
			case NPC.DIANE: {
				return Diane.GetFeedback();
			}
			case NPC.JEAN: {
				return Jean.GetFeedback();
			}
			case NPC.PIERRE: {
				return Pierre.GetFeedback();
			}
			case NPC.FRANCOIS: {
				return Francois.GetFeedback();
			}
		}
		Debug.LogError ("NPC NOT FOUND ?!");
		return null;
	}

	public CharFeedback GetFeedback () {
		// Re-reads at most once per second; between reads the cached result is returned even if
		// the day or choices have changed.
		if (Time.realtimeSinceStartup - mTimeSinceLastCheck > 1f) {
			mCurrentFeedback = ReadFeedback (WorldState.get.currentDay, WorldState.get.GetChoices (character));
		} else if (mCurrentFeedback == null) {
			Debug.LogError ("wat");
		}
		return mCurrentFeedback;
	}

	/// <summary>
	/// A matching header has the name from index 3, the day name, then one digit per choice in
	/// order, and no further digits within five positions. With day 2 and choices {1, 2},
	/// "Wednesday12" matches, while "Wednesday123" and "Wednesday21" do not.
	/// </summary>
	public CharFeedback ReadFeedback(int day, int[] choices) {
		int i = 0;
		for (; i < mOriginalFeedbackLines.Length; ++i) {
			string l = mOriginalFeedbackLines[i];
			if (l.Length > 0 && l[0] == ':') {
				if (l.Substring(3, mCharacterName.Length) == mCharacterName) {
					string daystuff = l.Substring (mCharacterName.Length + 3);
					int ldays = GetDay (daystuff);
					if (ldays != day) {
						continue;
					}
					bool found = true;
					daystuff = daystuff.Substring (dayNames[day].Length);
					for (int j = 0; j < choices.Length; ++j) {
						if (daystuff[0] - '0' != choices[j]) {
							found = false;
							break;
						}
						daystuff = daystuff.Substring (1);
					}
					if (!found) {
						continue;
					}
					// Padding keeps the five-position check from running past the end of a short
					// header.
					if (daystuff.Length < 5) {
						daystuff += "     ";
					}
					for (int j = choices.Length; j < 5; ++j) {
						if (daystuff[0] >= '0' && daystuff[0] <= '9') {
							found = false;
							break;
						}
						daystuff = daystuff.Substring (1);
					}
					if (!found) {
						continue;
					}
					break;
				}
			}
		}
		// With no match it logs the name, day and choices run together and returns null without
		// updating the cache time.
		if (i == mOriginalFeedbackLines.Length) {
			string s = mCharacterName + dayNames[day];
			foreach (int item in choices) {
				s += item;
			}
			Debug.LogError ("config not found : " + s);
			return null;
		}
		CharFeedback result = new CharFeedback ();

		result.disappearance = int.Parse(mOriginalFeedbackLines[i + 1].Substring(disappearenceOffset));
		result.stateNumber = int.Parse(mOriginalFeedbackLines[i + 2].Substring(stateOffset));
		
		result.dialog = mOriginalFeedbackLines[i + 3].Substring(feedbackOffset);
		
		mCurrentFeedback = result;
		mTimeSinceLastCheck = Time.realtimeSinceStartup;
		return result;
	}
}
