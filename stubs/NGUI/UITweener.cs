// Stand-in for NGUI's UITweener: the base of the Tween* components. While enabled it moves its
// factor from 0 to 1 (or back, played in reverse) over duration seconds of Time, after delay,
// applies it to its value each frame, and at the end disables itself and runs onFinished. It
// plays once, with linear easing, in unscaled time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    // Called after each step that the tween applies.
    public EventDelegate.Callback onUpdate;

    bool mStarted;
    float mWait;
    float mFactor;
    float mDirection = 1f;
    bool mFinished;

    // Whether the tween has played to its end since it was last reset or played.
    public bool isFinished { get { return mFinished; } }

    void Update()
    {
        float delta = Time.unscaledDeltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
        }
        if (mWait > 0f)
        {
            mWait -= delta;
            return;
        }
        mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
        if (mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            enabled = false;
            mFinished = true;
            EventDelegate.Execute(onFinished);
        }
        else Sample(mFactor);
    }

    public void Sample(float factor)
    {
        OnUpdate(Mathf.Clamp01(factor));
        if (onUpdate != null) onUpdate();
    }

    protected abstract void OnUpdate(float factor);

    public void Play(bool forward = true)
    {
        mDirection = forward ? 1f : -1f;
        mFinished = false;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    // Back to the start of the direction it plays in, still playing if it was.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFinished = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    // Back to the from value, stopped, to play forward.
    public void ResetToOriginer()
    {
        Stop(0f);
        mFinished = false;
    }

    // At the to value, stopped, as a forward play leaves it.
    public void ResetToEnd()
    {
        Stop(1f);
        mFinished = true;
    }

    void Stop(float factor)
    {
        mStarted = false;
        mDirection = 1f;
        mFactor = factor;
        Sample(factor);
        enabled = false;
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.AddMissingComponent<T>();
        comp.mStarted = false;
        comp.mFinished = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.enabled = true;
        return comp;
    }

    // Applies the end value at once, as a tween of no duration does.
    protected void FinishIfInstant()
    {
        if (duration > 0f) return;
        Sample(1f);
        enabled = false;
    }
}
