/*
 * A butterfly that rests until the avatar comes within detectDistance, or until it receives
 * OnAppear, and then flutters. Every 0.2–0.5 s it gets a fresh upward kick, and every 0.5–1 s it
 * turns by a random yaw. It moves along its forward direction at speed while gravity of 5 units/s²
 * pulls it down, and it is destroyed after lifeTime seconds of flight.
 */
using UnityEngine;

public class Butterfly : MonoBehaviour
{
	public Transform avatar;

	public float detectDistance = 10f;
	
	public float speed = 1f;
	
	public float lifeTime = 20f;
	
	public bool _fly;
	
	public Animation anim;
	
	float _timeBeforeUp;
	
	float _timeBeforeTurn;
	
	private Vector3 _velocity;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnAppear(){
		_fly = true;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.position;
		// is avatar close ?
		if (!_fly){
			float distanceFromAvatar = Vector3.Distance(avatar.transform.position, pos);
			if (distanceFromAvatar < detectDistance) {
				anim.Play();
				_fly = true;
			} 
		}
		else {
			// fly
			_timeBeforeUp-=Time.deltaTime;
			if (_timeBeforeUp<=0) {
				
				_timeBeforeUp = Random.Range(0.2f, 0.5f);
				
				// Each kick replaces the vertical speed: with a kick of 2 and a 0.5 s wait,
				// gravity brings it to 2 − 2.5 = −0.5 before the next kick, which gives the
				// bobbing path.
				_velocity.y = Random.Range(1f, 2f);
			}

			_timeBeforeTurn-=Time.deltaTime;
			if (_timeBeforeTurn<=0) {
				_timeBeforeTurn= Random.Range(0.5f, 1f);
				// The int overload of Random.Range picks a whole-degree turn from −90 to 89.
				transform.Rotate(new Vector3(0f, Random.Range(-90, 90), 0f));
			}
			// forward
			Vector3 forward = transform.forward;
			_velocity.x = speed*forward.x;
			_velocity.z = speed*forward.z;
			
			// gravity
			_velocity.y -= 5 * Time.deltaTime;

			pos += Time.deltaTime * _velocity;
			transform.position = pos;
			
			lifeTime-=Time.deltaTime;
			if (lifeTime<=0) {
				Destroy(gameObject);
			}
		}
	}

}
