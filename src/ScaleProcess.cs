/*
 * Scales a transform from a given scale toward a target size at a constant rate.
 */
using UnityEngine;

public class ScaleProcess : Process
{
    Transform mTrans;
    Vector3 mFrom;
    public  Vector3 Target;
    float mSpeed;
    float mThreshold;
    Vector3 mAfter;
    Vector3 mBefore;
    
    public ScaleProcess(Transform trans, Vector3 from, Vector3 to, float speed)
    {
        mTrans = trans;
        mFrom = from;
        Target = to;
        mSpeed = speed;
        mAfter = Target;
        mBefore = mFrom;
    }

    public override void Start()
    {
        mTrans.localScale = mFrom;
        // The timeout is the size difference divided by speed, plus 2, matching MoveProcess.
        mTimeout = Vector3.Magnitude(Target - mFrom) / mSpeed + 2;
    }

    public override void End()
    {
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        if (mThreshold == 0)
        {
            mThreshold = ((Target - mTrans.localScale).magnitude) * 0.005f;
            mThreshold = Mathf.Max(mThreshold, 0.00001f);
        }

        mBefore = mTrans.localScale;
        // Each frame covers speed * deltaTime of the remaining difference, and the scale reaches
        // Target once the fraction reaches 1.
        mAfter = Vector3.Lerp(mTrans.localScale, Target, deltaTime / ((Target - mTrans.localScale).magnitude / mSpeed));
        mTrans.localScale = mAfter;
    }

    public override bool IsFinished()
    {
        // Done when the last step was no larger than the threshold (0.5% of the first difference,
        // at least 0.00001) and the base Process reports finished.
        return mTrans != null && (mThreshold >= Vector3.Magnitude(mAfter - mBefore)) && base.IsFinished();
    }
}
