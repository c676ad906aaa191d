/*
 * Replies of mail, friends and players: mail list and mail, friend rows, search and recommend,
 * players online.
 */
using System.Collections.Generic;
using GameCore;

namespace NetworkFrame
{
    public class MailMsg : NetMsg
    {
        public MailRows data;
    }

    public class MailRows
    {
        public List<MailRowData> rows;
    }

    public class MailInfoMsg : NetMsg
    {
        public MailInfoData data;
    }

    public class MailInfoData
    {
        public string _id;
        public string title;
        public string content;
        public string fid;
        public string fname;
        public long time;
        public int stat;
        public bool savLoacal;
        public List<List<int>> attr;
    }

    public class AttachmentClaimMsg : NetMsg
    {
    }

    /// <summary>
    /// Another player as a friend sees them: the shown player plus vip, fight value, head skins and
    /// titles in use.
    /// </summary>
    public class FrinedRowData : SimpleUserDataMsg
    {
        public int vip;
        public int ap;
        public List<int> skin = new List<int>();
        public List<int> TUse = new List<int>();
    }

    public class FriendListMsg : NetMsg
    {
        public List<FriendSimpleData> data;
    }

    public class FriendListData : NetMsg
    {
        public List<FrinedRowData> data;
    }

    public class SearchFriendMsg : NetMsg
    {
        public FrinedRowData data;
    }

    public class RecommendListMsg : NetMsg
    {
        public List<FrinedRowData> data;
    }

    /// <summary>
    /// Another player as shown in the lobby and lists: who, class, level, club, wing, equipment and
    /// when last seen (online, milliseconds).
    /// </summary>
    public class SimpleUserDataMsg
    {
        public string _id;
        public string name;
        public int zhiye;
        public int lv;
        public long online;
        public int PresentTitle;
        public UnionData club;
        public WingInfo wing;
        public List<EquipData> EPos = new List<EquipData>();

        public bool isOnLine
        {
            get { return Single<GameInfo>.Instance.isOnLine(_id, online); }
        }
    }

    public class SimpleUserList : NetMsg
    {
        public List<SimpleUserDataMsg> data;
    }

    public class AnnounceData : NetMsg
    {
        public List<AnnounceInfo> data;
    }

    public class AnnounceInfo
    {
        public string name;
        public string msg;
        public string banner;
        public string jumpTarget;
    }

    public class AttachmentInfo
    {
        public string id;
        public int num;
    }
}
