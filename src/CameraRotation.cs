/*
 * Flies the camera once around the world origin at the start of a house scene, then hands control
 * to other components. Awake freezes the end target's movement component, loads the Wwise bank
 * named in the inspector and plays a jingle picked from the matching character's feedback state.
 * Update advances an angle from 0 to 2π over _duration seconds, narrowing radius and height while
 * turning the view from _startTarget towards _endTarget. Once the angle passes 2π it parents the
 * camera to the end target, re-enables its movement, starts that character's music and ambience,
 * enables CameraLookAround and removes itself.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour
{
    /// <summary>
    /// Selects both the sound bank and, by exact string match, which character's feedback and music
    /// events are used; only these three bank names are recognised.
    /// </summary>
    public string wwiseBankName = "Jumeaux.bnk";
    private const float _halfPI  = Mathf.PI / 2f;
    private const float _twicePI = Mathf.PI * 2f;

    // Mandatory elements.
	public  Transform _startTarget;
	public  Transform _endTarget;
    
    // Public elements.
	public  float     _duration      = 10.0f;
	public  Vector3   _endOffset     = new Vector3(0.0f, 1.0f, 0.0f);
	public  float     _startRadius   = 8.0f;
	public  float     _endRadius     = 5.0f;
	public  float     _startY        =  8.0f;
	public  float     _endY          =  2.0f;

    // Private elements.
	private float     _currentDuration;
    private float     _currentRadius;
	
    private void Awake() {
		// Keeps the per-frame step 2π·dt/_duration finite and positive; a zero or negative
		// duration would make it infinite or negative.
		if (_duration <= 0) { _duration = 0.1f; }

        // Exactly one movement component is frozen during the orbit, with the third type used when
        // neither of the first two is present; Update re-enables the same one at the end.
        if (_endTarget.GetComponent<MoveNearHouse>())
        {
            _endTarget.GetComponent<MoveNearHouse>().enabled = false;
        }
        else if (_endTarget.GetComponent<MoveNearTwinsHouse>())
        {
            _endTarget.GetComponent<MoveNearTwinsHouse>().enabled = false;
        }
        else
        {
            _endTarget.GetComponent<MoveNearHouseAutist>().enabled = false;
        }

        _currentRadius = _startRadius;
        float y = _startY;
        // With the angle at 0, x = cos(-π/2)·r = 0 and z = sin(3π/2)·r = -r, so the camera starts
        // at (0, _startY, -_startRadius), e.g. (0, 8, -8) with the defaults.
        float x = Mathf.Cos(_currentDuration - _halfPI) * _currentRadius;
        float z = Mathf.Sin(_currentDuration + (_twicePI - _halfPI)) * _currentRadius;
        transform.position = new Vector3(x, y, z);


        uint bankID;
        AkSoundEngine.LoadBank(this.wwiseBankName, AkSoundEngine.AK_DEFAULT_POOL_ID, out bankID);

        // The character is chosen from the bank name; stateNumber 1 and 2 select their own
        // jingles, and any other value selects the normal one.
        CharFeedback feedback = null;
        if (this.wwiseBankName == "Jumeaux.bnk")
        {
            feedback = TextReader.GetFeedback(NPC.JEAN);
        }
        else if (this.wwiseBankName == "Diane.bnk")
        {
            feedback = TextReader.GetFeedback(NPC.DIANE);
        }
        else if (this.wwiseBankName == "Francois.bnk")
        {
            feedback = TextReader.GetFeedback(NPC.FRANCOIS);
        }
        
        
        if (feedback.stateNumber == 1)
        {
            AkSoundEngine.PostEvent("Play_Jingle_Triste", this.gameObject);
        }
        else if (feedback.stateNumber == 2)
        {
            AkSoundEngine.PostEvent("Play_Jingle_Colere", this.gameObject);
        }
        else
        {
            AkSoundEngine.PostEvent("Play_Jingle_Normal", this.gameObject);
        }
	}

	private void Update() {
		if (_currentDuration < _twicePI) {
			// Halfway round (angle π) with the defaults: factor 0.5, radius 6.5, height 5, x =
			// cos(π/2)·6.5 = 0, z = sin(5π/2)·6.5 = 6.5, so the camera sits at (0, 5, 6.5),
			// opposite its start.
			float lerpFactor = _currentDuration / _twicePI;
			_currentRadius = Mathf.Lerp (_startRadius, _endRadius, lerpFactor);
			float y = Mathf.Lerp (_startY, _endY, lerpFactor);
			float x = Mathf.Cos (_currentDuration - _halfPI) * _currentRadius;
			float z = Mathf.Sin (_currentDuration + (_twicePI - _halfPI)) * _currentRadius;
			transform.position = new Vector3(x, y, z);
			// The step is 2π·dt/_duration, so one full turn takes _duration seconds; the position
			// set above uses the angle from before this step.
			_currentDuration += (_twicePI * Time.deltaTime / _duration);
			// The look point slides from the start target to the end target plus _endOffset with
			// the same factor as radius and height.
			transform.LookAt(Vector3.Lerp(_startTarget.position, _endTarget.position + _endOffset, lerpFactor));
		} else {
            // Parenting makes the camera follow the end target once its movement component is
            // switched back on.
            transform.parent = _endTarget;
            if (_endTarget.GetComponent<MoveNearHouse>())
            {
                _endTarget.GetComponent<MoveNearHouse>().enabled = true;
            }
            else if (_endTarget.GetComponent<MoveNearTwinsHouse>())
            {
                _endTarget.GetComponent<MoveNearTwinsHouse>().enabled = true;
            }
            else
            {
                _endTarget.GetComponent<MoveNearHouseAutist>().enabled = true;
            }

            
            // Each character branch picks music by the same stateNumber rule as the jingle in
            // Awake, then also starts that character's ambience.
            if (this.wwiseBankName == "Jumeaux.bnk")
            {
                
                CharFeedback feedback = TextReader.GetFeedback(NPC.JEAN);
                
                if (feedback.stateNumber == 1)
                {
                    AkSoundEngine.PostEvent("Play_Twins_Music_Triste", this.gameObject);
                }
                else if (feedback.stateNumber == 2)
                {
                    AkSoundEngine.PostEvent("Play_Twins_Music_Colere", this.gameObject);
                }
                else
                {
                    AkSoundEngine.PostEvent("Play_Twins_Music_Normal", this.gameObject);
                }
                AkSoundEngine.PostEvent("Play_Twins_Amb", this.gameObject);
            }
            else if (this.wwiseBankName == "Diane.bnk")
            {
                CharFeedback feedback = TextReader.GetFeedback(NPC.DIANE);
                
                if (feedback.stateNumber == 1)
                {
                    AkSoundEngine.PostEvent("Play_Diane_Music_Triste", this.gameObject);
                }
                else if (feedback.stateNumber == 2)
                {
                    AkSoundEngine.PostEvent("Play_Diane_Music_Colere", this.gameObject);
                }
                else
                {
                    AkSoundEngine.PostEvent("Play_Diane_Music_Normal", this.gameObject);
                }
                AkSoundEngine.PostEvent("Play_Diane_Amb", this.gameObject);
            }
            else if (this.wwiseBankName == "Francois.bnk")
            {
                CharFeedback feedback = TextReader.GetFeedback(NPC.FRANCOIS);
                
                if (feedback.stateNumber == 1)
                {
                    AkSoundEngine.PostEvent("Play_Francois_Music_Triste", this.gameObject);
                }
                else if (feedback.stateNumber == 2)
                {
                    AkSoundEngine.PostEvent("Play_Francois_Music_Colere", this.gameObject);
                }
                else
                {
                    AkSoundEngine.PostEvent("Play_Francois_Music_Normal", this.gameObject);
                }
                
                AkSoundEngine.PostEvent("Play_Francois_Amb", this.gameObject);
            }
            

            // Removing this component stops this Update; CameraLookAround takes over from the
            // final position.
            GetComponent<CameraLookAround>().enabled = true;
			Destroy(this);
		}
	}
}
