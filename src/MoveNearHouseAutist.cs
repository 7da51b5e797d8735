/*
 * Moves a player character around an NPC's house and runs a one-time letter handover cutscene.
 * Each frame, keyboard input steers and accelerates the player, and Wwise sound events and a speed
 * RTPC follow the movement. Leaving a radius around a centre point starts a screen fade. Pressing
 * Space or clicking within reach of the NPC starts the cutscene, and Controls does nothing while
 * the cutscene flag is set. CutScene is a staged state machine held in fields: it fades out, moves
 * the player and camera to fixed poses, fades in and shows the NPC's reaction until the next
 * input. It then plays the handover on timers, restores the saved transforms and fades back, after
 * which a flag blocks any further handover.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveNearHouseAutist : CurrentSceneSaver
{
	public Vector3 _cutSceneCameraPos = new Vector3(-0.25f, 2f, -2f);
	public Vector3 _cutSceneCameraLookOffset;
	public Transform _cutSceneCameraLook;
	
	public Vector3 _cutSceneFakteurPos;
	public Vector3 _cutSceneFakteurAngle;
	
	public NPC _npc;
	
	public GameObject _npcObject;
	/// <summary>
	/// Indexed by the stateNumber from TextReader.GetFeedback, so it needs an entry for each state
	/// number that can come back.
	/// </summary>
	public List<Animation> _npcAnim = new List<Animation>();
	
	private bool _cutscene_Last_AwaitNPC;
	private bool _cutscene_Last_AwaitNPCStand;
	private float _cutscene_LastFadeTime = 0;
	private bool _cutscene_LastFade;
	
	private bool _onceFeedback;
	private bool _onceLetter;
	
	private float _offsetAnim;
	private float _forward;
	private bool _givenAtAtLeastOne;
	private bool _cutscene;
	private bool _playCutScene;
	/// <summary>
	/// Cutscene stage: 0 fades to opaque and teleports, 1 fades back in, 2 runs the handover
	/// animations and the final fade.
	/// </summary>
	private int _cutSceneToPlay;
	private float _speed;
	private float _currDec;
	private Animation _anim;
	private Camera _camera;
	
	private Vector3 _lastFakteurPosition;
	private Vector3 _lastCameraPosition;
	
	private Quaternion _lastFakteurRotation;
	private Quaternion _lastCameraRotation;
	
	private float _currentCutSceneFadeTime = 0f;
	
	/// <summary>
	/// Used as a world-space centre point, not an offset: Update starts the exit fade once the
	/// player is _radiusExit away from it.
	/// </summary>
	public Vector3 _radiusOffset = Vector3.zero;
	public float _radiusExit = 80f;
	public float _radiusGive = 1f;
	public float rotateSpeed = 8f;
	public float acceleration = 4f;
	public float maxSpeed = 8f;
	public float stopTime = 5f;
	public int _maxChar = 35;
	public float _cutsceneFadeTime = 0.5f;
	/// <summary>
	/// Both timers are decremented in place during stage 2 and never restored, so the configured
	/// values are used up by the single run.
	/// </summary>
	public float _givingLetterTimer_StartNPC = 2.0f;
	public float _givingLetterTimer_EndNPC = 2.0f;
	private GUIText _feedback;
	private GUITexture _feedbackWallpaper;
	private GUITexture _cutSceneFade;
	private bool _fading;
	private bool _focaleCameraOnce;
	
	private bool _playStartVeloSoundOnlyOnce = false;
	private bool _playStopVeloSoundOnlyOnce = false;
	
	private int _numberOfInput;
	private int _numberOfInputPrevious;
	void Start()
	{
		_cutscene_LastFadeTime = 0;
		_anim = GetComponentInChildren<Animation>(); 
		
		_anim.Play("Stand");
		_npcObject.GetComponentInChildren<Animation>().Play("Stand");
		_camera = GameObject.Find("__Camera").GetComponent<Camera>();
		
		_cutSceneFade = GameObject.Find("/__CutSceneFade").GetComponent<GUITexture>();
		_feedback = GameObject.Find("/__Feedback").GetComponent<GUIText>();
		_feedbackWallpaper = GameObject.Find("/__FeedbackWallpaper").GetComponent<GUITexture>();
		// Grey with zero alpha, so the fade overlay starts invisible; every later step changes
		// only alpha.
		_cutSceneFade.color = new Color(0.5f, 0.5f, 0.5f, 0f);
	}
	
	public override void StopAllSound() 
	{	 
		AkSoundEngine.PostEvent("Stop_Francois_Music_Normal", gameObject); 
		AkSoundEngine.PostEvent("Stop_Francois_Music_Triste", gameObject); 
		AkSoundEngine.PostEvent("Stop_Francois_Music_Colere", gameObject); 

		AkSoundEngine.PostEvent("Stop_Francois_Windmill", gameObject);
		AkSoundEngine.PostEvent("Stop_Francois_Amb", gameObject); 
		
		AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject); 
		AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject); 
		
	}
	
	void Update()
	{
		if(!_fading)
		{
			// GiveLetter returns the cutscene flag, so the else branch is reached only when a
			// cutscene is active.
			if(!GiveLetter())
			{
				Controls(); 
			}
			else if (_cutscene)
			{
				CutScene();	
			}
			
			if(Input.GetKeyDown(KeyCode.Space) && !_cutscene)
			{
				AkSoundEngine.PostEvent("Play_Velo_Sonnette", gameObject); 
			}

			if(Vector3.Distance(transform.position, _radiusOffset) >= _radiusExit) 
			{
				
			    ScreenFader scr = GetComponent<ScreenFader>();
				scr.enabled = true;
				scr.autoStart = false;
				scr.FadeOut();
				_fading = true;
				
				AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject); 
				AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject); 
			}
		}
		else
		{
			Controls(); 
		}
		
	}
	
	private void ExitScene()
	{
		if(!_givenAtAtLeastOne)
		{
			WorldState.get.NoteChoiceOutOfDesk(_npc, 0);
		}
		StopAllSound();
		Application.LoadLevel("OpenWorld");
	}
	
	void CutScene()
	{
		if(_playCutScene)
		{	
			Color lerpedColor = _cutSceneFade.color;
			switch(_cutSceneToPlay)
			{
				case 0:
					// Each frame adds deltaTime/_cutsceneFadeTime, so with the default 0.5 a stage
					// lasts about 0.5 seconds.
					_currentCutSceneFadeTime += Time.deltaTime/_cutsceneFadeTime;
					lerpedColor.a = Mathf.Lerp(0.000f, 1.000f, _currentCutSceneFadeTime);
					_cutSceneFade.color = lerpedColor;
					if(_currentCutSceneFadeTime >= 1f)
					{
						_anim.Play("Stand");
						// Saved so that the final fade in stage 2 can put the player and camera
						// back.
						_lastCameraPosition = _camera.transform.position;
						_lastCameraRotation = _camera.transform.rotation;
						
						_lastFakteurPosition = transform.position;
						_lastFakteurRotation = transform.rotation;
						
						transform.position = _cutSceneFakteurPos;
						transform.rotation = Quaternion.Euler(_cutSceneFakteurAngle);
						_forward = 0;
						_speed = 0;
						_camera.transform.parent = null;
						_camera.transform.position = _cutSceneCameraPos;
						_camera.transform.LookAt(_cutSceneCameraLook.position + _cutSceneCameraLookOffset);
						_cutSceneToPlay = 1;
						_currentCutSceneFadeTime = 0;
						if(!_focaleCameraOnce)
						{
							_focaleCameraOnce = true;
							_camera.fov = 80f;
						}
					}
				break;
				case 1:
					_currentCutSceneFadeTime += Time.deltaTime/_cutsceneFadeTime;
					// Starts from 0.95 rather than 1, so the first frame of this stage already
					// shows a slight brightening.
					lerpedColor.a = Mathf.Lerp(0.95f, 0.000f, _currentCutSceneFadeTime);
					_cutSceneFade.color = lerpedColor;
					
					if(_currentCutSceneFadeTime >= 1f)
					{
						_cutSceneToPlay = 2;
						_currentCutSceneFadeTime = 0f;
						// Clearing _playCutScene hands control to the feedback branch below, which
						// waits for Space or a click before stage 2 runs.
						_playCutScene = false;
					}
				break;
				case 2: 
					if(!_cutscene_Last_AwaitNPC)
					{
						
						_anim.CrossFade("GiveRight");
						_anim.CrossFadeQueued("GiveRightStand");
						
						_cutscene_Last_AwaitNPC = true;
					}
					else
					{
						_givingLetterTimer_StartNPC -= Time.deltaTime;
						// With both defaults at 2, the NPC takes the letter about 2 seconds after
						// the give starts and returns to Stand about 2 seconds later.
						if(_givingLetterTimer_StartNPC < 0)
						{
							_givingLetterTimer_EndNPC -= Time.deltaTime;
							if(_givingLetterTimer_EndNPC < 0)
							{
								if(!_cutscene_Last_AwaitNPCStand)
								{
									_npcObject.GetComponentInChildren<Animation>().CrossFade("Stand");	
									_cutscene_Last_AwaitNPCStand = true;
								}
								else
								{
									_cutscene_LastFadeTime += Time.deltaTime;
									// With a fade time of 0.5, the first half raises alpha to 1.
									// At t = 0.75 the second half gives alpha Lerp(1, 0, 0.5) =
									// 0.5.
									if(_cutscene_LastFade)
									{
										lerpedColor.a = Mathf.Lerp(1, 0, (_cutscene_LastFadeTime - _cutsceneFadeTime)/ _cutsceneFadeTime);
										_cutSceneFade.color = lerpedColor;
										// The cutscene ends on the frame alpha reaches 0.
										if(_cutscene_LastFadeTime >= 2* _cutsceneFadeTime)
										{
											// From now on GiveLetter returns false, so Update goes
											// back to Controls and the cutscene cannot restart.
											_givenAtAtLeastOne = true;
											_cutscene = false; 
											GetComponentInChildren<CameraLookAround>().enabled = true;
										}
									}
									else
									{
										lerpedColor.a = Mathf.Lerp(0f, 1f, _cutscene_LastFadeTime / _cutsceneFadeTime);
										_cutSceneFade.color = lerpedColor;
										// Transforms are restored about one frame early while the
										// screen is nearly opaque; this block can run on the next
										// frame too, but it writes the same saved values.
										if(_cutscene_LastFadeTime + Time.deltaTime >= _cutsceneFadeTime)
										{
											transform.position = _lastFakteurPosition;
											transform.rotation = _lastFakteurRotation;
											
											
											_camera.transform.parent = gameObject.transform;
											_camera.transform.position = _lastCameraPosition;
											_camera.transform.rotation = _lastCameraRotation;
											_feedback.enabled = false;
											_feedbackWallpaper.enabled = false;
											
											_camera.fov = 60f;
										}
									}
									if(_cutscene_LastFadeTime >= _cutsceneFadeTime)
									{
										_cutscene_LastFade=true;
									}
								}
							}
							else
							{
								if(!_onceLetter)
								{
									_npcObject.GetComponentInChildren<Animation>().CrossFade("GetLetter");	
									_npcObject.GetComponentInChildren<Animation>().CrossFadeQueued("Stand");	
									
									_anim.CrossFade("Stand");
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
			if(!_onceFeedback)
			{
				_onceFeedback = true;
				CharFeedback feedB = TextReader.GetFeedback(_npc);
				int feed = feedB.stateNumber;
				Animation fed = _npcAnim[feed];
				fed["Feedback"].speed = 1f;
				
				fed.Play("Feedback");
				
				string curLine = "...";
				_feedback.text = @curLine;
				Rect r = _feedback.GetScreenRect();
				float w = Screen.width;
				float h = Screen.height;
				
				_feedbackWallpaper.enabled = true;
				float paddingWidth = 50;
				float paddingHeight = 50;
				Rect newRect = _feedbackWallpaper.pixelInset;
				float currentWidth = (r.width + paddingWidth);
				float currentHeight = (r.height + paddingHeight);
				
				// On a 1920x1080 screen with a 200x40 text rect, currentWidth is 250 and width
				// becomes -1670, and currentHeight is 90 and height becomes -990.
				newRect.width = - (w - currentWidth);
				newRect.height = - (h - currentHeight);
				
				// With r.x = 860 on a 1920-wide screen, x is -960 + 860 - 25 = -125; y uses three
				// quarters of the padding instead of half.
				newRect.x  = - w * 0.5f + r.x - paddingWidth * 0.5f;
				newRect.y = - h * 0.5f + r.y - paddingHeight * 0.75f;
				_feedbackWallpaper.pixelInset = newRect;
			}
			
			
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
			{
				if(_givenAtAtLeastOne == false)
				{
					_cutscene = true;
					_playCutScene = true;
					_cutSceneToPlay = 2; 
				}
			}
			
		}
	}
	
	bool GiveLetter()
	{
		if(_givenAtAtLeastOne == true)
		{
			return false;
		}
		
		Vector3 posNpc = _npcObject.transform.position;
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
		{
			// The !_cutscene test is needed because GiveLetter still reads input every frame of
			// the cutscene.
			if(Vector3.Distance(transform.position, posNpc) <= _radiusGive && !_cutscene)
			{
				_cutscene = true;
				_playCutScene = true;
				GetComponentInChildren<CameraLookAround>().enabled = false;
				
				AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject); 
				AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject); 
			}
		}
		
		return _cutscene;
	}
	
	void Controls()
	{
		if(_cutscene)
		{
			return;
		}
		
		
		// Releases are handled before presses, so a release and a new press on the same frame
		// leave the player moving.
		if( Input.GetKeyUp(KeyCode.UpArrow) ||
			Input.GetKeyUp(KeyCode.W) ||
			Input.GetKeyUp(KeyCode.Z) ||
			Input.GetKeyUp(KeyCode.DownArrow) ||
			Input.GetKeyUp(KeyCode.S) )
		{
			_forward = 0;
			_anim.CrossFade("Stop");
			_anim.CrossFadeQueued("Stand");
			
			
			_numberOfInputPrevious = _numberOfInput;
			_numberOfInput = 0;
		}
		
		if( Input.GetKeyDown(KeyCode.UpArrow) || 
			Input.GetKeyDown(KeyCode.W) || 
			Input.GetKeyDown(KeyCode.Z))
		{
			
			_forward = 1;
			_anim["Move"].speed = 1f;
			_anim.CrossFade("Move");
			_numberOfInput++; 
			
			AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject); 
		}
		else if(Input.GetKeyDown(KeyCode.DownArrow) || 
				Input.GetKeyDown(KeyCode.S))
		{
			_forward = -1;
			_anim["Move"].speed = -1f;
			_anim.CrossFade("Move");
			_numberOfInput++;
			AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject); 
		}
		
		
		if(Input.GetKey(KeyCode.LeftArrow) || 
			Input.GetKey(KeyCode.A) ||
			Input.GetKey(KeyCode.Q))
		{
			// Rotate takes degrees, so the yaw rate is PI * rotateSpeed degrees per second, about
			// 25 with the default 8.
			transform.Rotate(0.0f, Mathf.PI * rotateSpeed * -Time.deltaTime, 0.0f);
		}
		
		if(Input.GetKey(KeyCode.RightArrow) ||
			Input.GetKey(KeyCode.D))
		{
			transform.Rotate(0.0f, Mathf.PI * rotateSpeed * Time.deltaTime, 0.0f);
		}
		
		if(_forward != 0)
		{
			
			
			_currDec = 0;
			// With acceleration 4 and maxSpeed 8, forward speed reaches the cap in 2 seconds, and
			// reverse speed is held at -4.
			_speed += acceleration * Time.deltaTime*_forward; 
			if(_speed > maxSpeed)
			{
				_speed = maxSpeed;
			}
			if(_speed < -maxSpeed * 0.5f)
			{
				_speed = -maxSpeed * 0.5f;
			}	
		}
		else
		{
			// _currDec grows every frame, so the lerp factor rises to 1 after stopTime seconds and
			// speed reaches 0.
			_speed = Mathf.Lerp(_speed, 0, (_currDec += Time.deltaTime)/stopTime); 
		}
		
		// The move sound is posted only once per movement, until speed drops back under the 0.001
		// threshold or a key is pressed after the stop sound.
		if((!_playStartVeloSoundOnlyOnce || (_playStopVeloSoundOnlyOnce && _numberOfInput > 0)) && (Mathf.Abs(_speed) > 0.001f))
		{
			_playStopVeloSoundOnlyOnce = false;
			_playStartVeloSoundOnlyOnce = true;
			AkSoundEngine.PostEvent("Play_Velo_Move_Play", gameObject); 
			_currDec = 0; 
		}
		
		if(Mathf.Abs(_speed) < 0.001f)
		{
			AkSoundEngine.PostEvent("Stop_Velo_Stop", gameObject); 
			_playStartVeloSoundOnlyOnce = false;
		}
		
		
		// Fires once per release: _playStopVeloSoundOnlyOnce stays set until the move sound plays
		// again.
		if(_numberOfInputPrevious > 0 && _numberOfInput == 0 && !_playStopVeloSoundOnlyOnce )
		{
			AkSoundEngine.PostEvent("Play_Velo_Stop", gameObject); 
			AkSoundEngine.PostEvent("Stop_Velo_Move_Play", gameObject); 
			_playStopVeloSoundOnlyOnce = true;
		}
		
		// The RTPC is the speed as a percentage of maxSpeed.
		AkSoundEngine.SetRTPCValue("Velo_speed", Mathf.Abs(_speed) / maxSpeed * 100);
		
		
		float step = _speed * Time.deltaTime;
		Vector3 pos = transform.position;
		pos = pos + step*transform.forward;
		transform.position = pos;
		 
	}
}
