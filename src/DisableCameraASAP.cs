using UnityEngine;

/// <summary>
/// Keeps the camera on for half a second, then switches off both the camera and this component.
/// </summary>
public class DisableCameraASAP : MonoBehaviour 
{
	float timeToDisable;

	// Use this for initialization
	void Start () 
	{
		timeToDisable = Time.time + 0.5f;
	}

	/// <summary>
	/// Re-enables the camera for another 0.5 s; enabling this component is required, since Update
	/// turned it off.
	/// </summary>
	public void RefreshThenDisable()
	{
		timeToDisable = Time.time + 0.5f;
		camera.enabled = true;
		enabled = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if( Time.time > timeToDisable )
		{
			camera.enabled = false;
			enabled = false;
		}
	}
}
