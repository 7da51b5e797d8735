/*
 * Shows the splash image for the opening seconds and then loads the Menu scene. The image is built
 * like MenuManager's overlays, at screen height with a 16:9 width and centred, and is enabled in
 * Start. Unlike those overlays, it is not kept across scene loads.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	public GameObject _splashScreen;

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
		float widthScreen = Screen.height * 1920 / 1080;
		Rect rectSplash = new Rect( Screen.width/2-widthScreen/2, Screen.height/2-heightScreen/2, widthScreen, heightScreen);
		GameObject obj = CreateSprite(Resources.Load(texName) as Texture2D, objName); 
		obj.guiTexture.pixelInset =rectSplash;
		obj.guiTexture.enabled=false;
		obj.layer=8;
		return obj;
	}
	
	// Use this for initialization
	void Start () {
		_splashScreen = LoadImage1920("Textures/splashscreen","splashScreen");
        _splashScreen.guiTexture.enabled=true;
	}
	
	// Update is called once per frame
	void Update () {
		// Time.time counts from application start, so the switch comes after five seconds of
		// running time, loading included. Until the scene changes, the load is requested every
		// frame.
		if(Time.time>5)
		{
			Application.LoadLevel("Menu");
		}
	}
}
