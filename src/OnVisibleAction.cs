using UnityEngine;

/// <summary>
/// Sends a message to its own object when its renderer comes into view and another when it leaves.
/// </summary>
public class OnVisibleAction : MonoBehaviour {
	public string onVisibleFunction;
	public string onHiddenFunction;

	void OnBecameVisible () {
		SendMessage(onVisibleFunction);
	}

	void OnBecameInvisible () {
		SendMessage(onHiddenFunction);
	}
}
