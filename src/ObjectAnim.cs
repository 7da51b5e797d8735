/*
 * Plays an animation once after a delay counted down in Update, then disables itself; Reset
 * re-arms it with a new delay, and PlayNow uses -1 to play on the next frame.
 */
using UnityEngine;

public class ObjectAnim : MonoBehaviour
{
    public float _delay;
    public float _speed = 1f;
    public Animation _anim;
    private float _current;
    private bool _once = true;

    private void Awake()
    {
        // Turning off automatic play leaves the delayed start in Update as the only start.
        this._anim.playAutomatically = false;
        this._current = this._delay;
    }

    private void Update()
    {
        this._current -= Time.deltaTime;
        if (this._current >= 0f || !this._once)
            return;
        foreach (AnimationState animationState in this._anim)
            animationState.speed = this._speed;
        this._anim.Play();
        if (!this._once)
            return;
        enabled = false;
    }

    public void Reset(float delay) {
        this._delay = delay;
        this._current = delay;
        enabled = true;
    }

    public void PlayNow()
    {
        Reset(-1f);
    }
}
