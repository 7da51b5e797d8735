/*
 * Lays rows of prefab copies beside the path this object travels, measuring the distance moved
 * each frame. It alternates between a gap, which counts down a random distanceInterval, and a run
 * of random length. During a run it places one copy every objectInterval units at lateralOffset
 * along the object's right side, and sends each copy OnAppear.
 */
using UnityEngine;

public class FenceGenerator : MonoBehaviour {

	public GameObject prefab;
	
	public float objectInterval = 0.5f;
	
	public FloatRange length = new FloatRange(10f, 20f);

	public FloatRange distanceInterval = new FloatRange(30f, 60f);
	
	public float lateralOffset = 2f;
	
	private float _distanceBeforeBegin;
	
	private float _distanceBeforeEnd;

	private float _distanceBeforePlot;
	
	private Vector3 _positionLastFrame;
	
	private bool _generate;
	// Use this for initialization
	void Start () {
		_positionLastFrame = transform.position;
		_distanceBeforeBegin = distanceInterval.Rand();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.position;
		float distance = (Vector3.Distance(_positionLastFrame, pos));
		if (_generate) {
			_distanceBeforePlot -= distance;
			if (_distanceBeforePlot<=0) {
				// The counter is reset rather than carried over, so at most one copy is placed per
				// frame even after a large jump.
				_distanceBeforePlot = objectInterval;
				Plot();
			}
			_distanceBeforeEnd-=distance;
			if (_distanceBeforeEnd<=0) {
				_distanceBeforeEnd = 0;
				_distanceBeforeBegin = distanceInterval.Rand();
				_generate = false;
			}
		}
		else {
			_distanceBeforeBegin-=distance;
			if (_distanceBeforeBegin<=0) {
				_generate =true;
				_distanceBeforeEnd = length.Rand();
			}
		}
		_positionLastFrame = pos;
	}
	
	private void Plot(){
		Vector3 pos = transform.position;
		Vector3 offset = transform.right;
		pos += offset * lateralOffset;
		// Copies face back toward the path: with a positive offset they look along −right, and
		// with a negative one along +right.
		GameObject go = Instantiate(prefab, pos, Quaternion.LookRotation((lateralOffset<0) ? offset : -offset)) as GameObject;
		go.SendMessage("OnAppear", SendMessageOptions.DontRequireReceiver);
	}
}
