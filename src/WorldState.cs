/*
 * Keeps game progress across scenes and writes it to a per-profile file. WorldState is a
 * persistent singleton holding the day, a 7×4 table of choices by day and character, house
 * ordering data and volumes. Save writes five lines: the day, the 28 choice digits, the current
 * scene's code, the house data and the scene's own save string. Load reads them back, loads the
 * matching scene and hands the last line to that scene's saver in OnLevelWasLoaded.
 */
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class WorldStateData {
	public int [] housesOrder;

	public int nextHouseIndex = -1;

	public string ToSaveCode () {
		string o = string.Empty;
		// The format is the count, each house, then nextHouseIndex, space-separated: {2, 0, 1}
		// with index 1 gives "3 2 0 1 1 ".
		o += housesOrder.Length + " ";
		for (int i = 0; i < housesOrder.Length; ++i) {
			o += housesOrder[i] + " ";
		}
		o += nextHouseIndex + " ";
		return o;
	}

	public void FromSaveCode(string str) {
		string [] splitted = str.Split (' ');
		int i = 0;
		int homesCount;
		// TryParse leaves 0 in any field it cannot parse.
		int.TryParse (splitted[i], out homesCount);

		housesOrder = new int [homesCount];
		for(; i < homesCount; ++i) {
			int.TryParse (splitted[i + 1], out housesOrder[i]);
		}
		// After the loop i equals the count, so this reads the token after the last house.
		int.TryParse (splitted[i + 1], out nextHouseIndex);
	}
}

public class WorldState : MonoBehaviour {
	/// <summary>
	/// Set by the first instance's Awake; later instances destroy their whole GameObject.
	/// </summary>
	public static WorldState get;

	public bool frenchVersion = true;

	public int currentDay;

	protected int[][] _allChoices;

	public bool displayEndScreen;

	public int currentProfileNumber = -1;

	public WorldStateData data = new WorldStateData ();

	public float musicVolume = 1f;
	public float fxVolume = 1f;
	public float ambVolume = 1f;

	protected string _stringToLoad;

	void Awake () {
		if (get == null) {
			get = this;
			DontDestroyOnLoad(this);
			
			_allChoices = new int [7][];
			for (int i = 0; i < _allChoices.Length; ++i) {
				_allChoices[i] = new int [4];
				for(int j =0; j < 4; ++j) {
					// Day 0 starts at 1 for every character except Jean, who starts at 0.
					if (i == 0 && j != (int)NPC.JEAN) {
						_allChoices[i][j] = 1;
					} else {
						_allChoices[i][j] = 0;
					}
				}
			}
		} else if (get != this) {
			Destroy(gameObject);
		}
	}

    void OnLevelWasLoaded() {
		// The scene string is applied only after the new scene loads, so that scene's
		// CurrentSceneSaver.get is the one that receives it.
		if (_stringToLoad != null) {
			CurrentSceneSaver.get.Load(_stringToLoad);
			_stringToLoad = null;
		}
    }

	void Update() {

	}

	public void EndTheGame() {
		displayEndScreen = true;
		Application.LoadLevel("Menu");
	}

	public int [] GetChoices (NPC character) {
		// Day 0 gives no choices and day 1 gives row 0; from day 2 on, rows 1 to currentDay - 1
		// are returned, so currentDay 3 gives rows 1 and 2.
		if (currentDay == 0) {
			return new int[0];
		} else if (currentDay == 1) {
			return new int [1] { _allChoices[0][(int)character] };
		} else {
			int [] o = new int [currentDay - 1];
			for (int i = 1; i < currentDay; ++i) {
				o[i - 1] = _allChoices[i][(int)character];
			}
			return o;
		}
	}

	public void DeleteSave () {
		DeleteSave (currentProfileNumber);
	}

	public void DeleteSave (int profileNumber) {
		string filePath = Application.persistentDataPath + "/profile" + profileNumber;
		try {
			System.IO.File.Delete(filePath);
		} catch (FileNotFoundException) {
			
		}
	}

	public void Load () {
		Load (currentProfileNumber);
	}

	public void Load(int profileNumber) {
		currentProfileNumber = profileNumber;
		StreamReader sr;

		string filePath = Application.persistentDataPath + "/profile" + profileNumber;
		try {
			// Any failure to open the file starts a fresh game in OpenWorld.
			sr = new StreamReader(filePath);
		} catch {
			data = new WorldStateData ();
			// Fresh choices as Awake presets them: day 0 at 1 for everyone except Jean.
			LoadChoices ("1011" + new string('0', 24));
			Application.LoadLevel ("OpenWorld");
			return;
		}
		string str = sr.ReadToEnd();
		sr.Close();

		string[] splittedStr = str.Split ('\n');
		// Day and scene code are each read from a single character, so both must be one digit.
		currentDay = splittedStr[0][0] - '0';
		LoadChoices (splittedStr [1]);
		int sceneNumber = splittedStr[2][0] - '0';

		data.FromSaveCode (splittedStr [3]);
		
		_stringToLoad = splittedStr [4];

		switch ((SceneCode)sceneNumber) {
			case SceneCode.OPEN_WORLD: {
				Application.LoadLevel ("OpenWorld");
			} break;
			case SceneCode.DESK: {
				Application.LoadLevel ("Desk");
			} break;
			case SceneCode.SCENE_DIANE: {
				Application.LoadLevel ("Diane");
			}break;
			case SceneCode.SCENE_TWINS: {
				Application.LoadLevel ("Twins");
			} break;
			case SceneCode.SCENE_FRANCOIS: {
				Application.LoadLevel("Francois");
			} break;
			default: {
				Debug.LogError("mauvais code de scène !");
			} break;
		}
	}

	public void Save () {
		Save (currentProfileNumber);
	}

	public void Save (int profileNumber) {
		StreamWriter sw;

		string filePath = Application.persistentDataPath + "/profile" + profileNumber;
		sw = File.CreateText (filePath);
		sw.WriteLine (currentDay);
		sw.WriteLine (ChoicesToString());
		sw.WriteLine (CurrentSceneSaver.get.SaveCode());
		sw.WriteLine (data.ToSaveCode ());
		sw.WriteLine (CurrentSceneSaver.get.Save());
		sw.Close();
	}

	protected void LoadChoices(string s) {
		int c = 0;
		for (int i = 0; i < 7; ++i) {
			for (int j = 0; j < 4; ++j) {
				_allChoices[i][j] = s[c] - '0';
				++c;
			}
		}
	}

	protected string ChoicesToString() {
		string o = string.Empty;
		for (int i = 0; i < 7; ++i) {
			for (int j = 0; j < 4; ++j) {
				o += _allChoices[i][j];
			}
		}
		return o;
	}

	public void NoteChoiceFromDesk(NPC npc, int choice) {
		// No desk choice is recorded from Friday on.
		if(currentDay >= (int)Days.FRIDAY) {
			return;
		}
		int tmrDay = currentDay + 1;
		// Desk choices go into tomorrow's row, which GetLetterChoiceYesterday reads back once the
		// day has advanced.
		_allChoices[tmrDay][(int)npc] = choice;
		
		if (npc == NPC.JEAN) {
			// For Jean on the Wednesday and Thursday rows the value becomes a flag split between
			// Jean and Pierre: choice 1 sets Pierre to 1 and Jean to 0, and any other choice sets
			// Jean to 1 and Pierre to 0.
			if (tmrDay == (int)Days.WEDNESDAY || tmrDay == (int)Days.THURSDAY) {
				if (choice == 1) {
					_allChoices[tmrDay][(int)NPC.PIERRE] = 1;
					_allChoices[tmrDay][(int)NPC.JEAN] = 0;
				} else {
					_allChoices[tmrDay][(int)NPC.PIERRE] = 0;
					_allChoices[tmrDay][(int)NPC.JEAN] = 1;
				}
			}
		}
	}

	public void NoteChoiceOutOfDesk(NPC npc, int choice) {
		if(currentDay >= (int)Days.FRIDAY) {
			return;
		}
		// Choices made outside the desk go into today's row.
		_allChoices[currentDay][(int)npc] = choice;
	}

	public int GetLetterChoiceYesterday(NPC npc) {
		return _allChoices[currentDay][(int)npc];
	}
}
