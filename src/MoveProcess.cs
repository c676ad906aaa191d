/*
 * Moves a transform toward a target as a timed Process, either at constant speed or with NGUI's
 * spring easing, in world or local coordinates. The start point is either fixed, in which case
 * Start puts the object there, or read from wherever the object is when Start runs. Each Update
 * steps on from the current position and snaps onto the target once within a small threshold.
 * IsFinished reports done when that threshold is met and the base Process also reports finished.
 */
using UnityEngine;

public class MoveProcess : Process
{
    public Transform mTrans;
    /// <summary>
    /// Snap distance, set on the first Update to 0.5% of the remaining distance with a floor of
    /// 0.001, and never recomputed afterwards. A target 300 units away gives 1.5.
    /// </summary>
    protected float mThreshold;
    protected Vector3 mFrom;
    protected float mSpeed;
    protected Vector3 mBefore;
    protected Vector3 mAfter;
    protected Vector3 mTarget;
    protected PanelMoveType mType;
    protected bool mIsWorldSpace;
    /// <summary>
    /// When true, Start reads the starting point from the transform instead of using mFrom.
    /// </summary>
    public bool IsFromCurrentPosition = false;

    public MoveProcess(GameObject go, PanelMoveType type, Vector3 from, Vector3 to, float speed, bool isWorldSpace = false)
    {
        mTrans = go.transform;
        mIsWorldSpace = isWorldSpace;
        mFrom = from;
        mTarget = to;
        mSpeed = speed;
        mBefore = mFrom;
        mAfter = mTarget;
        mType = type;
    }

    public MoveProcess(GameObject go, PanelMoveType type, Vector3 to, float speed, bool isWorldSpace = false)
    {
        IsFromCurrentPosition = true;
        mTrans = go.transform;
        mIsWorldSpace = isWorldSpace;
        mFrom = isWorldSpace ? mTrans.position : mTrans.localPosition;
        mTarget = to;
        mSpeed = speed;
        mBefore = mFrom;
        mAfter = mTarget;
        mType = type;
    }

    public Vector3 From
    {
        get
        {
            return mFrom;
        }
    }

    public Vector3 Target
    {
        get
        {
            return mTarget;
        }
    }

    public void ResetDestination(Vector3 from, Vector3 to)
    {
        IsFromCurrentPosition = false;

        mFrom = from;
        mBefore = mFrom;
        mTarget = to;
        mAfter = mTarget;
    }

    /// <summary>
    /// The threshold already set is kept, and Start will read the start point from the transform
    /// again.
    /// </summary>
    public void ResetDestination(Vector3 to)
    {
        IsFromCurrentPosition = true;
        mTarget = to;
        mAfter = mTarget;
    }

    public override void Start()
    {
        base.Start();

        if (!IsFromCurrentPosition)
        {
            if (mIsWorldSpace)
            {
                mTrans.position = mFrom;
            }
            else
            {
                mTrans.localPosition = mFrom;
            }
        }
        else
        {
            if (mIsWorldSpace)
            {
                mFrom = mTrans.position;
            }
            else
            {
                mFrom = mTrans.localPosition;
            }

            mBefore = mFrom;
        }


        switch (mType)
        {
            case PanelMoveType.Linear:
                // The timeout is travel time at the given speed plus 2: 300 units at speed 150
                // gives 4.
                mTimeout = (mTarget - mFrom).magnitude / mSpeed + 2;
                break;
            case PanelMoveType.Spring:
                mTimeout = (mTarget - mFrom).magnitude / mSpeed + 2;
                break;
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        Vector3 pos = Vector3.zero;
        if (mIsWorldSpace)
        {
            pos = mTrans.position;
        }
        else
        {
            pos = mTrans.localPosition;
        }

        if (mThreshold == 0)
        {
            mThreshold = ((mTarget - pos).magnitude) * 0.005f;
            mThreshold = Mathf.Max(mThreshold, 0.001f);
        }

        mBefore = pos;

        switch (mType)
        {
            case PanelMoveType.Linear:
                // The Lerp fraction is deltaTime divided by the time still needed, so each frame
                // covers speed * deltaTime units. Near the end the fraction passes 1 and Lerp
                // stops exactly at the target.
                mAfter = Vector3.Lerp(pos, mTarget, deltaTime / ((mTarget - pos).magnitude / mSpeed));
                break;
            case PanelMoveType.Spring:
                // Here mSpeed is the strength passed to NGUIMath.SpringLerp, so the object slows
                // as it nears the target.
                mAfter = NGUIMath.SpringLerp(pos, mTarget, mSpeed, deltaTime);
                break;
        }

        // Snapping lets both modes land exactly on mTarget, which the distance check in IsFinished
        // then sees.
        if (mThreshold >= Vector3.Magnitude(mAfter - mTarget))
        {
            mAfter = mTarget;
        }

        if (mIsWorldSpace)
        {
            mTrans.position = mAfter;
        }
        else
        {
            mTrans.localPosition = mAfter;
        }

    }

    public override bool IsFinished()
    {
        Vector3 pos = Vector3.zero;
        if (mIsWorldSpace)
        {
            pos = mTrans.position;
        }
        else
        {
            pos = mTrans.localPosition;
        }
        return mTrans != null && (mThreshold >= Vector3.Magnitude(mTarget - pos)) && base.IsFinished();
    }
}
