/*
 * Scatters a ring of mountains around this object at start and keeps the ring centred on the
 * viewer. It walks the circle in steps of π/16 (11.25°), and at each step, with probability
 * density, it instantiates a random prefab. Each mountain gets a Folder and an OnVisibleAction, so
 * it folds when hidden and unfolds when visible. It is then wrapped in a "mountain" object placed
 * radius away and facing the origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mountains : MonoBehaviour {

	public GameObject[] prefabs;
	
	public float radius = 80f;
	
	public Transform viewer;
	
	public float density = 0.35f;
	
	private List<GameObject> _instances = new List<GameObject>();

	// Use this for initialization
	void Start () {
		int segments = 32;
		float angle = Mathf.PI/(segments/2);
		for (float a = 0; a<Mathf.PI*2; a+=angle) {
			if (Random.Range(0f, 1f)<density) {
				Vector3 radiusPosition = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a));
				GameObject go = Instantiate(prefabs[Random.Range(0, prefabs.Length)]) 
					as GameObject;
				Folder fold = go.AddComponent<Folder>();
				fold.combineSpeed = 0.25f;
				OnVisibleAction action = go.AddComponent<OnVisibleAction>();
				action.onHiddenFunction = "Fold";
				action.onVisibleFunction = "Unfold";
				_instances.Add(go);
				
				// wrap
				GameObject wrapper = new GameObject("mountain");
				go.transform.parent = wrapper.transform;
				
				wrapper.transform.position = radius * radiusPosition;
				wrapper.transform.LookAt(Vector3.zero);
				wrapper.transform.parent = transform;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = viewer.transform.position;
	}
}
