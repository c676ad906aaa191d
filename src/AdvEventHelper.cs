/*
 * Decides whether adventure events from the static event table are open to the player, using three
 * independent gates: player level against ulv, server weekday and time of day against week and
 * time, and challenges used against a per-event cap. Single-event checks return bools or a flag
 * set, and the list extensions fold several events into one answer for CheckLimitAndShowHint. A
 * server record is cached separately in mLastState and refreshed on request.
 */
using System;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;

public static class AdvEventHelper
{
    /// <summary>
    /// Cleared only by RecordResponse, so each GetAdvEventRecord call made before a reply arrives
    /// sends another request.
    /// </summary>
    private static bool mShouldRefresh = true;
    /// <summary>
    /// Never null: it starts as an empty record, and a reply without data resets it to an empty
    /// record.
    /// </summary>
    private static AdvEventRecord mLastState = new AdvEventRecord();

    /// <summary>
    /// Challenge-count hints are left out by default.
    /// </summary>
    public static AdvEventLimit DefaultHintTypes = AdvEventLimit.Level | AdvEventLimit.Period;

    public static string GetEventName(int eventId)
    {
        JDevent evtInfo = StaticDatar.G.m_event_dic.ContainsKey(eventId) ? StaticDatar.G.m_event_dic[eventId] : null;
        if (evtInfo != null)
            return evtInfo.name;
        else


            return string.Empty;
    }

    /// <summary>
    /// Sets one bit per failing gate, so None means playable; a player under ulv and outside the
    /// time window gets Level | Period. Unknown ids pass all three checks.
    /// </summary>
    public static AdvEventLimit CheckEventAvalible(int eventId)
    {
        AdvEventLimit limit = AdvEventLimit.None;
        if (!CheckLevel(eventId))
            limit |= AdvEventLimit.Level;
        if (!CheckPeriod(eventId))
            limit |= AdvEventLimit.Period;
        if (!CheckChallengeTimes(eventId))
            limit |= AdvEventLimit.ChallengeTimes;

        return limit;
    }

    public static bool CheckLevel(int eventId)
    {
        JDevent evtInfo = StaticDatar.G.m_event_dic.ContainsKey(eventId) ? StaticDatar.G.m_event_dic[eventId] : null;
        if (evtInfo == null)
            return true;

        return GameInfo.UserInfo.Level >= evtInfo.ulv;
    }

    public static bool CheckPeriod(int eventId)
    {
        JDevent evtInfo = StaticDatar.G.m_event_dic.ContainsKey(eventId) ? StaticDatar.G.m_event_dic[eventId] : null;
        if (evtInfo == null)
            return true;


        return CheckPeriod(evtInfo);
    }

    /// <summary>
    /// The week list must hold 0 (any day) or a day for which ServerTime.IsWeekday returns true,
    /// and then the time of day must lie in [time[0], time[1]). With week "1,3" and time
    /// 10:00–12:00, 11:30 on a matching day passes and 12:00 fails. Non-integer tokens are skipped,
    /// and a null or empty week never opens.
    /// </summary>
    public static bool CheckPeriod(JDevent eventInfo)
    {
        bool result = false;
        if (string.IsNullOrEmpty(eventInfo.week))
            return false;

        string[] weeks = eventInfo.week.Split(',');
        for (int i = 0; i < weeks.Length; i++)
        {
            int week;
            if (int.TryParse(weeks[i], out week))
            {
                if (week != 0)
                {
                    if (Single<ServerTime>.Instance.IsWeekday(week, false))
                    {
                        result = true;
                        break;
                    }
                }
                else
                {
                    result = true;
                    break;
                }
            }
        }
        if (result)
        {
            TimeSpan beginTime = TimeSpan.Parse(eventInfo.time[0]);
            TimeSpan endTime;
            // An end that fails to parse makes the window run to the end of the day.
            if (!TimeSpan.TryParse(eventInfo.time[1], out endTime))
            {
                endTime = TimeSpan.FromDays(1);
            }
            TimeSpan serTime = ServerTime.Now.TimeOfDay;
            return serTime >= beginTime && serTime < endTime;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// A cap of 0 means unlimited. Otherwise the count stored under the id string must stay below
    /// the cap, so 2 of 3 passes and 3 of 3 fails; an absent count is 0.
    /// </summary>
    public static bool CheckChallengeTimes(int eventType)
    {
        JDevent evtInfo = StaticDatar.G.m_event_dic.ContainsKey(eventType) ? StaticDatar.G.m_event_dic[eventType] : null;
        if (evtInfo == null)
            return true;

        JDevent eventInfo = StaticDatar.G.m_event_dic[eventType];
        if (MaxChallengeTimes(eventInfo) == 0)
            return true;

        int challengeTimes = GameInfo.UserInfo.record.events.ContainsKey(eventType.ToString()) ? GameInfo.UserInfo.record.events[eventType.ToString()] : 0;
        int maxTimes = MaxChallengeTimes(eventInfo);

        return challengeTimes < maxTimes;
    }

    /// <summary>
    /// Returns [used, max] for one event.
    /// </summary>
    public static List<int> ChallengeTimes(JDevent eventInfo)
    {
        string eventId = eventInfo.id.ToString();
        int challengeTimes = GameInfo.UserInfo.record.events.ContainsKey(eventId) ? GameInfo.UserInfo.record.events[eventId] : 0;
        int maxTimes = MaxChallengeTimes(eventInfo);

        List<int> result = new List<int>() { challengeTimes, maxTimes };
        return result;
    }

    public static int MaxChallengeTimes(JDevent eventInfo)
    {   // 宝藏挑战是等同与VIP特权的
        int result = 0;
        // Ids 1 and 2 ignore dnum and use the current VIP level's BaoZang value.
        if (eventInfo.id == 2 || eventInfo.id == 1)
        {
            result = VipHelper.CurVipInfo.BaoZang;
        }
        else
        {
            result = eventInfo.dnum;
        }
        return result;
    }

    // 活动统计用
    public static AdvEventRecord LastState
    {
        get { return mLastState; }
    }

    /// <summary>
    /// Returns the cache at once. A pending refresh also sends a request whose reply lands later in
    /// RecordResponse, so fresh data reaches callers only through the AdvEventRecordUpdate event.
    /// </summary>
    public static AdvEventRecord GetAdvEventRecord()
    {
        if (mShouldRefresh)
        {
            NetworkArgument args = new NetworkArgument();
            args.AddParam("$id", GameInfo.Cookie);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADV_EVENT_DATA, args, RecordResponse);
        }
        return mLastState;
    }

    /// <summary>
    /// Forces a new request, but the value returned is still the old cache.
    /// </summary>
    public static AdvEventRecord RefreshAdvEventRecord()
    {
        mShouldRefresh = true;
        return GetAdvEventRecord();
    }

    private static void RecordResponse(uint id, object msg)
    {
        mShouldRefresh = false;
        AdvEventRecordMsg retMsg = msg as AdvEventRecordMsg;
        mLastState = retMsg.data ?? new AdvEventRecord();
        Single<EventManager>.Instance.SendEvent("AdvEventRecordUpdate");
    }

    #region LINQ to AdvEvent
    /// <summary>
    /// Returns the lowest ulv the player has not reached, or 0 when none blocks; at level 10 with
    /// ulvs 5, 20 and 15 it returns 15.
    /// </summary>
    public static int MinLimitLv(this List<JDevent> evtInfoList)
    {
        int minLv = int.MaxValue;
        foreach (var item in evtInfoList)
        {
            if (GameInfo.UserInfo.Level < item.ulv && item.ulv < minLv)
            {
                minLv = item.ulv;
            }
        }
        return minLv == int.MaxValue ? 0 : minLv;
    }

    /// <summary>
    /// Returns MinValue when the list is empty or any event is open now; otherwise returns the
    /// earliest upcoming start over all closed events' listed days.
    /// </summary>
    public static DateTime NextOpenTime(this List<JDevent> evtInfoList)
    {
        DateTime result = DateTime.MinValue;
        List<JDevent> dayLimitEvts = new List<JDevent>();
        // 找出当前不在开放时段的活动
        foreach (var item in evtInfoList)
        {
            if (!CheckPeriod(item))
                dayLimitEvts.Add(item);
            else
                return result;        // 任意一个活动处于开放时段时，则没有时间限制
        }

        // 找出最接近当前的时间
        if (dayLimitEvts.Count > 0)
        {
            TimeSpan nextTime = TimeSpan.MaxValue;
            TimeSpan dayTimeSpan = TimeSpan.FromDays(1);
            foreach (var evtInfo in dayLimitEvts)
            {
                string[] weeks = evtInfo.week.Split(',');
                for (int i = 0; i < weeks.Length; i++)
                {
                    int week;
                    if (int.TryParse(weeks[i], out week))
                    {
                        TimeSpan evtBegin = TimeSpan.Parse(evtInfo.time[0]);
                        DateTime result2 = ServerTime.Now.Date;

                        if (week != 0)
                        {
                            // Config days run 1–7 with 7 for Sunday, and are mapped onto
                            // DayOfWeek, where Sunday is 0.
                            if (week == 7)
                                week = 0;

                            // On a Wednesday (3), week 5 adds 2 days and week 2 adds 2 - 3 + 7 =
                            // 6. Week 3 stays today unless its start has already passed, in which
                            // case 7 days are added.
                            if (week > (int)ServerTime.Now.DayOfWeek)
                            {
                                int day = week - (int)ServerTime.Now.DayOfWeek;
                                result2 = result2 + TimeSpan.FromDays(day);
                            }
                            else if (week < (int)ServerTime.Now.DayOfWeek || evtBegin < ServerTime.Now.TimeOfDay)
                            {
                                result2 = result2 + TimeSpan.FromDays(week - (int)ServerTime.Now.DayOfWeek + 7);
                            }
                        }
                        else if (evtBegin < ServerTime.Now.TimeOfDay)
                        {
                            result2 = result2 + dayTimeSpan;
                        }
                        result2 += evtBegin;
                        TimeSpan timeSpan = result2 - ServerTime.Now;
                        if (timeSpan < nextTime)
                        {
                            nextTime = timeSpan;
                        }
                    }
                }
            }
            return ServerTime.Now + nextTime;
        }

        return result;
    }

    /// <summary>
    /// Sums only the events open now: open events at 1/3 and 2/2 give [3, 5].
    /// </summary>
    public static List<int> ChallengeTimes(this List<JDevent> evtInfoList)
    {
        List<int> result = new List<int>() { 0, 0 };
        foreach (var item in evtInfoList)
        {
            if (CheckPeriod(item))
            {
                List<int> tmpTimes = ChallengeTimes(item);
                result[0] += tmpTimes[0];
                result[1] += tmpTimes[1];
            }
        }
        return result;
    }

    /// <summary>
    /// Missing ids become new empty JDevents through GetElement. Each gate that both blocks and is
    /// selected in showLimitType shows its own popup, so several popups can appear. A false result
    /// means at least one shown gate blocked.
    /// </summary>
    public static bool CheckLimitAndShowHint(AdvEventLimit showLimitType, params AdvEventType[] eventTypes)
    {
        List<JDevent> evtInfoList = new List<JDevent>();
        for (int i = 0; i < eventTypes.Length; i++)
        {
            evtInfoList.Add(StaticDatar.G.m_event_dic.GetElement((int)eventTypes[i]));
        }

        bool canOpen = true;
        // 等级限制
        int minLv = evtInfoList.MinLimitLv();
        bool lvLimit = minLv > 0;
        // 时间限制
        DateTime nextOpenTime = evtInfoList.NextOpenTime();
        bool timeLimit = nextOpenTime != DateTime.MinValue;
        // 次数限制
        List<int> challengeTimes = evtInfoList.ChallengeTimes();
        // Blocks only when a cap exists and all open challenges are used: [5, 5] blocks, while [3,
        // 5] and [0, 0] do not.
        bool timesLimit = challengeTimes[1] > 0 && challengeTimes[0] == challengeTimes[1];

        if ((showLimitType & AdvEventLimit.Level) > 0 && lvLimit)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get("AdvEventLvLimitHint"));
            canOpen = false;
        }

        if ((showLimitType & AdvEventLimit.Period) > 0 && timeLimit)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get("AdvEventPeriodLimitHint"));
            canOpen = false;
        }

        if ((showLimitType & AdvEventLimit.ChallengeTimes) > 0 && timesLimit)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get("AdvEventChallengeTimesLimitHint"));
            canOpen = false;
        }

        return canOpen;
    }
    #endregion

    /// <summary>
    /// Makes an entry that is open every day, all day, from level 1 with no challenge cap, under id
    /// int.MaxValue.
    /// </summary>
    public static void Initialize(this JDevent eventData)
    {
        eventData.id = int.MaxValue;
        eventData.ulv = 1;
        eventData.week = "0";
        eventData.dnum = 0;
        eventData.time = new List<string>();
        eventData.time.Add("00:00:00");
        eventData.time.Add("24:00:00");
    }
}
