/*
 * Runs the desk scene, where letters for each character are shown on a folding object and one is
 * chosen per character. Clicking the folding object steps through an Animator fold-in/fold-out
 * cycle during which the letter version changes; clicking the post-it records the shown version in
 * WorldState and slides the object back into place, switching to the next character part-way
 * through the slide. After the last character the day advances and the OpenWorld scene loads.
 * _currentState gates input so clicks act only while IDLE, and Save/Load keep the character and
 * letter as two digits.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// SWITCHING covers the post-it slide; FOLDING_IN and FOLDING_OUT follow the Animator states polled
/// in TestAnimState.
/// </summary>
public enum FlexagonState { IDLE, FOLDING_IN, FOLDING_OUT, SWITCHING };

/// <summary>
/// Starts at 1, so these values compare directly with WorldState.currentDay when cast to int.
/// </summary>
public enum Days { MONDAY = 1, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY }; 

public class Flexagon : CurrentSceneSaver {
	public GameObject postIt;
	public GameObject letterText;
	public GameObject letterBG;
	public GameObject portrait;

	/// <summary>
	/// Indexed by _currentLetter - 1, so letter versions 1 to 3 map to slots 0 to 2.
	/// </summary>
	public Material [] letterBGMaterials = new Material[3];
	public Material [] portraitMaterials = new Material[4];

	public float switchMoveDuration = 2.0f;

	protected GameObject _flexIn;
	protected GameObject _flexOut;

	protected NPC _currentNPC;
	
	/// <summary>
	/// The letter version shown, 1-based, cycled by ChangeWhileFolding and reset to 1 for each new
	/// character.
	/// </summary>
	protected int _currentLetter = 1;

	protected Vector3 _originalPos;
	protected Vector3 _switchPos;

	protected float _timeSwitchStarted;
	/// <summary>
	/// Move factor of the previous frame, used to detect the frame in which the slide crosses 0.47.
	/// </summary>
	protected float _oldLerpFactor;

	protected GameObject _aimedAt;
	RaycastHit _raycastHit = new RaycastHit();

	protected FlexagonState _currentState;

	protected uint _wwiseBankId;

	void Start () {
		_flexIn = transform.FindChild("flexagone_01").gameObject;
		_flexOut = transform.FindChild("flexagone_02").gameObject;

		_originalPos = transform.position;

		GameObject reverse = transform.Find("other_flexagone").gameObject;
		// _switchPos lies on the far side from other_flexagone by the same z distance: with this
		// object at z 0 and the other at -2, the delta is 2 and the slide starts from z 2.
		float reverseDelta = transform.position.z - reverse.transform.position.z;
		_switchPos = transform.position + new Vector3(0, 0, reverseDelta);

		// Only the inner mesh is visible while idle; TestAnimState swaps the two during a fold.
		_flexOut.transform.renderer.enabled = false;
		
		UpdateText();

		Debug.Log(Application.persistentDataPath);

		AkSoundEngine.LoadBank("Desk.bnk", AkSoundEngine.AK_DEFAULT_POOL_ID, out _wwiseBankId);
		AkSoundEngine.PostEvent("Play_Desk_Music", this.gameObject);

		// Writes the profile as soon as the desk has its text and music set up.
		WorldState.get.Save ();
	}

	void Update () {
		if (_currentState == FlexagonState.SWITCHING) {
			// With switchMoveDuration 2, ChangeWhileSwitching fires at 0.94 s and the object snaps
			// to its original place after 2 s.
			float moveFactor = (Time.time - _timeSwitchStarted) / switchMoveDuration;
			if (moveFactor > 1) {
				transform.position = _originalPos;
				_currentState = FlexagonState.IDLE;
			} else {
				// Comparing with the previous frame's factor makes the character change run
				// exactly once per slide, on whichever frame first reaches 0.47.
				if (moveFactor >= 0.47f && _oldLerpFactor < 0.47f) {
					ChangeWhileSwitching();
				}
				transform.position = Vector3.Lerp(_switchPos, _originalPos, moveFactor);
				_oldLerpFactor = moveFactor;
			}
			// No hover, clicks or animation checks happen while sliding.
			return;
		}
		TestAnimState();
		TryRaycast();
		// The hover flag is set only for the folding object's pieces, never for the post-it.
		if (_aimedAt && _aimedAt != postIt) {
			GetComponent<Animator>().SetBool("mouseOver", true);
		} else {
			GetComponent<Animator>().SetBool("mouseOver", false);
		}
		if (Input.GetMouseButtonDown(0)) {
			if (_aimedAt) {
				// Both actions require IDLE, so clicks during a fold are ignored rather than
				// queued.
				if (_aimedAt == postIt && _currentState == FlexagonState.IDLE) {
					StartSwitching();
				} else if (_currentState == FlexagonState.IDLE) {
					AkSoundEngine.PostEvent("Play_Desk_pliage", this.gameObject);
					GetComponent<Animator>().SetBool("shouldFoldIn", true);
					_currentState = FlexagonState.FOLDING_IN;
				}
			}
		}
	}

	protected void UpdateText() {
		TextReader reader;
		// _currentNPC starts at DIANE, the enum's first value, so the desk opens on Diane unless
		// Load sets another.
		switch (_currentNPC) {
			case NPC.DIANE: {
				reader = TextReader.Diane;
			} break;
			case NPC.JEAN: {
				reader = TextReader.Jean;
			} break;
			case NPC.PIERRE: {
				reader = TextReader.Pierre;
			} break;
			case NPC.FRANCOIS: {
				reader = TextReader.Francois;
			} break;
			default: {
				Debug.LogError("incorrect currentNPC");
				return;
			}
		}
		
		// The letter comes from the character's TextReader for the current day and version and is
		// wrapped at 25 characters per line.
		string newText = FormatString(reader.GetLetter(WorldState.get.currentDay, _currentLetter), 25);
		letterText.GetComponent<TextMesh>().text = newText;

		letterBG.renderer.material = letterBGMaterials[_currentLetter - 1];
		if (_currentNPC == NPC.DIANE) {
			portrait.renderer.material = portraitMaterials[0];
		} else if (_currentNPC == NPC.JEAN) {
			// Jean's second letter on Tuesday and Wednesday uses slot 2, the same portrait as
			// Pierre.
			if (_currentLetter == 2 && (WorldState.get.currentDay == (int)Days.TUESDAY || WorldState.get.currentDay == (int)Days.WEDNESDAY)) {
				portrait.renderer.material = portraitMaterials[2];
			} else {
				portrait.renderer.material = portraitMaterials[1];
			}
		} else if (_currentNPC == NPC.PIERRE) {
			portrait.renderer.material = portraitMaterials[2];
		} else if (_currentNPC == NPC.FRANCOIS) {
			portrait.renderer.material = portraitMaterials[3];
		}
	}

	protected void TestAnimState() {
		Animator anim = GetComponent<Animator>();
		AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
		// Once fold-in reaches the pause state the meshes swap and the letter changes before
		// fold-out starts, so the new letter appears while folded.
		if(_currentState == FlexagonState.FOLDING_IN && info.IsName("Base Layer.WaitingBeforeFoldOut")) {
			_flexIn.renderer.enabled = false;
			_flexOut.renderer.enabled = true;
			ChangeWhileFolding();
			_currentState = FlexagonState.FOLDING_OUT;
			
			GetComponent<Animator>().SetBool("shouldFoldOut", true);
			GetComponent<Animator>().SetBool("shouldFoldIn", false);
			GetComponent<Animator>().SetBool("backToIdle", false);
		} else if (_currentState == FlexagonState.FOLDING_OUT && info.IsName("Base Layer.WaitingAfterFoldOut")) {
			_flexIn.renderer.enabled = true;
			_flexOut.renderer.enabled = false;
			GetComponent<Animator>().SetBool("shouldFoldOut", false);
			GetComponent<Animator>().SetBool("backToIdle", true);
			_currentState = FlexagonState.IDLE;
		}
	}

	protected void TryRaycast () {
		_aimedAt = null;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _raycastHit)) {
			_aimedAt = _raycastHit.collider.gameObject;
			// Hits are kept only when their direct parent is this object or they are the post-it
			// itself; deeper children and unrelated objects count as no target.
			if (_aimedAt.transform.parent != transform && _aimedAt != postIt) {
				_aimedAt = null;
			}
		}
	}

	protected void StartSwitching () {
		postIt.GetComponent<ObjectAnim>().PlayNow();

		// Records the version shown now, before the character changes mid-slide.
		WorldState.get.NoteChoiceFromDesk(_currentNPC, _currentLetter);
		AkSoundEngine.PostEvent("Play_Desk_Postit", this.gameObject);
		_timeSwitchStarted = Time.time;
		_currentState = FlexagonState.SWITCHING;
		_oldLerpFactor = 0;
		// The slide starts from _switchPos; Update lerps back to _originalPos.
		transform.position = _switchPos;
	}

	protected void ChangeWhileFolding() {
		int maxLetterIndex = 3;
		if (_currentNPC == NPC.JEAN || _currentNPC == NPC.PIERRE) {
			if (WorldState.get.currentDay > (int)Days.MONDAY) {
				maxLetterIndex = 2;
			}
		} else if (_currentNPC == NPC.DIANE && WorldState.get.currentDay > (int)Days.TUESDAY) {
			maxLetterIndex = 2;
		}
		
		// Cycles 1→2→3→1 when the maximum is 3 and 1→2→1 when it is 2; Jean and Pierre have two
		// versions after Monday, Diane after Tuesday, and Francois always three.
		_currentLetter = (_currentLetter % maxLetterIndex) + 1;
		
		UpdateText();
	}

	protected void ChangeWhileSwitching() {
		// The order is Diane, Jean, then Pierre on Monday and Thursday or Francois otherwise, and
		// Pierre to Francois; any other character ends the round as COUNT.
		if (_currentNPC == NPC.DIANE) {
			_currentNPC = NPC.JEAN;
		} else if (_currentNPC == NPC.JEAN) {
			if (WorldState.get.currentDay == (int)Days.MONDAY || WorldState.get.currentDay == (int)Days.THURSDAY) {
				_currentNPC = NPC.PIERRE;
			} else {
				_currentNPC = NPC.FRANCOIS;
			}
		} else if (_currentNPC == NPC.PIERRE) {
			_currentNPC = NPC.FRANCOIS;
		} else {
			_currentNPC = NPC.COUNT;
		}
		if (_currentNPC == NPC.COUNT) {
			// The day advance returns before the reset below, so the next scene starts on the new
			// day.
			if (WorldState.get.currentDay <= (int)Days.FRIDAY) {
				++WorldState.get.currentDay;
				StopAllSound ();
				Application.LoadLevel("OpenWorld");
				return;
			}
		}
		// Each new character starts at letter 1, and the profile is saved after every switch.
		_currentLetter = 1;
		WorldState.get.Save();
		UpdateText();
	}

	/// <summary>
	/// Word wrap that counts only word lengths, not spaces; a word holding a newline resets the
	/// count. With maxLength 5, "ab cd ef" counts 2, 4, then 6 &gt; 5, so "ef" moves after a
	/// newline, leaving "ab cd " with its trailing space on the first line.
	/// </summary>
	public static string FormatString(string originalString, int maxLength) {
		string [] split = originalString.Split(" "[0]);
		string o = string.Empty;
		int currentLength = 0;
		if (split.Length > 0) {
			o = split[0];
			currentLength = o.Length;
		}
		for (int i = 1; i < split.Length; ++i) {
			string s = split[i];
			o += " " + s;
			if (s.Contains("\n")) {
				currentLength = 0;
			} else {
				currentLength += s.Length;
			}
			if (currentLength > maxLength) {
				o = o.Substring(0, o.Length - s.Length);
				o += "\n" + s;
				currentLength = s.Length;
			}
		}
		return o;
	}

	public override void Load (string save) {
		_currentState = FlexagonState.IDLE;
		// The save string is two digits, character index then letter version; Jean's third letter
		// is "13", as written by Save below.
		_currentNPC = (NPC)(save[0] - '0');
		_currentLetter = save[1] - '0';
		UpdateText ();
	}

	public override string Save () {
		string o = string.Empty;
		o += (char)((int)_currentNPC + '0');
		o += (char)(_currentLetter + '0');
		return o;
	}

    public override void StopAllSound() {
        AkSoundEngine.PostEvent("Stop_Desk_Music", this.gameObject);
    }

    public override void Pause() {
		// Disabling the component stops Update, so hover, clicks and the slide halt until Resume.
		enabled = false;
	}
	
	public override void Resume() {
		enabled = true;
	}
}
