/*
 * The message center's events: what it sends (McMessage: event name and body) and the bodies of
 * the pushed events it reads.
 */
namespace NetworkFrame
{
    public class McMessage
    {
        public string name;
        public object json;
    }

    public class McMsgLogin
    {
        public string uid;
        public string name;
        public int club;
        public string token;
    }

    public class McMsgLogout
    {
        public string uid;
        public string name;
        public int club;
    }

    public class McMsgError
    {
        public int code;
        public string msg;
    }

    public class McMsgUnion
    {
        public string act;
        public int id;
        public string uid;
        public string name;
        public string clubName;
        public int val;
    }

    public class McMsgPayment
    {
        public string orderid;
    }

    public class McMsgUnOnline
    {
        public string uid;
    }

    public class McMsgGroup
    {
        public string type;
        public string act;
        public string id;
    }
}
