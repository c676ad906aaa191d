/*
 * Keeps a clock of server time, shifted into a configured time zone, without asking the server
 * again. Init reads the zone offset and calls Sync, which stores the server moment together with
 * Unity's realtimeSinceStartup. The static Now then adds the real time elapsed since that mark to
 * the stored moment. Every conversion helper measures from baseTime, the Unix epoch set in Sync,
 * so they give meaningful results only after Sync has run. The day and weekday checks compare
 * against Now, so they follow the shifted server clock, not the device clock.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace GameCore
{
    //服务器时间管理
    public class FightServerTimer : Single<FightServerTimer>
    {
        //上次更新时,本地运行时间(s)
        float lastRealTime;

        //上次更新时,服务器时间
        DateTime lastServerTime;

        //最新的服务器时间
        DateTime curServerTime;

        //基准时刻
        DateTime baseTime;

        private int timeZone;
        private long timeZoneMils;

        /// <summary>
        /// Bounds used by FromDay, FromSecond and FromMillSecond to clamp their input into the
        /// range a TimeSpan can represent.
        /// </summary>
        static readonly double maxDay = System.TimeSpan.MaxValue.TotalDays;
        static readonly double minDay = System.TimeSpan.MinValue.TotalDays;
        static readonly double maxSecond = System.TimeSpan.MaxValue.TotalSeconds;
        static readonly double minSecond = System.TimeSpan.MinValue.TotalSeconds;
        static readonly double maxMiliS = System.TimeSpan.MaxValue.TotalMilliseconds;
        static readonly double minMiliS = System.TimeSpan.MinValue.TotalMilliseconds;


        public void Init(double serveTime)
        {
            // Falls back to 8 hours when the key is absent; int.Parse throws if the configured
            // value is not an integer.
            timeZone = StaticDatar.GetSingle().m_base_dic.ContainsKey("timeZone") ? int.Parse(StaticDatar.GetSingle().m_base_dic["timeZone"].val) : 8;
            // For the default of 8 this is 8 * 3600 * 1000 = 28,800,000 ms.
            timeZoneMils = timeZone * 3600 * 1000;

            // The zone offset is added before Sync, so every DateTime this timer builds is
            // zone-local wall-clock time, not UTC.
            Sync(serveTime + timeZone * 3600 * 1000);
        }

        public static int DayIndex
        {
            get
            {
                DateTime date = Now;
                // Packs the date as yyyymmdd digits: month 3 and day 7 contribute 307 to year *
                // 10000.
                return date.Year * 10000 + date.Month * 100 + date.Day;
            }
        }
   
        //同步服务器时间
        public void Sync(double serveTime /*服务器时间戳(ms)*/)
        {
            // Pairs the local real-time mark with the server moment; Now measures elapsed time
            // from this mark.
            lastRealTime = Time.realtimeSinceStartup;
            baseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            curServerTime = lastServerTime = baseTime.AddMilliseconds(serveTime);
        }

        public DateTime ConvertFromTimestamp(double timestamp)
        {
            return baseTime.AddMilliseconds(timestamp);
        }

        public DateTime GetFurTimeFromMs(double timestamp)
        {
            return Now.AddMilliseconds(timestamp);
        }

        public double GetFurMsFromMs(double timestamp)
        {
            DateTime now = Now.AddMilliseconds(timestamp);
            return (now - baseTime).TotalMilliseconds;
        }

        /// <summary>
        /// Returns whole seconds since the epoch, floored, while ConvertFromTimestamp takes
        /// milliseconds.
        /// </summary>
        public double ConvertToTimestamp(DateTime date)
        {
            return Math.Floor((date - baseTime).TotalSeconds);
        }
        //计算当前的服务器时间
        public static DateTime Now
        {
            get
            {
                float realTime = Time.realtimeSinceStartup;
                //距离上次同步,本地运行的时间
                float localTime = realTime - Single<FightServerTimer>.Instance.lastRealTime;

                // Example: synced at realtime 10.0 s and read at 12.5 s, this returns the synced
                // server moment plus 2.5 s.
                return Single<FightServerTimer>.Instance.lastServerTime + TimeSpan.FromSeconds(localTime);

            }
        }

        //当前时间是否位于一个时间段内
        public bool isNowValidTime(int sTime, int eTime)
        {
            // Both bounds are inclusive and are counted in seconds since baseTime.
            return Now >= FromSecond(sTime) && Now <= FromSecond(eTime);
        }

        public DateTime FromMillSecond(long milis)
        {
            // The input is clamped to the range TimeSpan can represent before converting.
            double d = milis;
            d = Math.Max(d, minMiliS);
            d = Math.Min(d, maxMiliS);
            return baseTime + TimeSpan.FromMilliseconds(d);
        }

        public DateTime FromSecond(long second)
        {
            double d = second;
            d = Math.Max(d, minSecond);
            d = Math.Min(d, maxSecond);
            return baseTime + TimeSpan.FromSeconds(d);
        }

        public DateTime FromDay(long day)
        {
            double d = day;
            d = Math.Max(d, minDay);
            d = Math.Min(d, maxDay);
            return baseTime+ TimeSpan.FromDays(d);
        }

        /// <summary>
        /// 判断是否为同一天
        /// </summary>
        public bool IsTodayByDay(long day)
        {
            DateTime d1 = FromDay(day);
            DateTime d2 = Now;
            // Compares calendar fields only, so any two moments on the same zone-local date count
            // as today.
            return d1.Year == d2.Year && d1.Month == d2.Month && d1.Day == d2.Day;
        }

        public bool IsTodayBySecond(int second)
        {
            DateTime d1 = FromSecond(second);
            DateTime d2 = Now;
            return d1.Year == d2.Year && d1.Month == d2.Month && d1.Day == d2.Day;
        }

        public bool IsWeekday(int weekday)
        {
            // DayOfWeek numbers Sunday as 0 through Saturday as 6.
            return (int) Now.DayOfWeek == weekday;
        }
        public int GetDiffDayBySecond(int second)
        {
            DateTime d1 = FromSecond(second);
            DateTime d2 = Now;
            // The cast truncates toward zero: 1.9 days ahead gives 1, and half a day in the past
            // gives 0.
            return (int)(d1-d2).TotalDays;
        }

        public int GetDiffDayByDay(int day)
        {
            DateTime d1 = FromDay(day);
            DateTime d2 = Now;
            return (int)(d1-d2).TotalDays;
        }

        public long GetTimeZoneMs()
        {
            return timeZoneMils;
        }
    }
}
