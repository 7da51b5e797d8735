/*
 * Waits the same delay as the sibling ObjectUnfold, then plays the child Animation every frame
 * after that.
 */
using UnityEngine;

public class WaterStartAnimation : MonoBehaviour 
{
	float _delay = 1f;
	void Start () 
	{
		_delay = GetComponent<ObjectUnfold>()._delay;
	}

	void Update () 
	{
		_delay -= Time.deltaTime;
		if( _delay < 0 )
		{
			GetComponentInChildren<Animation>().Play();
		}
	}
}
