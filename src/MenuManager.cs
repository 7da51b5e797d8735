/*
 * Runs the title menu and in-game options. It builds full-screen overlay images once and keeps
 * them across scene loads, and it reads the day saved in each of three profile files. Each frame
 * it either steps through whichever overlay is showing or raycasts the mouse from the menu camera
 * to find a PostIt button. Hovering a button animates it, and clicking a button that is already
 * hovered passes its ButtonFunction to ClickHappened. ClickHappened moves scene packs in and out
 * of view, starts or loads a profile through WorldState, deletes saves and cycles volumes.
 */
using UnityEngine;
using System;

public class MenuManager : MonoBehaviour
{
	public bool startScreen = false;
	
	/// <summary>
	/// The overlay sprites are static and are created only in the first Start, so every MenuManager
	/// in every scene shares the same objects.
	/// </summary>
	public static GameObject _helpScreen2;
	public static GameObject _endScreen;
	public static GameObject _splashScreen;
	public static GameObject _credits;
	public static GameObject _screenSaturdaySunday;
	
	protected PostIt _observedButton;
	/// <summary>
	/// Saved day per profile slot; −1 marks a slot with no readable save file.
	/// </summary>
	protected int[] _savedProfileDays = new int[]{-1,-1,-1};
	protected int _chosenProfile = -1;
	
	protected RaycastHit _raycastHit = new RaycastHit();
	
	protected float _endScreenStart=-1f;
	
	public static GameObject _helpControls=null;
	public static GameObject _helpScreen1=null;
	
	/// <summary>
	/// Design-time local positions of the delete and confirm buttons, captured once. While element
	/// 0 is still Vector3.zero, they have not been captured yet.
	/// </summary>
	protected static Vector3[] _deleteLocalPos = new Vector3[3];
	protected static Vector3[] _confirmDLocalPos = new Vector3[3];
	
	/// <summary>
	/// A null texture is only logged, and the object is still built. Zero scale leaves the
	/// on-screen size entirely to pixelInset.
	/// </summary>
	public static GameObject CreateSprite(Texture2D tex2D,string name="spriteX")
	{
	    if (tex2D==null) Debug.LogError(name);
		GameObject nextObject=new GameObject(name);
		nextObject.AddComponent("GUITexture");
		nextObject.guiTexture.texture=tex2D;
		nextObject.transform.position=Vector3.zero;
		nextObject.transform.localScale=new Vector3(0,0,0);
		return nextObject;
	}
	
	protected static GameObject LoadImage1920(string texName, string objName)
	{
		float heightScreen = Screen.height;
		// Integer arithmetic keeps a 16:9 image at full screen height, centred, with the sides
		// cropped or padded. At 1280×1024 the width is 1024*1920/1080 = 1820 and x is 640 − 910 =
		// −270.
		float widthScreen = Screen.height * 1920 / 1080;
		Rect rectSplash = new Rect( Screen.width/2-widthScreen/2, Screen.height/2-heightScreen/2, widthScreen, heightScreen);
		GameObject obj = CreateSprite(Resources.Load(texName) as Texture2D, objName); 
		obj.guiTexture.pixelInset =rectSplash;
		// The sprite is created hidden, and callers enable it to show the overlay.
		// DontDestroyOnLoad keeps it alive across scene loads for the static fields.
		obj.guiTexture.enabled=false;
		obj.layer=8;
		DontDestroyOnLoad (obj);
		return obj;
	}

	// Use this for initialization
	void Start ()
	{
		if(_helpScreen1==null)
		{
			
	    _helpScreen1 = LoadImage1920("Textures/fakteur_intro01","help1");
		_helpScreen2 = LoadImage1920("Textures/fakteur_intro02","help2");
		_endScreen = LoadImage1920("Textures/ecranfin","ecranFin");
		_splashScreen = LoadImage1920("Textures/splashscreen","splashScreen");
		_screenSaturdaySunday = LoadImage1920("Textures/screenSamediDimanche","samediDimanche");
		_credits = LoadImage1920("Textures/credits","credits");
		_helpControls = LoadImage1920("Textures/screenControls","screenControls");
		}
		
		// These Find paths need /ChooseProfilePack with Delete1–3 and ConfirmD1–3 in the scene
		// where this first runs.
		if(_deleteLocalPos[0]==Vector3.zero)
		{
			int g;
			for(g=0; g<3; g++)
			{
				int n = g+1;
				_deleteLocalPos[g] = GameObject.Find("/ChooseProfilePack/Delete"+n).transform.localPosition;
				_confirmDLocalPos[g] = GameObject.Find("/ChooseProfilePack/ConfirmD"+n).transform.localPosition;
			}
		}
		
		LoadSavedProfileDays();
		
		
		// FORCER le chargement instant du son d'interface -> utile au wwise
		uint bankID;
		AkSoundEngine.LoadBank("Menu.bnk", -1, out bankID);	
		
		if (startScreen)
		{
			startScreen=false;
			AkSoundEngine.PostEvent ("Play_Menu_Music",gameObject);
		}
	}
	
	
	void OnLevelWasLoaded()
	{
		if (startScreen && Application.loadedLevelName=="Menu")
		{
			AkSoundEngine.PostEvent ("Play_Menu_Music",gameObject);
			LoadSavedProfileDays();
		}
		else if(Application.loadedLevelName=="OpenWorld" && WorldState.get.currentDay==6)
		{
			_screenSaturdaySunday.guiTexture.enabled=true;
		}
		
		if(WorldState.get.displayEndScreen)
		{
			// Showing the end screen deletes the current save, and clearing the flag makes the
			// screen show only once. The start time drives the switch to the credits.
			WorldState.get.DeleteSave();
			WorldState.get.displayEndScreen=false;
			_endScreen.guiTexture.enabled=true;
			_endScreenStart = Time.time;
		}
		else if(_helpScreen2)
		{
			_helpScreen2.guiTexture.enabled=false;
		}
	}

	public void LoadSavedProfileDays()
	{
		int p;
		for(p=0; p<3; p++)
		{
			string filePath = Application.persistentDataPath + "/profile" + p;
			System.IO.StreamReader sr;
			try
			{
				// A missing or unopenable file marks the slot empty instead of failing.
				sr = new System.IO.StreamReader(filePath);
			}
			catch
			{
				_savedProfileDays[p] = -1;
				continue;
			}
			string savedData = sr.ReadToEnd();
			sr.Close();
			string[] separation = savedData.Split(new char[] { '\n' });
			// The day is the first character of the first line minus 48, the character code of
			// '0'. A file starting with "4" gives day 4, so only one digit is read.
			_savedProfileDays[p] = (int)separation[0][0]-48;
		}
		UpdateProfileDays();
	}
	
	public void UpdateProfileDays()
	{
		// Does nothing until Start has captured the button positions, because the shown buttons
		// are restored from them.
		if(_deleteLocalPos[0]==Vector3.zero) return;
		
		int p;
		for(p=0; p<3; p++)
		{
			int n = p+1;
			GameObject go = GameObject.Find("/CameraMenuIngame").transform.FindChild("CameraProfil"+n).gameObject;
			go.GetComponent<DisableCameraASAP>().RefreshThenDisable();
			TextMesh tm = go.transform.FindChild("TextDay").GetComponent<TextMesh>();
			if(_savedProfileDays[p]==-1)
			{
				if(WorldState.get.frenchVersion)
					tm.text = "Commencer";
				else
					tm.text = "New game";
				// An empty slot has nothing to delete, so both its delete and confirm buttons are
				// parked at (0,16,0).
				GameObject.Find("/ChooseProfilePack/Delete"+n).transform.localPosition = new Vector3(0,16,0);
				GameObject.Find("/ChooseProfilePack/ConfirmD"+n).transform.localPosition = new Vector3(0,16,0);
			}
			else
			{
				// The saved day indexes the day-name table directly, so it must lie within that
				// array.
				string [] dayNames = WorldState.get.frenchVersion? TextReader.dayNamesFR : TextReader.dayNames;
				tm.text = dayNames[_savedProfileDays[p]];
				GameObject.Find("/ChooseProfilePack/Delete"+n).transform.localPosition = _deleteLocalPos[p];
				GameObject.Find("/ChooseProfilePack/ConfirmD"+n).transform.localPosition = new Vector3(0,16,0);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Overlays are checked in a fixed order, and only the first enabled one handles input this
		// frame. The menu buttons respond only when no overlay is showing.
		if(_screenSaturdaySunday.guiTexture.enabled)
		{
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
			{
				_screenSaturdaySunday.guiTexture.enabled=false;
				CurrentSceneSaver.get.Resume();
			}
		}
		else if(_endScreen.guiTexture.enabled)
		{
			// The end screen cannot be skipped. After 15 s it gives way to the credits, which
			// Space or Escape then closes.
			if(Time.time>_endScreenStart+15)
			{
				_endScreen.guiTexture.enabled=false;
				_credits.guiTexture.enabled=true;
			}
		}
		else if(_helpControls.guiTexture.enabled)
		{
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
			{
				_helpControls.guiTexture.enabled=false;
				_helpScreen1.guiTexture.enabled=true;
			}
		}
		else if(_helpScreen1.guiTexture.enabled)
		{
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
			{
				_helpScreen1.guiTexture.enabled=false;
				_helpScreen2.guiTexture.enabled=true;
			}
		}
		else if(_helpScreen2.guiTexture.enabled)
		{
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
			{
				// Leaving the second help screen loads the chosen profile. Until a profile is
				// picked this stays −1, so the screen cannot be dismissed.
				if(_chosenProfile!=-1)
				{
					WorldState.get.currentProfileNumber = _chosenProfile;
					AkSoundEngine.PostEvent ("Stop_Menu_Music",gameObject);
					WorldState.get.Load();
				}
			}
		}
		else if(_credits.guiTexture.enabled)
		{
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
			{
				_credits.guiTexture.enabled=false;
			}
		}
		else
		{
			// AfficherOPTIONS de menu
			if(Input.GetKeyDown(KeyCode.Escape) && Application.loadedLevelName!="Menu" )
			{
				// The options pack counts as open when it sits at the origin. Escape closes it,
				// and opens it only where CurrentSceneSaver allows a menu.
				if(GameObject.Find("/OptionsPack").transform.position==Vector3.zero)
				{
					HideOptions();
				}
				else if(CurrentSceneSaver.get.MenuAppearanceAllowed())
				{
					ShowOptions();
				}			
			}
			
			PostIt observedObject = null;
			
			Camera menuCam = GameObject.Find("/CameraMenuIngame").GetComponent<Camera>();
			if(Physics.Raycast(menuCam.ScreenPointToRay(Input.mousePosition), out _raycastHit ))
			{ 
				Transform finalTransform = _raycastHit.collider.transform;
				observedObject = finalTransform.GetComponent<PostIt>();
				if(observedObject==null && finalTransform.parent!=null)
					observedObject = finalTransform.parent.GetComponent<PostIt>();
			}
	
			// DECLENCHEMENT
			// Si on change d'objet observé, un seul est à remettre à sa position initiale
			if(_observedButton!=null)
			{
				// A click counts only on a button that was already hovered on the previous frame,
				// and the early return leaves its hover state untouched.
				if(observedObject==_observedButton)
				{
					if(Input.GetMouseButtonDown(0))
					{
						ClickHappened(_observedButton.function);
					}
					return;
				}
				// Moving off a button, or onto another one, resets the previous button before the
				// new one is marked, so at most one button is animated as hovered.
				_observedButton.SetStill();				
				_observedButton=null;
			}
			if(observedObject!=null)
			{
				_observedButton = observedObject;
				_observedButton.SetObserved();
	
			}
		}
	}
	
	protected void ShowOptions()
	{
		UpdateVolumeText();
		GameObject.Find("/OptionsPack").transform.position = Vector3.zero;
		CurrentSceneSaver.get.Pause();
	}
	
	protected void HideOptions()
	{
		GameObject.Find("/OptionsPack").transform.position = new Vector3(0,16,0);
		CurrentSceneSaver.get.Resume();
	
	}
	
	public void ShowHelp()
	{
		_helpScreen1.guiTexture.enabled=true;
	}
		
	protected string TextFromVolume(float volume)
	{
		int i = (int)(volume*100);
		return ""+i+"%";
	}
	
	
	protected void UpdateVolumeForCamera(string parentObj, float volume)
	{
		Transform camPackage = GameObject.Find("/CameraMenuIngame").transform.FindChild(parentObj);
		camPackage.GetComponent<DisableCameraASAP>().RefreshThenDisable();
		camPackage.FindChild("TextVolume").GetComponent<TextMesh>().text = TextFromVolume(volume);
	}
	
	protected void UpdateVolumeText()
	{
		UpdateVolumeForCamera("CameraVolumeMusic",WorldState.get.musicVolume);
		UpdateVolumeForCamera("CameraVolumeFx",WorldState.get.fxVolume);
		UpdateVolumeForCamera("CameraVolumeAmb",WorldState.get.ambVolume);
	}
	
	public void ClickHappened(ButtonFunction function)
	{
		if(function==ButtonFunction.DEBUT_CHOIX_PROFIL)
		{
			GameObject.Find("/StartScreenPack").transform.position = new Vector3(0,10,0);
			GameObject.Find("/ChooseProfilePack").transform.position =Vector3.zero;
			UpdateProfileDays();
		}
		else if(function==ButtonFunction.DEBUT_PROFIL1)
		{
			_chosenProfile = 0;
			WorldState.get.currentProfileNumber = 0;
			// A new slot starts at day 0 and shows the controls help first, and loading waits
			// until the second help screen is dismissed. A saved slot stops the menu music and
			// loads at once.
			if(_savedProfileDays[_chosenProfile]==-1)
			{
				WorldState.get.currentDay = 0;
				_helpControls.guiTexture.enabled=true;
			}
			else
			{
				AkSoundEngine.PostEvent ("Stop_Menu_Music",gameObject);
				WorldState.get.Load();
			}
		}
		else if(function==ButtonFunction.DEBUT_PROFIL2)
		{
			_chosenProfile = 1;
			WorldState.get.currentProfileNumber = 1;
			if(_savedProfileDays[_chosenProfile]==-1)
			{
				WorldState.get.currentDay = 0;
				_helpControls.guiTexture.enabled=true;
			}
			else
			{
				AkSoundEngine.PostEvent ("Stop_Menu_Music",gameObject);
				WorldState.get.Load();
			}
		}
		else if(function==ButtonFunction.DEBUT_PROFIL3)
		{
			_chosenProfile = 2;
			WorldState.get.currentProfileNumber = 2;
			if(_savedProfileDays[_chosenProfile]==-1)
			{
				WorldState.get.currentDay = 0;
				_helpControls.guiTexture.enabled=true;
			}
			else
			{
				AkSoundEngine.PostEvent ("Stop_Menu_Music",gameObject);
				WorldState.get.Load();
			}
		}
		else if(function==ButtonFunction.QUITTER)
		{
			Debug.Log("QUITTER");
			Application.Quit();
		}
		else if(function==ButtonFunction.CREDITS)
		{
			_credits.guiTexture.enabled=true;
		}
		else if(function==ButtonFunction.RETOUR)
		{
			GameObject.Find("/OptionsPack").transform.position = new Vector3(0,16,0);
			// In the Menu scene, going back restores the start screen and returns the delete and
			// confirm buttons to their captured positions. In game it only closes the options and
			// resumes.
			if(Application.loadedLevelName=="Menu")
			{
				GameObject.Find("/StartScreenPack").transform.position = Vector3.zero;
				GameObject.Find("/ChooseProfilePack").transform.position = new Vector3(0,10,0);
				GameObject.Find("/ChooseProfilePack/Delete1").transform.localPosition = _deleteLocalPos[0];
				GameObject.Find("/ChooseProfilePack/Delete2").transform.localPosition = _deleteLocalPos[1];
				GameObject.Find("/ChooseProfilePack/Delete3").transform.localPosition = _deleteLocalPos[2];
				GameObject.Find("/ChooseProfilePack/ConfirmD1").transform.localPosition = _confirmDLocalPos[0];
				GameObject.Find("/ChooseProfilePack/ConfirmD2").transform.localPosition = _confirmDLocalPos[1];
				GameObject.Find("/ChooseProfilePack/ConfirmD3").transform.localPosition = _confirmDLocalPos[2];
			}
			else
			{
				HideOptions();
			}
		}
		else if (function==ButtonFunction.DEBUT_OPTIONS)
		{
			GameObject.Find("/StartScreenPack").transform.position = new Vector3(0,10,0);
			GameObject.Find("/ChooseProfilePack").transform.position = new Vector3(0,10,0);
			GameObject.Find("/OptionsPack").transform.position = Vector3.zero;
		}
		else if (function==ButtonFunction.BACK_TO_MENU)
		{
			CurrentSceneSaver.get.StopAllSound();
			Application.LoadLevel("Menu");
		}
		else if(function==ButtonFunction.DELETE1)
		{
			// A delete click only reveals the matching confirm button; the save is removed on
			// CONFIRM_DELETE.
			GameObject.Find("/ChooseProfilePack/ConfirmD1").transform.localPosition = _confirmDLocalPos[0];
		}
		else if(function==ButtonFunction.DELETE2)
		{
			GameObject.Find("/ChooseProfilePack/ConfirmD2").transform.localPosition = _confirmDLocalPos[1];
		}
		else if(function==ButtonFunction.DELETE3)
		{
			GameObject.Find("/ChooseProfilePack/ConfirmD3").transform.localPosition = _confirmDLocalPos[2];
		}
		else if(function==ButtonFunction.CONFIRM_DELETE1)
		{
			WorldState.get.DeleteSave(0);
			// The slot is marked empty in memory rather than re-read from disk, and the refresh
			// parks both of its buttons again.
			_savedProfileDays[0] = -1;
			UpdateProfileDays();
		}
		else if(function==ButtonFunction.CONFIRM_DELETE2)
		{
			WorldState.get.DeleteSave(1);
			_savedProfileDays[1] = -1;
			UpdateProfileDays();
		}
		else if(function==ButtonFunction.CONFIRM_DELETE3)
		{
			WorldState.get.DeleteSave(2);
			_savedProfileDays[2] = -1;
			UpdateProfileDays();
		}
		else if(function==ButtonFunction.MUSIC_VOLUME)
		{
			WorldState.get.musicVolume = VolumeStep(WorldState.get.musicVolume);
			// The parameter is set on a 0–100 scale, so a volume of 0.75 becomes 75.
			AkSoundEngine.SetRTPCValue("Volume_Musique", WorldState.get.musicVolume*100);
			UpdateVolumeText();
		}
		else if(function==ButtonFunction.FX_VOLUME)
		{
			WorldState.get.fxVolume = VolumeStep(WorldState.get.fxVolume);
			AkSoundEngine.SetRTPCValue("Volume_Bruitages", WorldState.get.fxVolume*100);
			UpdateVolumeText();
		}
		else if(function==ButtonFunction.AMB_VOLUME)
		{
			WorldState.get.ambVolume = VolumeStep(WorldState.get.ambVolume);
			AkSoundEngine.SetRTPCValue("Volume_Ambiances",WorldState.get.ambVolume*100);
			UpdateVolumeText();
		}
		
		else
		{
			Debug.Log("Fonction non utilisée : "+function);
		}
	}
	
	public float VolumeStep(float originalVolume)
	{
		// Cycles 0 → 0.25 → 0.5 → 0.75 → 1 → 0. The exact comparisons work because these values
		// are exact in binary floats, and any other value jumps to 1.
		if(originalVolume==1)
		{
			return 0;
		}
		else if(originalVolume==0)
		{
			return .25f;
		}
		else if(originalVolume==.25f)
		{
			return .5f;
		}
		else if(originalVolume==.5f)
		{
			return .75f;
		}
		
		return 1;
	}
	
}
