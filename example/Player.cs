using UnityEngine;

/// <summary>
/// Plays the player's part: frames at 30 per second, key presses and clicks on what a camera sees.
/// </summary>
public static class Player {
	public const float Frame = 1f / 30f;

	public static void Run (float seconds) {
		for (int frames = (int)(seconds / Frame + 0.5f); frames > 0; --frames) {
			Host.Step(Frame);
		}
	}

	public static void Press (KeyCode key) {
		Host.Hold(key);
		Host.Step(Frame);
		Host.Release(key);
		Host.Step(Frame);
	}

	// Where a point shows on the screen through the camera.
	public static Vector3 ScreenPoint (Camera cam, Vector3 world) {
		Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
		float h = Mathf.Sin(cam.fov * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(cam.fov * 0.5f * Mathf.Deg2Rad);
		float aspect = (float)Host.screenWidth / Host.screenHeight;
		return new Vector3((local.x / local.z / (h * aspect) + 1) * Host.screenWidth / 2, (local.y / local.z / h + 1) * Host.screenHeight / 2, 0);
	}

	// Points at the object for a frame, then clicks it.
	public static void Click (Camera cam, GameObject target) {
		Host.mousePosition = ScreenPoint(cam, target.transform.position);
		Host.Step(Frame);
		Press(KeyCode.Mouse0);
	}

	public static void ClickMenu (string path) {
		Click(GameObject.Find("/CameraMenuIngame").GetComponent<Camera>(), GameObject.Find(path));
	}
}
