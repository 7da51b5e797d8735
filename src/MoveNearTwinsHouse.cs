/*
 * Runs a bike-riding scene with two NPCs, Jean and Pierre. Each frame, Update first lets
 * GiveLetter start a letter cutscene for an NPC within _radiusGive when Space or the left mouse
 * button is pressed, then runs either the CutScene state machine or the riding Controls. Both
 * paths share the _cutscene flag, the fade overlay and _npcObject, and GiveLetter resets every
 * cutscene field before a new cutscene starts. Riding beyond _radiusExit of _radiusOffset starts a
 * ScreenFader fade-out, after which only Controls runs. ExitScene records a 0 choice for each NPC
 * not given a letter, then loads OpenWorld.
 */
using UnityEngine;

public class MoveNearTwinsHouse : CurrentSceneSaver
{
	public GameObject _jeanObject;
	public GameObject _pierreObject;

	bool _cutscene_Last_AwaitNPC = false;
	bool _cutscene_Last_AwaitNPCStand = false;
	float _cutscene_LastFadeTime = 0f;
	bool _cutscene_LastFade;

	float _givingLetterTimer_StartNPC;
	float _givingLetterTimer_EndNPC;
	
	/// <summary>
	/// Per-NPC cutscene setups, index 0 for Jean and 1 for Pierre: the camera is placed at the
	/// position and aimed at the look transform plus its offset, and the player is moved to the
	/// position with those Euler angles.
	/// </summary>
	public Transform[] _cutSceneCameraLook = new Transform[2];
	public Vector3[] _cutSceneCameraPos = new Vector3[2];
	public Vector3[] _cutSceneCameraLookOffset = new Vector3[2];
	public Vector3[] _cutSceneFakteurPos = new Vector3[2];
	public Vector3[] _cutSceneFakteurAngle = new Vector3[2];

	public Vector3 _radiusOffset = Vector3.zero;
	public float _radiusExit = 80f;
	public float _radiusGive = 1f;

	public float rotateSpeed = 8.0f;
	public float acceleration = 4.0f;
	public float maxSpeed = 8.0f; 
	public float stopTime = 5.0f;

	public int _maxChar = 35;

	protected uint _wwiseBankId;//ID sonore du niveau

	public float _cutsceneFadeTime = 0.5f;

	bool _givenToJean = false;
	bool _givenToPierre = false;

	NPC _chosenNPC;

	bool _onceFeedback = false;
	bool _onceLetter = false;

	/// <summary>
	/// Inspector values copied into the working timers at Start and again whenever a cutscene
	/// begins, because phase 2 counts the working copies down or zeroes them.
	/// </summary>
	public float Public_givingLetterTimer_StartNPC = 2f, Public_givingLetterTimer_EndNPC = 2f;

	float _offsetAnim = 0.0f;

	float _forward = 0.0f;

	bool _givenAtAtLeastOne = false;

	bool _cutscene = false, _playCutScene;
	int _cutSceneToPlay = 0;

	float _speed = 0;
	float _currDec = 0.0f;

	Animation _anim;
	Camera _camera;
	Vector3 _lastFakteurPosition;
	Vector3 _lastCameraPosition;
	Quaternion _lastFakteurRotation;
	Quaternion _lastCameraRotation;
	float _currentCutSceneFadeTime = 0f;

	GUIText _feedback;
	GUITexture _feedbackWallpaper;

	GUITexture _cutSceneFade;

	GameObject _npcObject;

	bool _fading;

	bool _playStartVeloSoundOnlyOnce;
	bool _playStopVeloSoundOnlyOnce;
	int _numberOfInput = 0;
	int _numberOfInputPrevious = 0;

	void Start () 
	{
		_givingLetterTimer_StartNPC = Public_givingLetterTimer_StartNPC;
		_givingLetterTimer_EndNPC = Public_givingLetterTimer_EndNPC;

		_anim = this.GetComponentInChildren<Animation> ();
		_anim.Play("Stand");
		_jeanObject.GetComponentInChildren<Animation>().Play("Stand");
		_pierreObject.GetComponentInChildren<Animation>().Play("Stand");
		// The scene must contain these named objects; each is looked up once here.
		_camera = GameObject.Find ("__Camera").GetComponent<Camera>();
		_cutSceneFade = GameObject.Find ("/__CutSceneFade").GetComponent<GUITexture> ();
		_feedback = GameObject.Find ("/__Feedback").GetComponent<GUIText> ();
		_feedbackWallpaper = GameObject.Find ("/__FeedbackWallpaper").GetComponent<GUITexture> ();

		// The fade overlay starts fully transparent, and CutScene only ever changes its alpha.
		_cutSceneFade.color = new Color (0.5f, 0.5f, 0.5f, 0.0f);
	}

	public override void StopAllSound()
	{
		AkSoundEngine.PostEvent ("Stop_Twins_Music_Normal", gameObject);
		AkSoundEngine.PostEvent ("Stop_Twins_Music_Triste", gameObject);
		AkSoundEngine.PostEvent ("Stop_Twins_Music_Colere", gameObject);
		AkSoundEngine.PostEvent ("Stop_Twins_Amb", gameObject);
		AkSoundEngine.PostEvent ("Stop_Velo_Stop", gameObject);
		AkSoundEngine.PostEvent ("Stop_Velo_Move_Play", gameObject);
	}

	void Update () 
	{
		if( ! _fading )
		{
			// Letter checks run before the bell test below, so a press that starts a cutscene sets
			// _cutscene and does not also ring the bell.
			GiveLetter( NPC.JEAN );
			GiveLetter( NPC.PIERRE );

			if (_cutscene)
				CutScene (_chosenNPC);
			else
				Controls ();

			if (Input.GetKeyDown (KeyCode.Space) && !_cutscene) {
					AkSoundEngine.PostEvent ("Play_Velo_Sonnette", gameObject);
			}

			// Leaving the circle starts the fade once. _fading then keeps this branch from
			// repeating and stops any new letters or cutscenes, while Controls still lets the
			// player ride.
			if( Vector3.Distance( this.transform.position, _radiusOffset ) >= _radiusExit )
			{
				ScreenFader fader = GetComponent<ScreenFader>();
				fader.enabled = true;
				fader.autoStart = false;
				fader.FadeOut();
				
				_fading = true;
				AkSoundEngine.PostEvent ("Stop_Velo_Stop", gameObject);
				AkSoundEngine.PostEvent ("Stop_Velo_Move_Play", gameObject);
			}
		}
		else
		{
			Controls();
		}
	}

	void ExitScene()
	{
		if( ! _givenToJean )
			WorldState.get.NoteChoiceOutOfDesk( NPC.JEAN, 0 );
		// Pierre gets a 0 choice when he was not given a letter, and also on day 0 even if he was.
		if( ! _givenToPierre || WorldState.get.currentDay == 0 )
			WorldState.get.NoteChoiceOutOfDesk( NPC.PIERRE, 0 );
		StopAllSound ();
		Application.LoadLevel("OpenWorld");
	}

	void CutScene( NPC npc )
	{
		// Reassigned here because GiveLetter leaves _npcObject pointing at Pierre after each
		// frame's second call.
		_npcObject = npc == NPC.JEAN ? _jeanObject : _pierreObject;
		int cutsceneResource = npc == NPC.JEAN ? 0 : 1;
		// Phase 0 fades to black and stages the scene. Phase 1 fades back in, then clears
		// _playCutScene so the else branch shows the NPC's feedback. A click there enters phase 2,
		// which plays the letter exchange and the closing fade.
		if( _playCutScene )
		{
			Color _col = _cutSceneFade.color;
			switch( _cutSceneToPlay )
			{
				case 0://cutscene start
					// Progress runs from 0 to 1 over _cutsceneFadeTime seconds; with 0.5 and 0.1 s
					// frames it reaches 1 after 5 frames.
					_currentCutSceneFadeTime += Time.deltaTime / _cutsceneFadeTime;
					_col.a = Mathf.Lerp( 0, 1, _currentCutSceneFadeTime );
					_cutSceneFade.color = _col;
					if( _currentCutSceneFadeTime >= 1 ) //FADE OUT, DISABLING OTHERS
					{
						_anim.Play("Stand");
						// The pre-cutscene transforms are saved so the closing fade can put the
						// player and camera back.
						_lastCameraPosition = _camera.transform.position;
						_lastCameraRotation = _camera.transform.rotation;
						_lastFakteurPosition = this.transform.position;
						_lastFakteurRotation = this.transform.rotation;
						this.transform.position = _cutSceneFakteurPos[cutsceneResource];
						this.transform.rotation = Quaternion.Euler (_cutSceneFakteurAngle [cutsceneResource]);
						_forward = 0f;
						_speed = 0f;
						// Detaching the camera keeps it from following the player while the player
						// is repositioned.
						_camera.transform.parent = null;
						_camera.transform.position = _cutSceneCameraPos[cutsceneResource];
						_camera.transform.LookAt( _cutSceneCameraLook[cutsceneResource].position + _cutSceneCameraLookOffset[cutsceneResource] );
						_cutSceneToPlay = 1;
						_currentCutSceneFadeTime = 0f;
					}
					break;
				case 1:
					_currentCutSceneFadeTime += Time.deltaTime / _cutsceneFadeTime;
					_col.a = Mathf.Lerp( 0.95f, 0, _currentCutSceneFadeTime );
					_cutSceneFade.color = _col;
					if( _currentCutSceneFadeTime >= 1 )
					{
						_cutSceneToPlay = 2;
						_currentCutSceneFadeTime = 0f;
						_playCutScene = false;
					}
					break;
				case 2:

					// The first frame of phase 2 picks the player's animation. When
					// GetLetterChoiceYesterday is not positive, both timers are zeroed, so the
					// exchange is skipped and the NPC returns to Stand at once.
					if( ! _cutscene_Last_AwaitNPC )
					{
						//anim : give letter
						if( WorldState.get.GetLetterChoiceYesterday( npc ) > 0 )
						{
							_anim.CrossFade("GiveRight");
							_anim.CrossFadeQueued("GiveRightStand");
						}
						else
						{
							_anim.CrossFade("Stand");
							_givingLetterTimer_StartNPC = 0;
							_givingLetterTimer_EndNPC = 0;
						}
						_cutscene_Last_AwaitNPC = true;
					}
					else
					{
						// The start timer covers the player's give animation, then the end timer
						// covers the NPC taking the letter; with both at 2 s the exchange lasts
						// about 4 s.
						_givingLetterTimer_StartNPC -= Time.deltaTime;
						if( _givingLetterTimer_StartNPC < 0 )
						{
							//let the jeanNPC do his thing
							_givingLetterTimer_EndNPC -= Time.deltaTime;
							if( _givingLetterTimer_EndNPC < 0 )
							{
								//comes back stand
								if( ! _cutscene_Last_AwaitNPCStand )
								{
									_npcObject.GetComponentInChildren<Animation>().CrossFade("Stand");
									_cutscene_Last_AwaitNPCStand = true;
								}
								else
								{
									// The closing fade spans two _cutsceneFadeTime periods: alpha
									// rises from 0 to 1, the transforms are restored while the
									// screen is opaque, then alpha falls from 1 to 0. With 0.5 the
									// cutscene ends 1 s after this starts.
									_cutscene_LastFadeTime += Time.deltaTime;
									if( _cutscene_LastFade )
									{
										// Subtracting the first period makes this lerp run from 0
										// to 1 across the second period.
										_col.a = Mathf.Lerp( 1, 0, ( _cutscene_LastFadeTime - _cutsceneFadeTime ) / _cutsceneFadeTime );
										_cutSceneFade.color = _col;
										// The cutscene ends on the frame alpha reaches 0.
										if( _cutscene_LastFadeTime >= _cutsceneFadeTime * 2f )
										{
											_givenAtAtLeastOne = true;
											_cutscene = false;
											GetComponentInChildren<CameraLookAround>().enabled = true;
										}
									}
									else
									{
										_col.a = Mathf.Lerp( 0, 1, _cutscene_LastFadeTime / _cutsceneFadeTime );
										_cutSceneFade.color = _col;
										// Testing one frame ahead means the restore happens just
										// before the overlay is fully black, while the screen is
										// nearly opaque.
										if( _cutscene_LastFadeTime + Time.deltaTime >= _cutsceneFadeTime )
										{
											this.transform.position = _lastFakteurPosition;
											this.transform.rotation = _lastFakteurRotation;
											// Reparenting makes the camera, detached in phase 0,
											// follow the player again.
											_camera.transform.parent = this.gameObject.transform;
											_camera.transform.position = _lastCameraPosition;
											_camera.transform.rotation = _lastCameraRotation;
											_feedback.enabled = false;
											_feedbackWallpaper.enabled = false;
										}
									}
									if( _cutscene_LastFadeTime >= _cutsceneFadeTime )
										_cutscene_LastFade = true;
								}
							}
							else
							{
								//gives letter
								if( ! _onceLetter )
								{
									// The NPC plays GetLetter only when a positive choice was
									// recorded; otherwise the flag still marks this step as done.
									if( WorldState.get.GetLetterChoiceYesterday( npc ) > 0 )
									{
										_npcObject.GetComponentInChildren<Animation>().CrossFade("GetLetter");
										_npcObject.GetComponentInChildren<Animation>().CrossFadeQueued("Stand");
										_anim.CrossFade("Stand");
									}
									_onceLetter = true;
								}
							}
						}
					}
					break;
			}
		}
		else
		{
			// Feedback setup runs once per cutscene, because GiveLetter clears _onceFeedback. The
			// click test below runs every frame until a press arrives.
			if( ! _onceFeedback )
			{
				_onceFeedback = true;
				CharFeedback feed = TextReader.GetFeedback( npc );
				int stateNumber = feed.stateNumber;
				// This local shadows the player's _anim field, so the animations below play on the
				// NPC.
				Animation _anim = _npcObject.GetComponentInChildren<Animation>();

				_anim["Angry"].speed = 0.5f;
				int rand = UnityEngine.Random.Range( 0, 100 );
				// rand is 0 to 99, so each pair is a 50/50 pick: state 0 gives Stand or Cross,
				// state 1 gives Cross or Crying, and any other state gives Angry at the half speed
				// set above.
				_anim.CrossFade( stateNumber == 0 ? ( rand >= 50 ? "Stand" : "Cross" ) : ( stateNumber == 1 ? ( rand >= 50 ? "Cross" : "Crying" ) : "Angry" ) );
				_anim.CrossFadeQueued( "Stand" );
				// Each ". " becomes a line break before the text is passed with _maxChar to
				// Flexagon.FormatString.
				string feedbackString = Flexagon.FormatString( feed.dialog.Replace (". ", ".\n"), _maxChar );
				_feedback.text = feedbackString;
				_feedback.enabled = true;

				// The text's screen rect, read after the text is set, sizes the backdrop.
				Rect rect = _feedback.GetScreenRect();
				
				float _w = Screen.width, _h = Screen.height;
				
				_feedbackWallpaper.enabled = true;

				float addW = 50, addH = 200;
				Rect insetRect = _feedbackWallpaper.pixelInset;
				float rectW = rect.width + addW;
				float rectH = rect.height + addH;
				
				// The backdrop is the text rect padded by 50 px in width and 200 px in height,
				// less the screen size. A 300x100 rect on a 1280x720 screen gives width 350-1280 =
				// -930 and height 300-720 = -420.
				insetRect.width = - ( _w - rectW );
				insetRect.height = - ( _h - rectH );
				// The origin moves from screen centre to the text's corner, shifted by half the
				// width padding and three quarters of the height padding.
				insetRect.x = - _w * 0.5f + rect.x - addW * 0.5f;
				insetRect.y = - _h * 0.5f + rect.y - addH * 0.75f;

				_feedbackWallpaper.pixelInset = insetRect;
			}
			//next phase
			if( Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown( 0 ) )
			{
				// _cutscene is already true during the feedback, so this press never reaches
				// GiveLetter or the bell.
				_cutscene = true;
				_playCutScene = true;
				_cutSceneToPlay = 2;
			}
		}
	}

	bool GiveLetter( NPC npc )
	{
		_npcObject = npc == NPC.JEAN ? _jeanObject : _pierreObject;
		// Each NPC takes at most one letter per scene; once given, that NPC is skipped.
		bool given = npc == NPC.JEAN ? _givenToJean : _givenToPierre;
		if( given )
			return false;

		Vector3 jeanPosition = _npcObject.transform.position;

		// Three conditions must hold in one frame: a fresh press, the player within _radiusGive of
		// this NPC, and no cutscene running. If both NPCs are in range, Jean is checked first and
		// his cutscene blocks Pierre's.
		if (Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown (0))
		if( Vector3.Distance( this.transform.position, jeanPosition ) <= _radiusGive )
		if( ! _cutscene )
		{
			if( npc == NPC.JEAN )
				_givenToJean = true;
			else
				_givenToPierre = true;
			_chosenNPC = npc;
			_cutscene = true;
			_playCutScene = true;
			// Free look stays off for the whole cutscene and is turned back on when phase 2
			// finishes.
			GetComponentInChildren<CameraLookAround>().enabled = false;


			//cleaning cutscene
			_cutscene_Last_AwaitNPC = false;
			_cutscene_Last_AwaitNPCStand = false;
			_cutscene_LastFadeTime = 0;
			_cutscene_LastFade = false;

			// The timers are refilled because a previous cutscene counted them down or zeroed
			// them.
			_givingLetterTimer_StartNPC = Public_givingLetterTimer_StartNPC;
			_givingLetterTimer_EndNPC = Public_givingLetterTimer_EndNPC;


			_onceFeedback = false;
			_onceLetter = false;
			_cutSceneToPlay = 0;
			_currentCutSceneFadeTime = 0f;

			// Bike sounds are stopped here because Controls, which manages them, does nothing
			// during a cutscene.
			AkSoundEngine.PostEvent ("Stop_Velo_Stop", gameObject);
			AkSoundEngine.PostEvent ("Stop_Velo_Move_Play", gameObject);
		}

		return _cutscene;
	}

	public override bool MenuAppearanceAllowed()
	{
		// The menu may open only while this component is enabled, so not while it is paused
		// through Pause.
		return enabled;
	}

	public override void Pause()
	{
		this.enabled = false;
	}

	public override void Resume()
	{
		this.enabled = true;
	}

	void Controls()
	{
		// This guard matters in Update's fading branch, which calls Controls without checking
		// _cutscene.
		if( _cutscene )
			return;

		
		// Releasing any forward or back key stops driving, even if another such key is still held.
		// It also saves the press count that the stop sound below needs.
		if( Input.GetKeyUp (KeyCode.UpArrow) || Input.GetKeyUp (KeyCode.W) 
		   || Input.GetKeyUp (KeyCode.Z) || Input.GetKeyUp (KeyCode.DownArrow) 
		   || Input.GetKeyUp (KeyCode.S) )
		{
			_forward = 0;
			_anim.CrossFade("Stop");
			_anim.CrossFadeQueued("Stand");

			_numberOfInputPrevious = _numberOfInput;
			_numberOfInput = 0;
		}

		if (Input.GetKeyDown (KeyCode.UpArrow) 
		   || Input.GetKeyDown (KeyCode.W) || Input.GetKeyDown (KeyCode.Z))
		{
			// Only the press frame sets the direction; _forward keeps it until a key is released.
			_forward = 1;
			_anim["Move"].speed = 1;
			_anim.CrossFade("Move");
			
			_numberOfInput++;
			AkSoundEngine.PostEvent ("Stop_Velo_Stop", gameObject);
		}
		else if (Input.GetKeyDown (KeyCode.DownArrow) || Input.GetKeyDown (KeyCode.S))
		{
			_forward = -1;
			// Reverse plays the Move clip backwards.
			_anim["Move"].speed = -1;
			_anim.CrossFade("Move");
			
			_numberOfInput++;
			AkSoundEngine.PostEvent ("Stop_Velo_Stop", gameObject);
		}
		
		
		if (Input.GetKey (KeyCode.LeftArrow) 
		   || Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.Q))
		{
			// Rotate takes degrees, so the turn rate is PI * rotateSpeed degrees per second, about
			// 25 with the default 8.
			this.transform.Rotate(0, Mathf.PI * rotateSpeed * -Time.deltaTime, 0);
		}
		
		if (Input.GetKey (KeyCode.RightArrow) || Input.GetKey (KeyCode.D))
		{
			this.transform.Rotate(0, Mathf.PI * rotateSpeed * Time.deltaTime, 0);
		}
		
		if (_forward != 0.0f)
		{
			_currDec = 0;
			// Speed grows by acceleration per second, so 4 reaches maxSpeed 8 in 2 s. Reverse is
			// capped at half of maxSpeed, -4 by default.
			_speed += acceleration * Time.deltaTime * _forward;
			
			if (_speed > maxSpeed)
				_speed = maxSpeed;
			if (_speed < -maxSpeed * 0.5f)
				_speed = -maxSpeed * 0.5f;
		}
		else
		{
			// Coasting lerps toward 0 by a fraction that grows with the time since release held in
			// _currDec, so speed is exactly 0 once stopTime seconds have passed.
			_speed = Mathf.Lerp(_speed, 0, (_currDec += Time.deltaTime) / stopTime);
		}

		// The move loop is posted once per start from rest; it is re-armed when speed drops below
		// 0.001 or a key is pressed after the stop sound.
		if (_playStartVeloSoundOnlyOnce == false || (_playStopVeloSoundOnlyOnce && _numberOfInput > 0)) {
		if (Mathf.Abs (_speed) > 0.001f) {
			_playStopVeloSoundOnlyOnce = false;
				_playStartVeloSoundOnlyOnce = true;
				AkSoundEngine.PostEvent ("Play_Velo_Move_Play", gameObject);
				_currDec = 0;
			}
		
		}
		
		// While the bike is at rest, this posts the stop event each frame and re-arms the move
		// loop for the next start.
		if (Mathf.Abs (_speed) < 0.001f) {
			AkSoundEngine.PostEvent ("Stop_Velo_Stop", gameObject);
			_playStartVeloSoundOnlyOnce = false;
		}

		// Fires once after a release that followed at least one press; the flag is cleared when
		// the move loop starts again.
		if (_numberOfInputPrevious > 0 && _numberOfInput == 0 && !_playStopVeloSoundOnlyOnce) {
			AkSoundEngine.PostEvent ("Play_Velo_Stop", gameObject);
			AkSoundEngine.PostEvent ("Stop_Velo_Move_Play", gameObject);
			_playStopVeloSoundOnlyOnce = true;
		}
		
				
		// The RTPC is the speed as a percentage of maxSpeed.
		AkSoundEngine.SetRTPCValue ("Velo_speed", Mathf.Abs (_speed) / maxSpeed * 100);
		
		float s = _speed * Time.deltaTime;
		Vector3 pos = this.transform.position;
		// Movement follows the player's current facing, so a negative speed rides backwards.
		pos += s * this.transform.forward;
		this.transform.position = pos;
	}
}
