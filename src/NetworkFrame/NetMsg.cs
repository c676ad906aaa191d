/*
 * The reply every request gets: code 0 for success or the server's error code, msg the error's
 * text key, time the server's clock in milliseconds, cache what the request changed in the
 * player's data. The reply classes add the request's own data.
 */
using System.Collections.Generic;

namespace NetworkFrame
{
    public class NetMsg
    {
        public int code;
        public string msg;
        public long time;
        public Transactions cache;
    }

    /// <summary>
    /// The reply of a dice roll (stage lots), read for what it changed.
    /// </summary>
    public class News : NetMsg
    {
    }

    public class IntMsg : NetMsg
    {
        public int data;
    }

    public class StringMsg : NetMsg
    {
        public string data;
    }

    public class CommonMsg : NetMsg
    {
        public string data;
    }

    public class IntListMsg : NetMsg
    {
        public List<int> data;
    }

    public class StringListMsg : NetMsg
    {
        public List<string> data;
    }

    public class TwoDimIntMsg : NetMsg
    {
        public List<List<int>> data;
    }
}
