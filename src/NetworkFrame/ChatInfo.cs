/*
 * One chat line as the server pushes it (channel cid, sender, text or its key in msg, extra args),
 * and the voice clip of a chat line.
 */
using System;
using System.Collections.Generic;

namespace NetworkFrame
{
    public class ChatInfo
    {
        public string id;
        public int cid;
        public int type;
        public string uid;
        public string tar;
        public string name;
        public string msg;
        public string args;
        public string time;
        public int lv;
        public int zhiye;
        public int vip;
        public int level;
        public List<int> skin;

        public DateTime timeVal
        {
            // A line that the server has not stamped yet (one being sent) reads as now.
            get { return string.IsNullOrEmpty(time) ? GameCore.ServerTime.Now : GameCore.ServerTime.Instance.ConvertFromTimestamp(double.Parse(time)); }
        }
    }

    public class MediaMsg : NetMsg
    {
        public string data;
    }
}
