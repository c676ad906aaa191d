/*
 * Builds the game's reminder records when the app goes to the background, then turns them into
 * scheduled phone notifications. On pause, GenNotificationAndSchedule first cancels every event
 * named in the FilterNotification config. It then writes boss, free stamina, custom and full
 * stamina records through the inherited AddLocalNotificationEvent, and the base class schedules
 * everything stored. On resume the full stamina record is dropped and the rest are rescheduled.
 * Every generator returns early until static data is loaded, or when the player has switched
 * reminders off.
 */
using UnityEngine;
using GameCore;
using System;
using System.Collections.Generic;
using System.Linq;

public class HOSLocalNotificationTaskManager : LocalNotificationTaskManager
{

    /// <summary>
    /// Filled by the first use of Instance from the component on the object named GameCore; it is
    /// kept after that.
    /// </summary>
    static HOSLocalNotificationTaskManager _instance = null;
    /// <summary>
    /// Player switch checked by every generator; false makes them all return without writing a
    /// record.
    /// </summary>
    private bool _isUserEnable = true;
    public bool IsUserEnable
    {
        get { return _isUserEnable; }
        set
        {
            _isUserEnable = value;
        }
    }
    public static HOSLocalNotificationTaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("GameCore").GetComponent<HOSLocalNotificationTaskManager>();
                // Set to true on the first lookup, so any value given before Instance was first
                // read is overwritten.
                _instance.IsUserEnable = true;
            }

            return _instance;
        }
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and with false when it comes
    /// back.
    /// </summary>
    void OnApplicationPause(bool pause)
    {

        if (pause)
        {
            // Records are written and scheduled only at the moment of leaving, so every delay is
            // measured from the server time at that moment.
            GenNotificationAndSchedule();
        }
        else
        {
            //清除更体力充满通知
            CancelNotification("FullPower");
            //如果从暂停恢复都作，就重新安排消息
            ScheduleLocalNotifications();
        }
    }

    void GenBossNotification()
    {
        
        if (!IsUserEnable || !StaticDatar.IsLoaded || isFilter("Boss"))
        {
            return;
        }
        // Events 9 through 22 are the candidates. When none opens, NextOpenTime returns
        // DateTime.MinValue and no boss reminder is written.
        List<JDevent> jdEvents = new List<JDevent>();
        for (int id = 9; id <= 22; id++)
        {
            jdEvents.Add(StaticDatar.G.m_event_dic.GetElement(id));
        }
        DateTime nextTime = AdvEventHelper.NextOpenTime(jdEvents);
        if (nextTime != DateTime.MinValue)
        {
            // Fires five minutes before opening, but never sooner than 10 seconds. An event 1 hour
            // away gives 3600 - 300 = 3300 s; one 2 minutes away gives 120 - 300, which is raised
            // to 10.
            int seconds = Math.Max(10, (int)(nextTime - CurrentServerTime).TotalSeconds - 5 * 60);

            AddLocalNotificationEvent(2, "Boss",
                LocalNotificationType.TypeExclusiveAndReplaceable, Localization.Get("BossNotificationMsg"),
                Localization.Get("BossNotificationTitle"), Localization.Get("BossNotificationMsg"),
               seconds, false);
        }


    }
    void GenFreePowerNotification()
    {
        if (!IsUserEnable || !StaticDatar.IsLoaded||isFilter("FreePower"))
        {
            return;
        }

        // Holds the first time entry, read as an hour of the day, of every online reward whose
        // items include key 10004.
        List<int> powerTime = new List<int>();

        for (int i = 0; i < StaticDatar.G.m_rewardOnline_list.Count; i++)
        {
            JDrewardOnline tmp = StaticDatar.G.m_rewardOnline_list[i];
            if (tmp.item.Any((info) => { return info.key == 10004; }))
            {
                powerTime.Add(tmp.time[0]);
            }
        }

        powerTime = powerTime.OrderBy((hour) => { return hour; }).ToList();

        DateTime closestTime = DateTime.MaxValue;

        // Each hour is placed on today's date and moved to tomorrow if it has already passed; the
        // earliest wins. At 14:30 with hours 12 and 18, 12 becomes tomorrow 12:00 and 18 stays
        // today, so the reminder is 3.5 h = 12600 s away.
        for (int t = 0; t < powerTime.Count; t++)
        {
            DateTime time = CurrentServerTime.Date + new TimeSpan(powerTime[t], 0, 0);

            if (CurrentServerTime > time)
            {
                time += new TimeSpan(24, 0, 0);
            }

            if (time < closestTime)
            {
                closestTime = time;
            }

        }

        if (closestTime == DateTime.MaxValue)
        {
            return;
        }

        AddLocalNotificationEvent(0, "FreePower",
              LocalNotificationType.TypeExclusiveAndReplaceable, Localization.Get("FreePowerMsg"),
              Localization.Get("FreePowerTitle"), Localization.Get("FreePowerMsg"),
              (int)(closestTime - CurrentServerTime).TotalSeconds, false);
    }
    public void GenFullPowerNotification()
    {
        // Unlike the other generators this one also requires GameInfo.InGame, because it reads the
        // live stamina values.
        if (!IsUserEnable || !StaticDatar.IsLoaded || !GameInfo.InGame||isFilter("FullPower"))
        {
            return;
        }



        if (GameInfo.Power < GameInfo.PowerMax)
        {
            int gapPower = GameInfo.PowerMax - GameInfo.Power;
            // Seconds needed for one stamina point; 300 unless the powerDot config sets it.
            float timeDutation = 5 * 60;
            if (StaticDatar.GetSingle().m_base_dic.ContainsKey("powerDot"))
            {
                string time = StaticDatar.GetSingle().m_base_dic["powerDot"].val;

                // powerDot is read as interval&value, meaning value points every interval minutes,
                // so "6&2" gives 6 * 60 / 2 = 180 s per point. Without exactly two parts, the
                // starting values 5 and 1 keep it at 300 s.
                string[] vals = time.Split('&');
                int interval = 5;
                float value = 1;
                if (vals.Length == 2)
                {
                    int.TryParse(vals[0], out interval);
                    float.TryParse(vals[1], out value);
                }
                timeDutation = interval * 60 / (value);
                Debug.Log("speed" +timeDutation);

            }

            // Time until stamina is full: 10 missing points at 180 s each is 1800 s. No record is
            // written when stamina is already full.
            int seconds = (int)(gapPower * timeDutation);


            AddLocalNotificationEvent(1, "FullPower",
                LocalNotificationType.TypeExclusiveAndReplaceable, Localization.Get("fullpowermsg"),
                Localization.Get("fullpowerTitle"), Localization.Get("fullpowermsg"),
               seconds, false);
        }


    }

    /// <summary>
    /// This is a substring match against the raw FilterNotification string, so any name that
    /// appears anywhere in it counts as filtered.
    /// </summary>
    public bool isFilter(string eventName)
    {
        if (StaticDatar.IsLoaded && StaticDatar.GetSingle().m_base_dic.ContainsKey("FilterNotification"))
        {

            return StaticDatar.GetSingle().m_base_dic.GetElement("FilterNotification").val.Contains(eventName);
        }

        return false;
    }

    public void GenNotificationAndSchedule()
    {
        try
        {
            // Filtered names are split on commas and cancelled first. Cancelling also deletes
            // their stored records, so a reminder saved before being filtered is not rescheduled.
            if (StaticDatar.IsLoaded && StaticDatar.GetSingle().m_base_dic.ContainsKey("FilterNotification"))
            {
                string[] events = StaticDatar.GetSingle().m_base_dic.GetElement("FilterNotification").val.Split(',');
                foreach (string e in events)
                {
                    CancelNotification(e);
                }
            }

            GenBossNotification();

            GenFreePowerNotification();

            GenCustomNotification();

            GenFullPowerNotification();

            // Scheduling comes last so that it sees every record just written. Any exception is
            // logged and skips the steps after it.
            ScheduleLocalNotifications();
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }


    }

    /// <summary>
    /// Custom entries carry their own id, type name, title and message, and each type name is
    /// checked against the filter on its own.
    /// </summary>
    void GenCustomNotification()
    {
        if (!IsUserEnable || !StaticDatar.IsLoaded)
        {
            return;
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_CustomNotification_dic.Count; i++)
        {
            var item = StaticDatar.GetSingle().m_CustomNotification_dic.ElementAt(i);

            if (isFilter(item.pusgType))
            {
                continue;
            }

            //time 小于60就按天算   现在固定上下午5点
            if (item.time > 0)
            {
                if (item.time < 60)
                {
                    // Example: time 2 gives the day start returned by GetDayZeroPoint, plus 2 days
                    // and 17 hours; the delay is that moment minus now.
                    DateTime dt = Single<ServerTime>.Instance.GetDayZeroPoint(ServerTime.Now, true).AddDays(item.time).AddHours(17);


                    AddLocalNotificationEvent(item.id, item.pusgType,
                        LocalNotificationType.TypeExclusiveAndReplaceable, item.msg,
                        item.title, item.msg,
                       (dt - ServerTime.Now).TotalSeconds, false);
                }
                else
                {
                    // Values of 60 or more are used directly as seconds from now, so 3600 fires in
                    // one hour. Values of 0 or less write nothing.
                    AddLocalNotificationEvent(item.id, item.pusgType,
                        LocalNotificationType.TypeExclusiveAndReplaceable, item.msg,
                        item.title, item.msg,
                        item.time, false);
                }
            }
        }


    }

    /// <summary>
    /// All timing here uses server time, as the base class does when it turns stored timestamps
    /// back into delays.
    /// </summary>
    private DateTime CurrentServerTime
    {
        get
        {
            return ServerTime.Now;
        }
    }

    
    /// <summary>
    /// Scheduling is done entirely by the base class.
    /// </summary>
    public override void ScheduleLocalNotifications()
    {
        base.ScheduleLocalNotifications();
    }
}
