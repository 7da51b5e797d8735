// Stand-in for the game engine's Transform (Unity 4 API): the hierarchy and its world pose, computed for real.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform () {}

		// Setting it keeps the world pose, as the engine does.
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
				position = p;
				rotation = r;
				localScale = value == null ? s : Vector3.Scale(s, Inverse(value.lossyScale));
				Host.Refresh(gameObject);
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public int childCount { get { return _children.Count; } }

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			return Vector3.Scale(Inverse(localScale), Quaternion.Inverse(localRotation) * (inParent - localPosition));
		}

		static Vector3 Inverse (Vector3 s) {
			return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
		}

		// "a/b" walks down the children by name.
		public Transform Find (string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t._children.Find(c => c.gameObject.name == part && !c._destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild (string name) { return Find(name); }

		public IEnumerator GetEnumerator () { return _children.ToArray().GetEnumerator(); }

		public void LookAt (Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate (Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		// The old form: an angle in radians about a world axis through its own position.
		public void RotateAround (Vector3 axis, float angle) {
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}
	}
}
