using UnityEngine;

/// <summary>
/// Turns the camera a little after the mouse, about the rotation it had when it first took over.
/// </summary>
public class CameraLookAround : MonoBehaviour {
	public float mouseYaw = 15f;
	public float mousePitch = 5f;

	private Quaternion _restRotation;
	private float _smoothYaw;
	private float _smoothPitch;

	void Start () {
		_restRotation = transform.localRotation;
	}

	void Update () {
		// Cursor maps to -1..1 across the screen, eased with about one second of lag.
		float yaw = mouseYaw * (2 * Input.mousePosition.x / Screen.width - 1);
		float pitch = - mousePitch * (2 * Input.mousePosition.y / Screen.height - 1);
		_smoothYaw = Mathf.Lerp(_smoothYaw, yaw, Time.deltaTime);
		_smoothPitch = Mathf.Lerp(_smoothPitch, pitch, Time.deltaTime);
		transform.localRotation = _restRotation * Quaternion.Euler(_smoothPitch, _smoothYaw, 0);
	}
}
