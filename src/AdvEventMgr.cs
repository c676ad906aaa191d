/*
 * Answers world-boss schedule questions from the static event table and server time. One method
 * checks whether a given event is open right now. The other picks the nearest type 9 event: first
 * one still running today, otherwise one scheduled for tomorrow.
 */
using System;
using GameCore;

public class AdvEventMgr : GameCore.Single<AdvEventMgr>{
    public AdvEventMgr()
    {
    }

    public bool isWordBossOpen(int id)
    {
        JDevent jdevent = StaticDatar.GetSingle().m_event_dic.GetElement(id);
        // Open only when both hold: today matches the event's week setting, and now lies between
        // time[0] and time[1].
        if (GameCore.ServerTime.Instance.IsWeekday(jdevent.week, false) && GameCore.ServerTime.Instance.isNowValidTime(jdevent.time[0], jdevent.time[1]))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取世界boss的活动表
    /// </summary>
    /// <returns>离服务器时间最近的表</returns>
    public JDevent GetNearWordBossEvent()
    {
        JDevent result = null;
        foreach (JDevent jdevent in StaticDatar.GetSingle().m_event_list)
        {
            if (jdevent.type == 9)
            {
                //如果不是今天周
                if (!GameCore.ServerTime.Instance.IsWeekday(jdevent.week, true))
                {
                    continue;
                }
                //如果现在时间不晚于 结束时间10分钟以后
                if (GameCore.ServerTime.Now <= GameCore.ServerTime.Instance.StringToDateTime(jdevent.time[1]).AddMinutes(10))
                {
                    // The first qualifying entry in list order wins. An event ending at 20:00
                    // still qualifies until 20:10.
                    result = jdevent;
                    break;
                }
            }
        }
        if (result == null)
        {
            // The fallback ignores time of day and takes the first type 9 entry whose week matches
            // tomorrow.
            foreach (JDevent jdevent in StaticDatar.GetSingle().m_event_list)
            {
                if (jdevent.type == 9)
                {
                    if (!GameCore.ServerTime.Instance.IsWeekday(jdevent.week, GameCore.ServerTime.Now.AddDays(1), true))
                    {
                        continue;
                    }
                    result = jdevent;
                    break;
                }
            }
        }
        // Null when no type 9 event matches today or tomorrow.
        return result;
    }
}
