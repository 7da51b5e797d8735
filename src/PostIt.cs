/*
 * Menu button. MenuManager reads its function when it is clicked and calls SetObserved and
 * SetStill as the cursor enters and leaves, which set the Animator's mouseOver flag.
 */
using UnityEngine;

public class PostIt : MonoBehaviour {
	
	public ButtonFunction function = ButtonFunction.CREDITS;
	
	
	public void SetObserved()
	{
		GetComponent<Animator>().SetBool("mouseOver",true);
	}

	public void SetStill()
	{
		GetComponent<Animator>().SetBool("mouseOver",false);
	}

	public void Validate()
	{
		GetComponent<Animator>().SetBool("validate",true);
	}
	
}
