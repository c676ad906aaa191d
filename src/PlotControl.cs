using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// Plays a story: the lines of one plot group of the guide plot table, one at a time. A touch
/// shows the next line (auto turns them by themselves), the skip button ends the story unless
/// unskip, and the end hides the control and calls back.
/// </summary>
public class PlotControl : View
{
    public const float AutoTime = 3f;

    [UIComponent("ChatLabel")]
    private UILabel mChatLabel = null;
    [UIComponent("SkipButton", false)]
    private GameObject mSkipButton = null;

    private List<JDguidePlot> mPlots;
    private int mIndex;
    private bool mAuto;
    private CallBack mOnEnd;

    public static PlotControl Instance
    {
        get
        {
            Single<UIHandler>.Instance.ShowControl("PlotControl");
            return Single<UIHandler>.Instance.GetControl("PlotControl").GetComponent<PlotControl>();
        }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        UIEventListener.Get(gameObject).onClick = delegate { NextLine(); };
        if (mSkipButton != null)
        {
            UIEventListener.Get(mSkipButton).onClick = delegate { EndPlot(); };
        }
    }

    public void SetInfo(int group, CallBack onEnd, bool auto = false, bool unskip = false)
    {
        if (mChatLabel == null)
        {
            UIComponentAttribute.InitComponents(gameObject, this);
        }
        mPlots = Single<GuideCenter>.Instance.GetPlotsByGroupID(group) ?? new List<JDguidePlot>();
        mIndex = -1;
        mAuto = auto;
        mOnEnd = onEnd;
        if (mSkipButton != null)
        {
            mSkipButton.SetActive(!unskip);
        }
        NextLine();
    }

    void NextLine()
    {
        Single<TimerMgr>.Instance.Remove("PlotAuto");
        mIndex++;
        if (mPlots == null || mIndex >= mPlots.Count)
        {
            EndPlot();
            return;
        }
        mChatLabel.text = mPlots[mIndex].chat;
        if (mAuto)
        {
            Single<TimerMgr>.Instance.Wait("PlotAuto", AutoTime, NextLine);
        }
    }

    public void EndPlot()
    {
        Single<TimerMgr>.Instance.Remove("PlotAuto");
        mPlots = null;
        Single<UIHandler>.Instance.HideControl("PlotControl");
        CallBack onEnd = mOnEnd;
        mOnEnd = null;
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
