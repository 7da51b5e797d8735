// Stand-in for the game engine's built-in components and assets (Unity 4 API). Nothing is drawn: each keeps
// the state that scripts set and read, and computes what they ask of it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {}

	public class Texture2D : Object {}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
		internal bool _visible;

		internal override void OnCloned () { _visible = false; }
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		public int[] triangles = new int[0];

		public Vector3[] vertices {
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = (Vector3[])value.Clone(); }
		}
		public int vertexCount { get { return _vertices.Length; } }
		public Vector3[] normals { get; private set; }

		// Each vertex gets the normalized sum of the faces around it.
		public void RecalculateNormals () {
			Vector3[] n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				Vector3 a = _vertices[triangles[i]], b = _vertices[triangles[i + 1]], c = _vertices[triangles[i + 2]];
				Vector3 face = Vector3.Cross(b - a, c - a);
				for (int j = 0; j < 3; ++j) n[triangles[i + j]] += face;
			}
			for (int i = 0; i < n.Length; ++i) n[i] = n[i].normalized;
			normals = n;
		}

		internal Mesh Copy () {
			Mesh m = (Mesh)ShallowCopy();
			m.triangles = (int[])triangles.Clone();
			return m;
		}
	}

	public class MeshFilter : Component {
		Mesh _mesh;
		bool _own;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _own = false; } }

		// Each filter gets its own copy on first use.
		public Mesh mesh {
			get {
				if (!_own && _mesh != null) {
					_mesh = _mesh.Copy();
					_own = true;
				}
				return _mesh;
			}
		}

		internal override void OnCloned () { _own = false; }
	}

	public class Camera : Behaviour {
		public float fov = 60f;

		// The first enabled camera tagged "MainCamera".
		public static Camera main {
			get {
				foreach (GameObject go in Host._objects.ToArray()) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.tag == "MainCamera" && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public Ray ScreenPointToRay (Vector3 position) {
			float h = (float)Math.Tan(fov * 0.5f * Mathf.Deg2Rad);
			float x = (2 * position.x / Screen.width - 1) * h * Screen.width / Screen.height;
			float y = (2 * position.y / Screen.height - 1) * h;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
		}
	}

	public class GUITexture : Behaviour {
		public Texture2D texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUIText : Behaviour {
		public string text = string.Empty;

		// Ten pixels a character and twenty a line, from its viewport position.
		public Rect GetScreenRect () {
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, longest * 10, lines.Length * 20);
		}
	}

	public class TextMesh : Component {
		public string text = string.Empty;
	}
}
