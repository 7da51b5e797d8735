using UnityEngine;

/// <summary>
/// A range set in the inspector; Rand picks a value inside it.
/// </summary>
[System.Serializable]
public class FloatRange {
	public float min;
	public float max;

	public FloatRange (float min, float max) {
		this.min = min;
		this.max = max;
	}

	public float Rand () {
		return Random.Range(min, max);
	}
}
