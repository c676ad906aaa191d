/*
 * Fades an NGUI panel's alpha from one value to another along a straight line over a fixed
 * duration.
 */
using UnityEngine;

public class PanelAlphaProcess : Process
{
    protected GameObject mGO;
    protected float mFrom;
    protected float mTo;
    protected float mCurrent;
    private UIPanel mPanel;

    public PanelAlphaProcess(GameObject go, float from, float to, float duration)
    {
        mGO = go;
        mFrom = from;
        mTo = to;
        mTimeout = duration;
        mPanel = mGO.GetComponent<UIPanel>();
    }

    public override void Start()
    {
        base.Start();
        mCurrent = mFrom;
        if (mPanel != null)
        {
            mPanel.alpha = mFrom;
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // The fraction is elapsed time over duration: after 0.25 s of 1 s, a fade from 0 to 1
        // gives 0.25. Mathf.Lerp clamps the fraction, so any overshoot stays at mTo.
        mCurrent = Mathf.Lerp(mFrom, mTo, mElapsed / mTimeout);
        if (mPanel != null)
        {
            mPanel.alpha = mCurrent;
        }
    }

    public override bool IsFinished()
    {
        return base.IsFinished() && mElapsed > mTimeout;
    }
}
