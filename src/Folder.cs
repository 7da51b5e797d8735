/*
 * Plays the target's animation forward to unfold and backward to fold, then, after a fold,
 * messages a listener once the clip length has passed. Awake defaults the target to this object
 * and reads the clip length that Update times folds against.
 */
using UnityEngine;



public class Folder : MonoBehaviour
{
    public GameObject target;
    public GameObject foldListener;
    public string foldListenerFunction = "OnFoldComplete";
    public float combineSpeed = 1f;
    private float _foldTime;
    private float _foldDuration;
    private bool _folding;
    private Animation _anim;

    private void Awake()
    {
        if (this.target == null)
            this.target = this.gameObject;
        this._anim = this.target.animation;
        if (this._anim != null && this._anim.clip != null)
            this._foldDuration = this._anim.clip.length;
    }

    private void Start()
    {
        if (this._anim != null)
		{
            return;
		}
        Debug.LogError(this.name + ": missing animation on " + this.target);
    }

    public void Unfold()
    {
        this.Unfold(1f);
    }

    public void Unfold(float speed)
    {
        // combineSpeed scales every request, so Unfold(0.5f) with combineSpeed 2 plays at speed 1.
        speed *= this.combineSpeed;
        foreach (AnimationState animationState in this._anim)
            animationState.speed = speed;
        this._anim.Play();
        // Clearing _folding cancels any pending fold notification.
        this._folding = false;
    }

    public void Fold()
    {
        foreach (AnimationState animationState in this._anim)
        {
            // Starting each state at its end with speed -1 plays it in reverse.
            animationState.time = animationState.length;
            animationState.speed = -1f;
        }
        this._anim.Play();
        this._foldTime = 0.0f;
        this._folding = true;
    }

    private void Update()
    {
        if (!this._folding)
            return;
        this._foldTime += Time.deltaTime;
        if (this._foldTime < this._foldDuration)
            return;
        this._folding = false;
        if (this.foldListener == null)
            return;
        this.foldListener.SendMessage(this.foldListenerFunction);
        // The listener is cleared after one message, so later folds notify nobody until it is set
        // again.
        this.foldListener = null;
    }
}
