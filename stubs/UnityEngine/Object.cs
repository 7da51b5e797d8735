// Stand-in for the game engine's object model (Unity 4 API): objects, game objects, components and scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		public string name;
		internal bool _destroyed;

		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o._destroyed; }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator == (Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull(o); }
		public override bool Equals (object o) { return ReferenceEquals(this, o) || (o == null && _destroyed); }
		public override int GetHashCode () { return base.GetHashCode(); }
		public override string ToString () { return name; }

		public static void Destroy (Object obj) { Host.Destroy(obj); }

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject._keep = true;
		}

		public static Object Instantiate (Object original) {
			// Here the original must be a GameObject. Unity also accepts a component, copying its
			// whole object and returning the copy's matching component.
			GameObject go = original as GameObject;
			return Host.Clone(go, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return Host.Clone((GameObject)original, position, rotation);
		}

		internal Object ShallowCopy () { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object {
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _keep;
		Transform _transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject () : this("New Game Object") {}

		public GameObject (string name) {
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Host._objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy {
			get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			if (value == _activeSelf) return;
			_activeSelf = value;
			Host.Refresh(this);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		// A built-in component by its class name.
		public Component AddComponent (string className) {
			// Only classes in the UnityEngine namespace of this assembly are found here. Unity's
			// string overload also finds script classes by name.
			return AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine." + className));
		}

		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			c.name = name;
			_components.Add(c);
			Host.Added(c);
			return c;
		}

		public Component GetComponent (Type type) {
			foreach (Component c in _components) {
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T> () where T : Component {
			if (!activeInHierarchy) return null;
			T found = GetComponent<T>();
			foreach (Transform child in _transform) {
				if (found != null) break;
				found = child.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public void SendMessage (string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Calls the method, public or private, on every script of this object.
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in _components.ToArray()) {
				if (c is MonoBehaviour && !c._destroyed) received |= Host.Call((MonoBehaviour)c, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		// "name" anywhere, "/Root/Child" from a root; active objects only.
		public static GameObject Find (string name) {
			foreach (GameObject go in Host._objects.ToArray()) {
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (name.StartsWith("/")) {
					if (go.transform.parent != null) continue;
					string[] path = name.Substring(1).Split(new char[] { '/' }, 2);
					if (go.name != path[0]) continue;
					if (path.Length == 1) return go;
					Transform t = go.transform.Find(path[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				} else if (go.name == name) {
					return go;
				}
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Component : Object {
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public Renderer renderer { get { return _gameObject.renderer; } }
		public Camera camera { get { return _gameObject.camera; } }
		public Animation animation { get { return _gameObject.animation; } }
		public GUITexture guiTexture { get { return _gameObject.guiTexture; } }
		public Collider collider { get { return _gameObject.collider; } }

		public T GetComponent<T> () where T : Component { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T> () where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public void SendMessage (string methodName) { _gameObject.SendMessage(methodName); }

		// Lets a copy made by Instantiate drop what it must not share with its original.
		internal virtual void OnCloned () {}
	}

	public class Behaviour : Component {
		internal bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (value == _enabled) return;
				_enabled = value;
				Host.Refresh(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool _awoken, _started, _onEnabled;

		internal override void OnCloned () { _awoken = _started = _onEnabled = false; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type;

		public RequireComponent (Type requiredComponent) { m_Type = requiredComponent; }
	}
}
