// Stand-in for the game engine's static services (Unity 4 API): time, input, screen, levels, resources,
// the console and raycasts, all read from the Host's state.
using System;
using System.IO;

namespace UnityEngine {
	public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, A, D, Q, S, W, Z, Mouse0, Mouse1, Mouse2 }

	public static class Time {
		public static float time { get { return Host._time; } }
		public static float deltaTime { get { return Host._deltaTime; } }
		public static float timeSinceLevelLoad { get { return Host._time - Host._levelLoadTime; } }
		/// <summary>
		/// This stub returns the simulated Host time, whereas Unity's realtimeSinceStartup follows
		/// the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return Host._time; } }
	}

	public static class Input {
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		public static bool GetKey (KeyCode key) { return Host.Key(key); }
		public static bool GetKeyDown (KeyCode key) { return Host.KeyDown(key); }
		public static bool GetKeyUp (KeyCode key) { return Host.KeyUp(key); }
		public static bool GetMouseButtonDown (int button) { return Host.KeyDown(KeyCode.Mouse0 + button); }
	}

	public static class Screen {
		public static int width { get { return Host.screenWidth; } }
		public static int height { get { return Host.screenHeight; } }
	}

	public static class Application {
		public static string loadedLevelName { get { return Host._loadedLevel; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }

		// Loads at the end of the frame.
		public static void LoadLevel (string name) { Host._pendingLevel = name; }

		public static void Quit () { Host.QuitRequested = true; }
	}

	public static class Resources {
		// "path.txt" as a TextAsset, "path.png" as a Texture2D, null when missing.
		public static Object Load (string path) {
			string file = Path.Combine(Host.ResourcesPath, path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".txt")) return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
			if (File.Exists(file + ".png")) return new Texture2D { name = name };
			return null;
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogError (object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Physics {
		// The nearest enabled collider whose box, placed by its transform, the ray crosses.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in Host._objects.ToArray()) {
				if (go._destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go._components) {
					Collider col = c as Collider;
					if (col == null || !col.enabled || col._destroyed) continue;
					BoxCollider box = col as BoxCollider;
					Vector3 center = box != null ? box.center : Vector3.zero;
					Vector3 half = (box != null ? box.size : Vector3.one) * 0.5f;
					Vector3 o = go.transform.InverseTransformPoint(ray.origin) - center;
					Vector3 d = go.transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
					float distance;
					if (Slabs(o, d, half, out distance) && distance < best) {
						best = distance;
						hitInfo.collider = col;
						hitInfo.distance = distance;
						hitInfo.point = ray.origin + ray.direction * distance;
					}
				}
			}
			return best < float.MaxValue;
		}

		static bool Slabs (Vector3 o, Vector3 d, Vector3 half, out float enter) {
			enter = 0;
			float exit = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
			for (int i = 0; i < 3; ++i) {
				if (Math.Abs(ds[i]) < 1e-9f) {
					if (Math.Abs(os[i]) > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter <= exit;
		}
	}
}
