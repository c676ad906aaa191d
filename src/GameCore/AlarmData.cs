/*
 * Plain data holder: an id, callback, date and on-time flag.
 */
using System;

namespace GameCore
{
    public class AlarmData
    {
        public String id;
        public CallBack cb;
        public DateTime date;
        public bool isOntime;
    }
}
