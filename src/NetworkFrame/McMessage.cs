/*
 * Records parsed from message-center events: invitations taken from chat, friend updates and mail
 * rows.
 */
using System.Collections.Generic;
namespace NetworkFrame
{
    /// <summary>
    /// Filled in MessageCenter.OnChat. key and name come from the '@'-split args, and fb comes from
    /// the message text; dividing fb by 1000000 gives the room type.
    /// </summary>
    public class RaidReq
    {
        public string key;
        public int fb;
        public string uid;
        public int lv;
        public string name;
    }

    public class FriendSimpleData
    {
        public string uid;
        public int favor;
        public long type;
        public string from;
        public int star;
        public string mail;
        public string name;
        public int fight;
        public string club;
        public long time;
        public int sNum;
        public long online;
        public string img;
        public string frame;
        public string medal;
        public int nameplateFrame;
        public int nameplateObj;
    }

    public class MailRowData
    {
        public int type;
        public string id;
        public long time;
        public int flag;
        public string sender;
        public string title;
        public string content;
        public string reward;
        public string _id;
        public string uid;
        public string fid;
        public string fname;
        public List<List<int>> attr;

        /// <summary>
        /// The state is the raw flag value. SetState overwrites it without checking the range.
        /// </summary>
        public int GetState()
        {
            return flag;
        }

        public void SetState(int state)
        {
            flag = state;
        }
    }
}
