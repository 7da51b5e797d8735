/*
 * Places the camera after all Update calls each frame. In demo mode it sits to the +x side of the
 * avatar, raised by 0.2 of its start distance. Otherwise it stands on the horizontal line from a
 * road point ahead through the avatar, beyond the avatar at the start altitude, looking at that
 * point. The mouse can then add a smoothed yaw and pitch on top.
 */
using UnityEngine;

public class OpenWorldCamera : MonoBehaviour {

	public float targetParametricPositionOnRoad = 0.9f;

	public Transform avatar;
	
	/// <summary>
	/// The initial distance from the avatar.
	/// </summary>
	private float _distanceFromAvatar;
	
	public float mouseYaw = 20f;
	
	public float mousePitch = 5f;

	public bool controlCameraWithMouse = true;
	
	private float _altitude;
	
	private float _smoothMouseYaw;
	private float _smoothMousePitch;
	// Use this for initialization
	void Start () {
		// Measured once from the scene layout, including any height difference, and later used as
		// a purely horizontal offset.
		_distanceFromAvatar = Vector3.Distance(avatar.position, transform.position);
		_altitude = transform.position.y;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 targetPoint;
		Vector3 cameraPosition;
		if (OpenWorldManager.Instance.demoMode) {
			float heightOffset = 0.1f * _distanceFromAvatar;
			targetPoint = avatar.position + new Vector3(0, heightOffset, 0);
			cameraPosition = avatar.position;
			cameraPosition.x+=_distanceFromAvatar;
			cameraPosition.y+=0.2f * _distanceFromAvatar;
		}
		else {
			float dummy;
			Road.Instance.GetFromParametric(targetParametricPositionOnRoad, out targetPoint, out dummy);
	
			Vector3 heading = (avatar.position - targetPoint);
			// Height is removed before normalising; the altitude is then fixed separately.
			heading.y = 0;
			Vector3 horizontalHeading = heading.normalized;
			cameraPosition = avatar.position + _distanceFromAvatar*horizontalHeading;
			cameraPosition.y = _altitude;
		}

		transform.position = cameraPosition;
		transform.rotation = Quaternion.LookRotation((targetPoint - cameraPosition).normalized);
		
		if (controlCameraWithMouse) {
			// Maps the cursor to −1..1 across the screen: the right edge gives 1, which is a yaw
			// of 20° at the default setting.
			float mouseNormalizedWidth = 2 * Input.mousePosition.x / Screen.width - 1;
			float mouseNormalizedHeight = 2 * Input.mousePosition.y / Screen.height - 1;
			float mouseNormalizedYaw = mouseYaw * mouseNormalizedWidth;
			float mouseNormalizedPitch = - mousePitch * mouseNormalizedHeight;
			
			// Lerp by deltaTime eases toward the target, closing about 1/60 of the gap per frame
			// at 60 fps. The rotation is rebuilt each frame above, so the offset never
			// accumulates.
			_smoothMouseYaw = Mathf.Lerp(_smoothMouseYaw, mouseNormalizedYaw, Time.deltaTime);
			_smoothMousePitch = Mathf.Lerp(_smoothMousePitch, mouseNormalizedPitch, Time.deltaTime);
			
			// This RotateAround overload takes radians.
			transform.RotateAround(Vector3.up, Mathf.Deg2Rad * _smoothMouseYaw);
			transform.RotateAround(transform.right, Mathf.Deg2Rad * _smoothMousePitch);
		}
		
	}
}
