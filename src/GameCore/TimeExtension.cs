using System;

namespace GameCore
{
    /// <summary>
    /// Countdowns and times as the pages show them. Digital is "01:02:03"; Localized spells the
    /// units out with the text tables' words ("1 Hour 2 Minute"). ToStringHour counts the whole
    /// span in hours (26:00:00 for a day and two hours), ToStringMinute in minutes; the WithoutS
    /// forms leave the seconds out.
    /// </summary>
    public static class TimeExtension
    {
        public static string ToString(this TimeSpan span, TimeFormatType type)
        {
            return Format(span.Days, span.Hours, span.Minutes, span.Seconds, true, type);
        }

        public static string ToStringWithoutS(this TimeSpan span, TimeFormatType type)
        {
            return Format(span.Days, span.Hours, span.Minutes, -1, true, type);
        }

        public static string ToStringHour(this TimeSpan span, TimeFormatType type = TimeFormatType.Digital)
        {
            return Format(0, (int)span.TotalHours, span.Minutes, span.Seconds, true, type);
        }

        public static string ToStringHourWithoutS(this TimeSpan span, TimeFormatType type = TimeFormatType.Digital)
        {
            return Format(0, (int)span.TotalHours, span.Minutes, -1, true, type);
        }

        public static string ToStringMinute(this TimeSpan span, TimeFormatType type = TimeFormatType.Digital)
        {
            return Format(0, 0, (int)span.TotalMinutes, span.Seconds, false, type);
        }

        /// <summary>
        /// A chat line's time of day.
        /// </summary>
        public static string FormatTime(this DateTime time)
        {
            return time.ToString("HH:mm");
        }

        /// <summary>
        /// A chat line's date and time.
        /// </summary>
        public static string FormatDate(this DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// seconds below 0 leaves them out; days only show when there are any.
        /// </summary>
        static string Format(int days, int hours, int minutes, int seconds, bool withHours, TimeFormatType type)
        {
            days = Math.Max(0, days);
            hours = Math.Max(0, hours);
            minutes = Math.Max(0, minutes);
            if (type == TimeFormatType.Localized)
            {
                string text = string.Empty;
                if (days > 0)
                {
                    text += days + Localization.Get("Day") + " ";
                }
                if (withHours && (hours > 0 || days > 0))
                {
                    text += hours + Localization.Get("Hour") + " ";
                }
                text += minutes + Localization.Get("Minute");
                if (seconds >= 0)
                {
                    text += " " + seconds + Localization.Get("Second");
                }
                return text;
            }
            string digital = withHours ? string.Format("{0:00}:{1:00}", hours, minutes) : string.Format("{0:00}", minutes);
            if (seconds >= 0)
            {
                digital += string.Format(":{0:00}", Math.Max(0, seconds));
            }
            return days > 0 ? days + ":" + digital : digital;
        }
    }
}
