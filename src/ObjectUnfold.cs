/*
 * Plays an object's unfold animation once after a delay, then hands over to a looping clip and
 * removes itself. Awake finds the Animation and holds it back when delayed; Update counts down,
 * plays every clip at _speed, posts the optional Wwise event and drops the object to y 0, and once
 * playback stops it queues the loop clip.
 */
using UnityEngine;

public class ObjectUnfold : MonoBehaviour
{
	// Public elements.
	public 		float 		_delay 				= 0.0f;
	public 		float 		_speed 				= 1.0f;

	public 	Animation 	_anim             = null;
	public 	string 		wwiseEvent        = string.Empty;
	public 	string 		_loopAnimation 	  = string.Empty;
	
	private	float		_current		  = 0.0f;
	private bool		_once			  = true;
	
	private void Awake()
	{
		if (_anim == null)
		{ _anim = GetComponentInChildren<Animation>(); }
		
		// Only delayed objects have autoplay turned off.
		if (_anim && _delay > 0.0f)
		{ _anim.playAutomatically = false; }
		
		_current = _delay;

        if(this.wwiseEvent != string.Empty)
        {
            this.gameObject.AddComponent<AkGameObject>();
        }
	}
	
	private void Update()
	{
		// Is the animation has ended, remove the component.
		if (_anim && !_anim.isPlaying && !_once)
		{ 			
			if (_loopAnimation != string.Empty && _anim[_loopAnimation] != null)
			{ 
				_anim.CrossFadeQueued(_loopAnimation);
			}
			
			Destroy(this);
		}
		
		_current -= Time.deltaTime;
		if (_current < 0.0f && _once)
		{
			if (_anim)
			{ 
				foreach (AnimationState _state in _anim)
				{ _state.speed = _speed; }
				
				_anim.Play();	

                if (wwiseEvent != string.Empty)
                    AkSoundEngine.PostEvent(this.wwiseEvent, this.gameObject); 
				
				// A clip named Loop overrides any loop name set in the inspector.
				if (_anim.animation["Loop"] != null)
				{
					_loopAnimation = "Loop";
				}
			}
			
			Vector3 _pos = transform.position; 
			_pos.y = 0.0f; 
			transform.position = _pos;
			
			_once = false;
		}
	}
}
