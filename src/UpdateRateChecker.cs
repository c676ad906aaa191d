/*
 * Limits how often a piece of work runs: CheckFrequency is true at most once per interval and
 * gives the time since the last time it was true.
 */
using UnityEngine;

public class UpdateRateChecker
{
    float mInterval;
    float mLast = -1f;

    public UpdateRateChecker(float interval)
    {
        mInterval = interval;
    }

    public float GetInterval()
    {
        return mInterval;
    }

    public void SetInterval(float interval)
    {
        mInterval = interval;
    }

    public bool CheckFrequency(out float deltaTime)
    {
        float now = Time.time;
        deltaTime = mLast < 0 ? 0 : now - mLast;
        if (mLast >= 0 && deltaTime < mInterval)
        {
            return false;
        }
        mLast = now;
        return true;
    }
}
