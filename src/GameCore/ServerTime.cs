/*
 * The server's clock: Init takes the server's time in milliseconds at check-in, and Now runs on
 * from it with the local clock, in the server's time zone. Timestamps are milliseconds since
 * 1970; the int overloads take seconds. Days are indexed as yyyyMMdd, weekdays as 1 (Monday) to
 * 7 (Sunday).
 */
using System;
using UnityEngine;

namespace GameCore
{
    public class ServerTime : Single<ServerTime>
    {
        private static readonly DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Until Init, lastRealTime is 0 and lastServerTime is the device clock when the object was
        /// made. Now then runs ahead by all the seconds since startup.
        /// </summary>
        private float lastRealTime;
        private DateTime lastServerTime = DateTime.Now;
        /// <summary>
        /// This is the server's offset from UTC in milliseconds, by default 8 hours (28,800,000).
        /// </summary>
        private long timeZoneMils = 8 * 3600 * 1000L;

        public void Init(double serveTime)
        {
            // The offset comes from the base table's "timeZone" entry in whole hours, once the
            // tables are loaded, and defaults to 8. A value that is not an integer makes int.Parse
            // throw.
            timeZoneMils = (StaticDatar.IsLoaded && StaticDatar.GetSingle().m_base_dic.ContainsKey("timeZone") ? int.Parse(StaticDatar.GetSingle().m_base_dic["timeZone"].val) : 8) * 3600 * 1000L;
            lastRealTime = Time.realtimeSinceStartup;
            // Shifting by the offset makes the DateTime hold the server's wall time. For example,
            // serveTime 0 with offset 8 gives 08:00 on 1970-01-01.
            lastServerTime = baseTime.AddMilliseconds(serveTime + timeZoneMils);
        }

        public static DateTime Now
        {
            get
            {
                return Instance.lastServerTime + TimeSpan.FromSeconds(Time.realtimeSinceStartup - Instance.lastRealTime);
            }
        }

        public static long Tickets
        {
            get { return Instance.ConvertToTimestamp(Now); }
        }

        public long ConvertToTimestamp(DateTime date)
        {
            // This is the inverse of ConvertFromTimestamp. For example, 08:00 on 1970-01-01 with
            // offset 8 gives 28,800,000 - 28,800,000 = 0.
            return (long)(date - baseTime).TotalMilliseconds - timeZoneMils;
        }

        public DateTime ConvertFromTimestamp(double timestamp)
        {
            return baseTime.AddMilliseconds(timestamp + timeZoneMils);
        }

        public DateTime FromMillSecond(long milis)
        {
            return ConvertFromTimestamp(milis);
        }

        public DateTime Parse(string time)
        {
            // The text is read as written, with no offset applied.
            return DateTime.Parse(time);
        }

        /// <summary>
        /// A clock time such as "20:30" on the server's today.
        /// </summary>
        public DateTime StringToDateTime(string time)
        {
            return Now.Date + TimeSpan.Parse(time);
        }

        public bool isNowValidTime(long sTime, long eTime)
        {
            long now = Tickets;
            // Both ends are inclusive and in milliseconds.
            return now >= sTime && now <= eTime;
        }

        public bool isNowValidTime(int sTime, int eTime)
        {
            // The multiplication is done in long, so seconds beyond the int range of milliseconds
            // do not overflow.
            return isNowValidTime(sTime * 1000L, eTime * 1000L);
        }

        public bool isNowValidTime(string sTime, string eTime)
        {
            DateTime now = Now;
            // Both times fall on the same day, so a span across midnight such as "22:00" to
            // "02:00" never matches.
            return now >= StringToDateTime(sTime) && now <= StringToDateTime(eTime);
        }

        public bool isBegin(long sTime)
        {
            return Tickets >= sTime;
        }

        public TimeSpan Countdown(DateTime time)
        {
            // The result is negative once the time has passed.
            return time - Now;
        }

        /// <summary>
        /// Time left until the given hour of the server's today.
        /// </summary>
        public TimeSpan Countdown(int hour)
        {
            // Hours of 24 or more reach into later days. For example, 25 means 01:00 tomorrow.
            return Countdown(Now.Date.AddHours(hour));
        }

        public int GetDayIndex(DateTime date, bool local = true)
        {
            // The date is used as given. For example, day 5 of month 3 in year Y gives Y*10000 +
            // 305.
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        public long GetLongDayIndex(DateTime date, bool local = true)
        {
            return (long)(date.Date - baseTime).TotalDays;
        }

        public DateTime GetDayZeroPoint(DateTime date, bool local = true)
        {
            return date.Date;
        }

        public DateTime GetDayZeroPoint(long timestamp, bool local = true)
        {
            return ConvertFromTimestamp(timestamp).Date;
        }

        public DateTime GetNextDayZeroPoint(DateTime date)
        {
            return date.Date.AddDays(1);
        }

        public DateTime GetNextDayZeroPoint(long timestamp)
        {
            return GetNextDayZeroPoint(ConvertFromTimestamp(timestamp));
        }

        /// <summary>
        /// Whole days from the given time (seconds since 1970) to now.
        /// </summary>
        public int BeforeDaysBySecond(int second, bool local = true)
        {
            // The result is negative for times after today.
            return (int)(Now.Date - ConvertFromTimestamp(second * 1000L).Date).TotalDays;
        }

        public DayOfWeek GetDayOfWeek(DateTime date)
        {
            return date.DayOfWeek;
        }

        public int WeekDayToIndex(DayOfWeek day)
        {
            // DayOfWeek has Sunday as 0, which is remapped to 7. Monday to Saturday keep 1 to 6.
            return day == DayOfWeek.Sunday ? 7 : (int)day;
        }

        public bool IsWeekday(int weekday, bool local = true)
        {
            return WeekDayToIndex(Now.DayOfWeek) == weekday;
        }

        /// <summary>
        /// True when the date's weekday is one of a comma-separated list such as "1,3,5".
        /// </summary>
        public bool IsWeekday(string weekdays, DateTime date, bool local = true)
        {
            foreach (string day in weekdays.Split(','))
            {
                int weekday;
                // Entries that do not parse are skipped, so an empty list is false.
                if (int.TryParse(day, out weekday) && WeekDayToIndex(date.DayOfWeek) == weekday)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsWeekday(string weekdays, bool local = true)
        {
            return IsWeekday(weekdays, Now, local);
        }

        public void SetAlarmClock(string name, DateTime time, Action callback)
        {
            // The alarm is a StaticWait, so it counts real time and survives TimerMgr.Clear. A new
            // alarm under the same name replaces the old one, and a time already past gives a
            // negative delay that fires on the next update.
            Single<TimerMgr>.Instance.StaticWait(name, (float)Countdown(time).TotalSeconds, delegate { callback(); });
        }
    }
}
