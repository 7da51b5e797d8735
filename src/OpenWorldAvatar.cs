using UnityEngine;

/// <summary>
/// Pins the avatar to a fixed parametric point of the road every frame.
/// </summary>
public class OpenWorldAvatar : MonoBehaviour {
	
	public float parametricPositionOnRoad = 0.4f;
	
	// Update is called once per frame
	void Update () {
		Road road = Road.Instance;
		
		// init position
		Vector3 p;
		float heading;
		road.GetFromParametric(parametricPositionOnRoad, out p, out heading);
		transform.position = p;
		transform.rotation = Quaternion.Euler(0, heading, 0);
	}
}
