/*
 * Opens dialogue talk_id through PlotControl after begin_time has passed, then pauses m_root until
 * the TalkFinish callback unpauses it. Begin arms the timer only when a UICamera exists. The
 * default of -1 never fires.
 */
using UnityEngine;
using GameCore;

public class CgTalk : CgInterFace {
    public int talk_id;

    public float begin_time = -1;
    private float begin_tick = -1;

    public override void Begin()
    {
        UICamera cam = FindObjectOfType<UICamera>();
        if (cam != null)
        {
            begin_tick = begin_time;
        }
        else
        {
            begin_tick = -1;
        }
    }

    public override void LogicUpdate(float dt)
    {
        if (begin_tick > 0)
        {
            begin_tick -= dt;
            if (begin_tick <= 0)
            {
                begin_tick = -1;

                PlotControl.Instance.SetInfo(talk_id, TalkFinish, false, true);
                m_root.SwitchPause(true);
            }
        }
    }

    private void TalkFinish()
    {
        if (m_root != null)
            m_root.SwitchPause(false);
    }   

    public override void End()
    {
        // Only a talk still waiting to start calls EndPlot here.
        if (begin_tick > 0)
        {
            begin_tick = -1;
            PlotControl.Instance.EndPlot();
        }

        Debug.Log("TalkEnd");
    }
}
