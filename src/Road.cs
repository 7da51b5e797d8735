using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The open world's road: a chain of equal segments, each turned a little from the one before. Advance
/// moves the ridden stretch on; the segment left behind folds and a new one unfolds at the front, where the
/// head object rides so that the generators on it lay their pieces beside the front segment.
/// </summary>
public class Road : MonoBehaviour {
	public static Road Instance;

	/// <summary>
	/// One stretch of road; the objects laid beside it are linked to it and get OnRoadFold when it folds.
	/// </summary>
	public class Segment {
		public Vector3 start;
		public float heading;
		public List<GameObject> linkedObjects = new List<GameObject>();
	}

	public int segmentCount = 8;
	public float segmentLength = 10f;
	public float maxTurn = 25f;
	public Transform head;

	private List<Segment> _segments = new List<Segment>();
	// How far the ridden stretch has moved into the back segment.
	private float _progress;

	public Segment FrontSegment {
		get { return _segments[_segments.Count - 1]; }
	}

	void Awake () {
		Instance = this;
		Segment first = new Segment();
		first.start = transform.position;
		_segments.Add(first);
		while (_segments.Count < segmentCount) {
			AddSegment();
		}
		PlaceHead();
	}

	public void Advance (float distance) {
		_progress += distance;
		while (_progress >= segmentLength) {
			_progress -= segmentLength;
			Segment back = _segments[0];
			_segments.RemoveAt(0);
			foreach (GameObject go in back.linkedObjects) {
				go.SendMessage("OnRoadFold", SendMessageOptions.DontRequireReceiver);
			}
			AddSegment();
		}
		PlaceHead();
	}

	/// <summary>
	/// t runs from 0 at the back of the ridden stretch to 1 at its front, which always lies on the front
	/// segment; heading is in degrees about y.
	/// </summary>
	public void GetFromParametric (float t, out Vector3 position, out float heading) {
		float along = _progress + t * (segmentCount - 1) * segmentLength;
		int i = Mathf.Min((int)(along / segmentLength), _segments.Count - 1);
		Segment s = _segments[i];
		position = s.start + Quaternion.Euler(0, s.heading, 0) * Vector3.forward * (along - i * segmentLength);
		heading = s.heading;
	}

	protected void AddSegment () {
		Segment last = FrontSegment;
		Segment s = new Segment();
		s.start = last.start + Quaternion.Euler(0, last.heading, 0) * Vector3.forward * segmentLength;
		s.heading = last.heading + Random.Range(-maxTurn, maxTurn);
		_segments.Add(s);
	}

	protected void PlaceHead () {
		if (head == null) {
			return;
		}
		Vector3 p;
		float heading;
		GetFromParametric(1f, out p, out heading);
		head.position = p;
		head.rotation = Quaternion.Euler(0, heading, 0);
	}
}
