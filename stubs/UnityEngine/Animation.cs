// Stand-in for the game engine's animation (Unity 4 API): states made from the clips the host adds, whose
// time the frame step moves; Animator keeps its parameters and the state the host moves it to.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationClip : Object {
		// Settable here: the host makes the clips a model would bring.
		public float length { get; set; }
	}

	[Serializable]
	public class AnimationState {
		public string name;
		public float time;
		public float speed = 1f;
		public float length;
		internal AnimationClip _clip;
		internal bool _playing;
	}

	public class Animation : Behaviour, IEnumerable {
		public AnimationClip clip;
		public bool playAutomatically = true;
		internal List<AnimationState> _states = new List<AnimationState>();
		internal List<string> _queue = new List<string>();
		bool _autoPlayChecked;

		public void AddClip (AnimationClip clip, string newName) {
			_states.Add(new AnimationState { name = newName, length = clip.length, _clip = clip });
			if (this.clip == null) this.clip = clip;
		}

		// Null for an unknown name.
		public AnimationState this[string name] { get { return _states.Find(s => s.name == name); } }

		public bool isPlaying { get { return _states.Exists(s => s._playing); } }

		public IEnumerator GetEnumerator () { return _states.GetEnumerator(); }

		// The default clip.
		public bool Play () {
			AnimationState state = _states.Find(s => s._clip == clip && clip != null);
			return state != null && Play(state.name);
		}

		// Stops the others and plays from the state's current time.
		public bool Play (string animation) {
			AnimationState state = this[animation];
			if (state == null) return false;
			_queue.Clear();
			foreach (AnimationState s in _states) {
				if (s != state && s._playing) {
					s._playing = false;
					s.time = 0;
				}
			}
			state._playing = true;
			return true;
		}

		public void CrossFade (string animation) { Play(animation); }

		// Starts when the current one ends.
		public void CrossFadeQueued (string animation) {
			if (isPlaying) _queue.Add(animation);
			else Play(animation);
		}

		internal void Tick (float deltaTime) {
			if (!_autoPlayChecked) {
				_autoPlayChecked = true;
				if (playAutomatically && !isPlaying) Play();
			}
			foreach (AnimationState s in _states) {
				if (!s._playing) continue;
				s.time += s.speed * deltaTime;
				if (s.speed >= 0 ? s.time >= s.length : s.time <= 0) {
					s._playing = false;
					s.time = 0;
				}
			}
			if (!isPlaying && _queue.Count > 0) {
				AnimationState next = this[_queue[0]];
				_queue.RemoveAt(0);
				if (next != null) next._playing = true;
			}
		}
	}

	public struct AnimatorStateInfo {
		internal string _name;

		public bool IsName (string name) { return name == _name || name == "Base Layer." + _name; }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		string _state = string.Empty;

		public void SetBool (string name, bool value) { _bools[name] = value; }

		public bool GetBool (string name) {
			bool value;
			return _bools.TryGetValue(name, out value) && value;
		}

		// The host moves it to a state as its controller would.
		public void Play (string stateName) { _state = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) {
			return new AnimatorStateInfo { _name = _state };
		}

		internal override void OnCloned () {
			_bools = new Dictionary<string, bool>(_bools);
		}
	}
}
