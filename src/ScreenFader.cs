using UnityEngine;

/// <summary>
/// Fades the scene's full-screen overlay: in from black when it starts, if autoStart is set, and out to
/// black on FadeOut, after which its object gets ExitScene.
/// </summary>
public class ScreenFader : MonoBehaviour {
	public bool autoStart = true;
	public float fadeTime = 1f;

	private GUITexture _overlay;
	private float _alpha;
	// -1 fading in, 1 fading out, 0 idle.
	private float _direction;

	void Start () {
		if (autoStart) {
			_alpha = 1f;
			_direction = -1f;
		}
	}

	public void FadeOut () {
		_direction = 1f;
	}

	void Update () {
		if (_direction == 0) {
			return;
		}
		if (_overlay == null) {
			_overlay = GameObject.Find("/__CutSceneFade").GetComponent<GUITexture>();
		}
		_alpha = Mathf.Clamp01(_alpha + _direction * Time.deltaTime / fadeTime);
		Color col = _overlay.color;
		col.a = _alpha;
		_overlay.color = col;
		if (_direction > 0 && _alpha >= 1f) {
			_direction = 0;
			SendMessage("ExitScene");
		} else if (_direction < 0 && _alpha <= 0f) {
			_direction = 0;
		}
	}
}
