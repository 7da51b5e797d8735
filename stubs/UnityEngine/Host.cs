// Stand-in for the game engine's player loop. Host is the only API the engine lacks: it steps frames, sets
// the input of the next frame and the screen, keeps the table of scene builders, and resets for tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Host {
		// Builders by level name; Application.LoadLevel runs one after destroying the last scene.
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static int screenWidth = 1280, screenHeight = 720;
		public static Vector3 mousePosition;
		public static bool QuitRequested;

		internal static List<GameObject> _objects = new List<GameObject>();
		internal static string _loadedLevel = string.Empty, _pendingLevel;
		internal static float _time, _deltaTime, _levelLoadTime;
		static List<Object> _toDestroy = new List<Object>();
		static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _frameHeld = new HashSet<KeyCode>();
		static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		static bool _building;
		static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		// Keys and mouse buttons (KeyCode.Mouse0...) held from the next frame on.
		public static void Hold (KeyCode key) { _held.Add(key); }
		public static void Release (KeyCode key) { _held.Remove(key); }

		internal static bool Key (KeyCode k) { return _frameHeld.Contains(k); }
		internal static bool KeyDown (KeyCode k) { return _down.Contains(k); }
		internal static bool KeyUp (KeyCode k) { return _up.Contains(k); }

		// One frame: time, Start, Update, LateUpdate, animation, visibility, then destruction.
		public static void Step (float deltaTime) {
			LoadPendingLevel();
			_time += deltaTime;
			_deltaTime = deltaTime;
			_down = new HashSet<KeyCode>(_held);
			_down.ExceptWith(_frameHeld);
			_up = new HashSet<KeyCode>(_frameHeld);
			_up.ExceptWith(_held);
			_frameHeld = new HashSet<KeyCode>(_held);

			foreach (MonoBehaviour s in Scripts()) {
				if (s._onEnabled && !s._destroyed && !s._started) {
					s._started = true;
					Call(s, "Start", null);
				}
			}
			foreach (string phase in new string[] { "Update", "LateUpdate" }) {
				foreach (MonoBehaviour s in Scripts()) {
					if (s._onEnabled && !s._destroyed && s._started) Call(s, phase, null);
				}
			}
			// Animation advances here after LateUpdate. Unity samples legacy animation between
			// Update and LateUpdate, so in Unity LateUpdate already sees the new pose.
			foreach (Component c in Components()) {
				Animation a = c as Animation;
				if (a != null && !a._destroyed && a.enabled && a.gameObject.activeInHierarchy) a.Tick(deltaTime);
			}
			Camera main = Camera.main;
			// Here a renderer counts as visible only when its position lies within half the main
			// camera's field of view of that camera's forward axis, ignoring distance and bounds.
			// Unity tests renderer bounds against the frustum of every camera that draws it, the
			// scene view included.
			foreach (Component c in Components()) {
				Renderer r = c as Renderer;
				if (r == null || r._destroyed) continue;
				bool visible = main != null && r.enabled && r.gameObject.activeInHierarchy
					&& Vector3.Angle(main.transform.forward, r.transform.position - main.transform.position) <= main.fov * 0.5f;
				if (visible != r._visible) {
					r._visible = visible;
					r.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
			}
			DestroyPending();
			LoadPendingLevel();
		}

		// Destroys everything at once and zeroes time, input and the scene table.
		public static void Reset () {
			foreach (GameObject go in _objects) {
				go._destroyed = true;
				foreach (Component c in go._components) c._destroyed = true;
			}
			_objects.Clear();
			_toDestroy.Clear();
			Scenes.Clear();
			_held.Clear();
			_frameHeld.Clear();
			_down.Clear();
			_up.Clear();
			_loadedLevel = string.Empty;
			_pendingLevel = null;
			_time = _deltaTime = _levelLoadTime = 0;
			mousePosition = Vector3.zero;
			screenWidth = 1280;
			screenHeight = 720;
			QuitRequested = false;
			Random.seed = 0;
		}

		static List<Component> Components () {
			List<Component> all = new List<Component>();
			foreach (GameObject go in _objects.ToArray()) all.AddRange(go._components);
			return all;
		}

		static List<MonoBehaviour> Scripts () {
			return Components().FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c);
		}

		static void LoadPendingLevel () {
			while (_pendingLevel != null) {
				string level = _pendingLevel;
				_pendingLevel = null;
				Action builder;
				if (!Scenes.TryGetValue(level, out builder)) {
					Debug.LogError("Level '" + level + "' couldn't be loaded: it is not in the scene table");
					continue;
				}
				foreach (GameObject go in _objects.ToArray()) {
					if (go.transform.parent == null && !go._keep) DestroyNow(go);
				}
				_loadedLevel = level;
				_levelLoadTime = _time;
				// The scene's objects wake only once it is built, with their fields set.
				_building = true;
				try { builder(); } finally { _building = false; }
				foreach (Component c in Components()) Sync(c);
				foreach (MonoBehaviour s in Scripts()) {
					if (!s._destroyed && s.gameObject.activeInHierarchy) Call(s, "OnLevelWasLoaded", null);
				}
				DestroyPending();
			}
		}

		internal static void Added (Component c) {
			// While a scene builder runs, Awake and OnEnable wait until it returns. Unity calls
			// them inside AddComponent for an active object.
			if (!_building) Sync(c);
		}

		internal static void Refresh (GameObject go) {
			foreach (Component c in go._components.ToArray()) Sync(c);
			foreach (Transform child in go.transform) Refresh(child.gameObject);
		}

		internal static void Refresh (Component c) { Sync(c); }

		// Awake once the object is active, then OnEnable or OnDisable as its state changes.
		static void Sync (Component c) {
			MonoBehaviour m = c as MonoBehaviour;
			if (_building || m == null || m._destroyed) return;
			bool active = m.gameObject.activeInHierarchy;
			if (active && !m._awoken) {
				m._awoken = true;
				Call(m, "Awake", null);
			}
			bool on = active && m._enabled && m._awoken && !m._destroyed;
			if (on && !m._onEnabled) {
				m._onEnabled = true;
				Call(m, "OnEnable", null);
			} else if (!on && m._onEnabled) {
				m._onEnabled = false;
				Call(m, "OnDisable", null);
			}
		}

		// Calls a method by name, public or private, with no argument or with the one given.
		internal static bool Call (MonoBehaviour target, string method, object arg) {
			string key = target.GetType().FullName + "." + method + (arg == null ? "" : "/1");
			MethodInfo info;
			if (!_methods.TryGetValue(key, out info)) {
				for (Type t = target.GetType(); info == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (mi.Name == method && mi.GetParameters().Length == (arg == null ? 0 : 1)) info = mi;
					}
				}
				_methods[key] = info;
			}
			if (info == null) return false;
			try {
				info.Invoke(target, arg == null ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		// Takes effect at the end of the frame.
		internal static void Destroy (Object obj) {
			if (!ReferenceEquals(obj, null) && !_toDestroy.Contains(obj)) _toDestroy.Add(obj);
		}

		static void DestroyPending () {
			while (_toDestroy.Count > 0) {
				Object o = _toDestroy[0];
				_toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		/// <summary>
		/// No OnDestroy message is sent here, unlike Unity, which calls OnDestroy on destroyed
		/// scripts that had awoken.
		/// </summary>
		static void DestroyNow (Object o) {
			if (o._destroyed) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component part in go._components.ToArray()) DestroyNow(part);
				go._destroyed = go.transform._destroyed = true;
				if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
				_objects.Remove(go);
			} else if (c != null && !(c is Transform)) {
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m._onEnabled) {
					m._onEnabled = false;
					Call(m, "OnDisable", null);
				}
				c._destroyed = true;
				c.gameObject._components.Remove(c);
			} else if (c == null) {
				o._destroyed = true;
			}
		}

		// Copies a hierarchy with its components; references inside it point at the copies.
		internal static GameObject Clone (GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map) {
				Component c = pair.Value as Component;
				if (c == null || c is Transform) continue;
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					// Every instance field is copied and remapped here, private and non-serialized
					// ones included. Unity's Instantiate copies only serialized fields and leaves
					// the others at their initial values.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						f.SetValue(c, Remap(f.GetValue(c), map));
					}
				}
				c.OnCloned();
			}
			Refresh(copy);
			return copy;
		}

		static GameObject CloneTree (GameObject original, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(original.name);
			copy.layer = original.layer;
			copy.tag = original.tag;
			copy._activeSelf = original._activeSelf;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			if (parent != null) {
				copy.transform._parent = parent;
				parent._children.Add(copy.transform);
			}
			foreach (Component c in original._components) {
				if (c is Transform || c._destroyed) continue;
				Component part = (Component)c.ShallowCopy();
				part._gameObject = copy;
				copy._components.Add(part);
				map[c] = part;
			}
			foreach (Transform child in original.transform) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap (object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null) {
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; ++i) array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			System.Collections.IList list = value as System.Collections.IList;
			if (list != null) {
				System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is string) && !(value is Delegate)) {
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					f.SetValue(copy, Remap(f.GetValue(copy), map));
				}
				return copy;
			}
			return value;
		}
	}
}
