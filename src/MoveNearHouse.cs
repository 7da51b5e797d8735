/*
 * Moves a player-steered object around a scene centred on the world origin, and runs a
 * letter-giving cutscene when Space or the left mouse button is pressed within _radiusGive of the
 * NPC. Each Update, GiveLetter reports whether a cutscene is active: if not, Controls moves the
 * object; if so, CutScene advances a small state machine kept in _cutSceneToPlay and
 * _playCutScene. That sequence fades to opaque and stages the object and camera, fades back, shows
 * the NPC's feedback text, then on a second press plays the give and receive animations and fades
 * back to the transforms saved in the _last fields. Going _radiusExit or more from the origin
 * starts a ScreenFader fade-out, after which only Controls runs.
 */
using UnityEngine;

public class MoveNearHouse: CurrentSceneSaver
{
	/// <summary>
	/// World position given to the camera during the cutscene, because the camera is unparented
	/// there.
	/// </summary>
	public Vector3 _cutSceneCameraPos = new Vector3 ( -0.25f, 2.0f, -2.0f );
	public Vector3 _cutSceneCameraLookOffset;
	public Transform _cutSceneCameraLook;
	public Vector3 _cutSceneFakteurPos;
	public Vector3 _cutSceneFakteurAngle;

	public float _radiusExit = 80.0f;
	public float _radiusGive = 1.0f;
	public float rotateSpeed = 8.0f;
	public float acceleration = 4.0f;
	public float maxSpeed = 8.0f;
	public float stopTime = 5.0f;

	public NPC _npc;
	public GameObject _npcObject;

	public int _maxChar = 35;
	public float _cutsceneFadeTime = 0.5f;

	/// <summary>
	/// Progress flags and the fade clock for the last part of stage 2; the fade clock runs for
	/// twice _cutsceneFadeTime.
	/// </summary>
	private bool _cutscene_Last_AwaitNPC = false;
	private bool _cutscene_Last_AwaitNPCStand = false;
	private float _cutscene_LastFadeTime = 0.0f;
	private bool _cutscene_LastFade = false;

	/// <summary>
	/// Counted down in place during stage 2: the NPC's GetLetter reaction starts after the first
	/// runs out, and the closing fade starts after the second runs out.
	/// </summary>
	public float _givingLetterTimer_StartNPC = 2.0f;
	public float _givingLetterTimer_EndNPC = 2.0f;
	private bool _onceFeedback = false;
	private bool _onceLetter = false;
	private float _offsetAnim;

	// instance
	private float _forward;
	/// <summary>
	/// Once true, GiveLetter returns false on every call, so no new cutscene can start and Controls
	/// runs each frame.
	/// </summary>
	private bool _givenAtAtLeastOne = false;
	private bool _cutscene = false;
	private bool _playCutScene = false;
	/// <summary>
	/// Cutscene stage: 0 fades in and stages the scene, 1 fades out, 2 plays the animations.
	/// </summary>
	private int _cutSceneToPlay = 0;
	private float _speed;
	private float _currDec;
	private Animation _anim;
	
	// camera
	private Camera _camera;
	
	// cutscene gives letter
	private Vector3 _lastFakteurPosition;
	private Vector3 _lastCameraPosition;
	private Quaternion _lastFakteurRotation;
	private Quaternion _lastCameraRotation;
	/// <summary>
	/// Fade progress from 0 to 1 for stages 0 and 1, reset to 0 between them.
	/// </summary>
	private float _currentCutSceneFadeTime = 0.0f;

	// feedback
	private GUIText _feedback;
	private GUITexture _feedbackWallpaper;

	// texture for giving letter scene
	private GUITexture _cutSceneFade;
	
	// fade (sound confort)
	private bool _fading = false;

	// sound
	private bool _playStartVeloSoundOnlyOnce;
	private bool _playStopVeloSoundOnlyOnce;
	private int _numberOfInput = 0;
	private int _numberOfInputPrevious = 0;

	
	void Start()
	{
		_cutscene_LastFadeTime = 0.0f;
		_anim = GetComponentInChildren<Animation>();
		_anim.Play("Stand");
		_npcObject.GetComponentInChildren<Animation>().Play("Stand");
		// Each named object must exist, or the GetComponent call on the null result throws.
		_camera = GameObject.Find("__Camera").GetComponent<Camera>();
		_cutSceneFade = GameObject.Find("/__CutSceneFade").GetComponent<GUITexture>();
		_feedback = GameObject.Find("/__Feedback").GetComponent<GUIText>();
		_feedbackWallpaper = GameObject.Find("/__FeedbackWallpaper").GetComponent<GUITexture>();
		// The fade texture starts fully transparent.
		_cutSceneFade.color = new Color( 0.5f,0.5f,0.5f, 0.0f );
	}
	
	public override void StopAllSound()
	{
		AkSoundEngine.PostEvent("Stop_Diane_Music_Normal", gameObject);
		AkSoundEngine.PostEvent("Stop_Diane_Music_Triste", gameObject);
		AkSoundEngine.PostEvent("Stop_Diane_Music_Colere", gameObject);
		AkSoundEngine.PostEvent("Stop_Diane_fountain", gameObject);
		AkSoundEngine.PostEvent("Stop_Diane_Amb", gameObject);
		AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject);
		AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject);
	}

	public override bool MenuAppearanceAllowed()
	{
		// The menu may open only while the component is enabled, so not while paused.
		return enabled;
	}
	
	public override void Pause ()
	{
		// Disabling the component stops Unity from calling Update, which freezes movement and the
		// cutscene.
		enabled = false;
	}

	public override void Resume()
	{
		enabled = true;
	}

	void Update()
	{
		if( !_fading )
		{
			if( !GiveLetter() )
			{
				Controls();
			}
			// else _cutscene = true
			else if( _cutscene )
			{
				CutScene();
			}

			// A press that starts the cutscene sets _cutscene earlier in this frame, so the bell
			// does not ring on that press.
			if( Input.GetKeyDown(KeyCode.Space) && !_cutscene )
				AkSoundEngine.PostEvent("Play_Velo_Sonnette", gameObject);
		
			// _fading is set here, so the fade-out starts only once; after that the else branch
			// still lets the player drive.
			if( Vector3.Distance( transform.position, Vector3.zero ) >= _radiusExit )
			{
				ScreenFader fader = GetComponent<ScreenFader>();
				fader.enabled = true;
				fader.autoStart = false;
				fader.FadeOut();
				_fading = true;
				
				AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject);
				AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject);
			}
		}
		// que les controles sont dispos manuellemnet lorsqu'on sort de la maison
		else
		{
			Controls();	
		}
	}

	private void ExitScene()
	{
		if( !_givenAtAtLeastOne )
			WorldState.get.NoteChoiceOutOfDesk( _npc, 0 );
		StopAllSound();
		Application.LoadLevel( "OpenWorld" );
	}

	private void CutScene()
	{
		if( _playCutScene )
		{
			Color col = _cutSceneFade.color;
			
			// de 0 qu's 1
			if( _cutSceneToPlay == 0 )
			{
				// Progress grows by deltaTime / _cutsceneFadeTime; with 0.5 s at 60 fps that is
				// about 0.033 per frame, so the fade lasts about 30 frames. Lerp clamps alpha at 1
				// on any overshoot.
				_currentCutSceneFadeTime += Time.deltaTime / _cutsceneFadeTime;
				col.a = Mathf.Lerp( 0.0f, 1.0f, _currentCutSceneFadeTime );
				_cutSceneFade.color = col;
				if( _currentCutSceneFadeTime >= 1.0f )
				{
					_anim.Play( "Stand" );
					
					// The screen is opaque now, so the saved transforms can be swapped without a
					// visible jump. The closing fade restores them.
					_lastCameraPosition = _camera.transform.position;
					_lastCameraRotation = _camera.transform.rotation;
					_lastFakteurPosition = transform.position;
					_lastFakteurRotation = transform.rotation;
					
					transform.position = _cutSceneFakteurPos;
					transform.rotation = Quaternion.Euler( _cutSceneFakteurAngle );
					
					_forward = 0.0f;
					_speed = 0.0f;
					
					// sortie de la voiture
					_camera.transform.parent = null;
					
					_camera.transform.position = _cutSceneCameraPos;
					_camera.transform.LookAt( _cutSceneCameraLook.position + _cutSceneCameraLookOffset );
					
					
					_cutSceneToPlay = 1;
					_currentCutSceneFadeTime = 0.0f;
				}
			}
			// de 1 a 0
			else if( _cutSceneToPlay == 1 )
			{
				_currentCutSceneFadeTime += Time.deltaTime / _cutsceneFadeTime;
				col.a = Mathf.Lerp( 0.95f, 0.0f, _currentCutSceneFadeTime );
				_cutSceneFade.color = col;
				if( _currentCutSceneFadeTime >= 1.0f )
				{
					_cutSceneToPlay = 2;
					_currentCutSceneFadeTime = 0.0f;
					// With _playCutScene false, the next frame goes to the feedback branch and
					// waits for a press.
					_playCutScene = false;
				}
			}
			// anims
			else if( _cutSceneToPlay == 2 )
			{
				if( !_cutscene_Last_AwaitNPC )
				{
					_anim.CrossFade( "GiveRight" );
					_anim.CrossFadeQueued( "GiveRightStand" );
					
					_cutscene_Last_AwaitNPC = true;
				}
				else
				{
					 _givingLetterTimer_StartNPC -= Time.deltaTime;
					 if( _givingLetterTimer_StartNPC < 0.0f )
					 {
						 _givingLetterTimer_EndNPC -= Time.deltaTime;
						 
						 if( _givingLetterTimer_EndNPC < 0.0f )
						 {
							if( !_cutscene_Last_AwaitNPCStand )
							{
								_npcObject.GetComponentInChildren<Animation>().CrossFade( "Stand" );
								_cutscene_Last_AwaitNPCStand = true;
							}
							else
							{
								
								_cutscene_LastFadeTime += Time.deltaTime;
								
								if( _cutscene_LastFade )
								{
									// Second half of the fade clock. For example, with a fade time
									// of 0.5 and a clock at 0.75, the lerp factor is 0.5 and alpha
									// is 0.5.
									col.a = Mathf.Lerp( 1.0f, 0.0f, ( _cutscene_LastFadeTime - _cutsceneFadeTime ) / _cutsceneFadeTime );
									_cutSceneFade.color = col;
									
									// The cutscene ends on the frame the fade reaches 0.
									if( _cutscene_LastFadeTime >= _cutsceneFadeTime * 2.0f )
									{
										_givenAtAtLeastOne = true;
										_cutscene = false;
										GetComponentInChildren<CameraLookAround>().enabled = true;
									}
								}
								else
								{
									col.a = Mathf.Lerp( 0.0f, 1.0f, _cutscene_LastFadeTime / _cutsceneFadeTime );
									_cutSceneFade.color = col;
									
									// The restore runs on the frame whose next step would reach
									// the fade time, so the screen is nearly opaque when the
									// object and camera jump back.
									if( _cutscene_LastFadeTime + Time.deltaTime >= _cutsceneFadeTime )
									{
										transform.position = _lastFakteurPosition;
										transform.rotation = _lastFakteurRotation;
										
										// re camera
										_camera.transform.parent = gameObject.transform;
										_camera.transform.position = _lastCameraPosition;
										_camera.transform.rotation = _lastCameraRotation;
										_feedback.enabled = false;
										_feedbackWallpaper.enabled = false;
									}
								}
								
								// From here on the clock is in its second half, which fades out.
								if( _cutscene_LastFadeTime >= _cutsceneFadeTime )
								{
									_cutscene_LastFade = true;
								}
							}
						}
						else
						{
							if( !_onceLetter )
							{
								_npcObject.GetComponentInChildren<Animation>().CrossFade( "GetLetter" );
								_npcObject.GetComponentInChildren<Animation>().CrossFadeQueued( "Stand" );
								_anim.CrossFade( "Stand" );
								_onceLetter = true;
							}
						}
					}
				}
			}
		}
		// feedback texte
		else
		{		
			// Runs once per cutscene. It picks the NPC reaction from the feedback state and sizes
			// the text background.
			if( !_onceFeedback )
			{
				_onceFeedback = true;
				CharFeedback feedback = TextReader.GetFeedback( _npc );
				int feedbackId =  feedback.stateNumber;
				Animation anim = _npcObject.GetComponentInChildren<Animation>();
				anim["Angry"].speed = 0.5f;
				int rand = Random.Range( 0, 100 );
				// State 0 gives Cross or Stand and state 1 gives Crying or Cross, each at 50%
				// because rand is 0 to 99. Any other state gives Angry, which plays at half speed.
				anim.CrossFade( feedbackId == 0 ? (rand < 50 ? "Cross" : "Stand") : (feedbackId == 1 ? (rand < 50 ? "Crying" : "Cross") : "Angry"));
				anim.CrossFadeQueued( "Stand" );
				// Each ". " becomes a line break, so every sentence starts a new line before
				// formatting with _maxChar.
				string n = Flexagon.FormatString( feedback.dialog.Replace( ". ", ".\n" ), _maxChar );
				_feedback.text = n;
				
				// fond presque noir pour lisibilitee
				
				//fond semi transparent
				Rect r = _feedback.GetScreenRect();
				float w = Screen.width;
				float h = Screen.height;
				_feedbackWallpaper.enabled = true;
				float xOffset = 50.0f;
				float yOffset = 200.0f;
				Rect r2 = _feedbackWallpaper.pixelInset;
				float r2Width = r.width + xOffset;
				float r2Height = r.height + yOffset;
				// Pads the text rect by 50 px across and 200 px down, then subtracts the screen
				// size. For an 800x600 screen and a 300x100 text rect, the width is -450 and the
				// height is -300.
				r2.width = -( w - r2Width );
				r2.height = -( h - r2Height );
				// Shifts the box 25 px left of the text and 150 px below it, measured from the
				// screen centre.
				r2.x = -w*0.5f + r.x - xOffset*0.5f;
				r2.y = -h*0.5f + r.y - yOffset*0.75f;
				_feedbackWallpaper.pixelInset = r2;
			}
			
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
			{
				if( !_givenAtAtLeastOne )
				{
					// Stage 2 is already set. Turning _playCutScene back on resumes the animations
					// on the next frame.
					_cutscene = true;
					_playCutScene = true;
					_cutSceneToPlay = 2;
				}
			}
		}
	}

	private bool GiveLetter()
	{
		if( _givenAtAtLeastOne )
			return false;
		
		Vector3 npcPos = _npcObject.transform.position;
		if ( Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0) )
		{
			// _cutscene stops a repeated press from restarting the cutscene.
			if ( Vector3.Distance( transform.position, npcPos ) <= _radiusGive && !_cutscene )
			{
				GetComponentInChildren<CameraLookAround>().enabled = false;
				_cutscene = true;
				_playCutScene = true;
				
				AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject);
				AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject);
			}
		}
		// While a cutscene is active this stays true, so Update keeps calling CutScene instead of
		// Controls.
		return _cutscene;
	}

	private void Controls()
	{

		// Needed because Update's exit-fade branch calls this method without checking for a
		// cutscene.
		if( _cutscene )
			return;
		
		// Releasing any move key stops the drive, even while the other direction is still held,
		// and moves the press count into _numberOfInputPrevious.
		if ( Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.Z) || Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S) )
		{
			_forward = 0.0f;
			_anim.CrossFade( "Stop" );
			_anim.CrossFadeQueued( "Stand" );
			
			_numberOfInputPrevious = _numberOfInput;
			_numberOfInput = 0;
		}

		if ( Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Z) )
		{
			_forward = 1.0f;
			_anim["Move"].speed = 1.0f;
			_anim.CrossFade( "Move" );
			++_numberOfInput;

			AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject);
		}
		else if ( Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S) )
		{
			_forward = -1.0f;
			// Reversing plays the Move clip backwards.
			_anim["Move"].speed = -1.0f;
			_anim.CrossFade( "Move" );
			++_numberOfInput;

			AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject);
		}
		
		if ( Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.Q) )
		{
			// The turn is PI * rotateSpeed degrees per second, about 25 degrees per second at 8.
			transform.Rotate(0, Mathf.PI*rotateSpeed*-Time.deltaTime, 0);
		}
		if ( Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) )
		{
			transform.Rotate(0, Mathf.PI*rotateSpeed*Time.deltaTime, 0);
			
		}
		
		if( _forward != 0.0f )
		{
			_currDec = 0.0f;
			_speed += acceleration * Time.deltaTime * _forward;
			
			// The speed is clamped to the range -maxSpeed/2 to maxSpeed, which is -4 to 8 at the
			// defaults. From rest at acceleration 4, full speed takes 2 s.
			if( _speed > maxSpeed )
			{
				_speed = maxSpeed;
			}
			if( _speed < -maxSpeed*0.5f )
			{
				_speed = -maxSpeed*0.5f;
			}
		}
		else
		{
			// When coasting, the lerp factor rises with _currDec and reaches 1, so speed 0, by
			// stopTime at the latest. Because each step starts from the current speed, the decay
			// is faster than linear.
			_speed = Mathf.Lerp( _speed, 0.0f, (_currDec += Time.deltaTime) / stopTime );
		}

		// Velo start sound, again on a press after the stop sound
		if ((!_playStartVeloSoundOnlyOnce || (_playStopVeloSoundOnlyOnce && _numberOfInput > 0)) && Mathf.Abs(_speed) > 0.001f)
		{
			// The start sound plays once per run: the first time the object moves, or again after
			// a stop sound when a key press has been counted.
			_playStopVeloSoundOnlyOnce = false;
			_playStartVeloSoundOnlyOnce = true;
			AkSoundEngine.PostEvent("Play_Velo_Move_Play", gameObject);
			
			
			
			// Resets the coast clock on each new start.
			_currDec = 0.0f;
		}
		
		// Velo stop sound
		if (Mathf.Abs(_speed) < 0.001f)
		{
			// Clearing the start flag at rest lets the next movement play the start sound again.
			AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject);
			_playStartVeloSoundOnlyOnce = false;
		}
		
		// quand on arrete les controles
		if (_numberOfInputPrevious > 0 && _numberOfInput == 0 && !_playStopVeloSoundOnlyOnce)
		{
			// Plays when the press count drops from positive to zero, then stays silent until the
			// next start clears _playStopVeloSoundOnlyOnce.
			AkSoundEngine.PostEvent("Play_Velo_Stop", gameObject);
			AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject);
			_playStopVeloSoundOnlyOnce = true;
		}
		
		// The speed RTPC is the speed as a share of maxSpeed, scaled to 0..100. For example, 4 of
		// a maxSpeed of 8 gives 50.
		AkSoundEngine.SetRTPCValue("Velo_speed", Mathf.Abs(_speed) / maxSpeed * 100.0f);

		// Moves along the object's facing. For example, speed 8 at 60 fps moves about 0.133 units
		// per frame, and a negative speed moves backwards.
		float dt = _speed * Time.deltaTime;
		Vector3 p = transform.position;
		p += dt * transform.forward;
		transform.position = p;
	}
}
