/*
 * Replies of the club (union): its main data, members, applications, tasks, raids, auctions and
 * the club arena.
 */
using System.Collections.Generic;

namespace NetworkFrame
{
    public class UnionMainMsg : NetMsg
    {
        public UnionMainData data;
    }

    public class UnionMainData
    {
        public int id;
        public string name;
        public string icon;
        public int ap;
        public int point;
        public string news;
        public UnionBoss boss;
        public int raidRec;
        public int member;
        public Dictionary<string, RaidInfo> raid = new Dictionary<string, RaidInfo>();
    }

    /// <summary>
    /// The club's leader as the club page shows them.
    /// </summary>
    public class UnionBoss
    {
        public string uid;
        public string name;
        public int vip;
    }

    public class RaidInfo
    {
        public int gkid;
        public int hp;
    }

    /// <summary>
    /// A club member: the friend row plus the last login, whether chosen for a club task and the
    /// week's club points and raids.
    /// </summary>
    public class UnionMember : FrinedRowData
    {
        public long login;
        public int selected;
        public UnionWeekly weekly = new UnionWeekly();
    }

    public class UnionWeekly
    {
        public int clubPoint;
        public int clubRaid;
    }

    public class UnionMemberMsg : NetMsg
    {
        public UnionMemberRows data;
    }

    public class UnionMemberRows
    {
        public List<UnionMember> rows;
    }

    public class UnionMemApplyMsg : NetMsg
    {
        public List<UnionMemApplyData> data;
    }

    /// <summary>
    /// A player asking to join the club.
    /// </summary>
    public class UnionMemApplyData
    {
        public string _id;
        public string name;
        public int zhiye;
        public int lv;
        public int vip;
        public List<int> skin = new List<int>();
    }

    /// <summary>
    /// One prayer in the club's prayer log: who prayed which prayer and what it gave.
    /// </summary>
    public class PrayInfo
    {
        public string name;
        public int pray;
        public int point;
        public List<ItemInfo> item = new List<ItemInfo>();
    }

    public class PrayListMsg : NetMsg
    {
        public List<PrayInfo> data;
    }

    public class UnionQuitMsg : NetMsg
    {
        public UnionData data;
    }

    public class ClubTaskMsg : NetMsg
    {
        public ClubTaskData data;
    }

    public class ClubTaskData
    {
        public int clubTask;
        public List<int> taskList;
    }

    public class RaidOpenMsg : NetMsg
    {
        public RaidInfo data;
    }

    public class RaidResultMsg : NetMsg
    {
        public RaidResultData data;
    }

    public class RaidResultData
    {
        public RaidInfo raid;
        public List<RaidItem> loot;
    }

    public class RaidRecordMsg : NetMsg
    {
        public RaidRecordData data;
    }

    public class RaidRecordData
    {
        public RaidFirst first;
        public RaidFirst most;
    }

    /// <summary>
    /// A club's record in a raid: the first to clear it (time) or the biggest hit (dmg), with the
    /// players who did it.
    /// </summary>
    public class RaidFirst
    {
        public string name;
        public string icon;
        public long time;
        public int dmg;
        public List<UnionMember> players = new List<UnionMember>();
    }

    public class RaidItem
    {
        public string _id;
        public int item;
        public string day;
        public long time;
        public RaidAuction auction = new RaidAuction();
        public RaidDealer dealer;
    }

    public class RaidAuction
    {
        public int my;
        public int all;
    }

    public class RaidDealer
    {
        public string name;
        public int price;
    }

    public class LootMsg : NetMsg
    {
        public List<RaidItem> data;
    }

    public class LootLogMsg : NetMsg
    {
        public LootLogData data;
    }

    public class LootLogData
    {
        public int page;
        public int pages;
        public List<RaidItem> rows;
    }

    public class ClubArenaDataMsg : NetMsg
    {
        public ClubArenaData data;
    }

    public class ClubArenaData
    {
        public ClubArenaPoint data;
        public Dictionary<string, UnionRowInfo> log;
    }

    public class ClubArenaPoint
    {
        public int point;
        public int streak;
        public int reward;
    }

    public class ClubArenaSortMsg : NetMsg
    {
        public ClubPointRows data;
    }

    public class ClubPointRows
    {
        public List<ClubPointRowData> rows;
    }

    public class ClubPointRowData
    {
        public int _id;
        public string name;
        public int sort;
        public int val;
    }

    /// <summary>
    /// A club in the club list: how many members it has and who may apply (apply[0] the rule, 0
    /// open to apply and 2 closed, apply[1] the lowest level).
    /// </summary>
    public class UnionRowInfo
    {
        public int _id;
        public string name;
        public string icon;
        public int member;
        public List<int> apply = new List<int>();
    }

    public class UnionInfoMsg : NetMsg
    {
        public List<UnionRowInfo> data;
    }

    public class UnionListMsg : NetMsg
    {
        public List<UnionRowInfo> data;
    }

    public class UnionCreateMsg : NetMsg
    {
        public UnionData data;
    }

    /// <summary>
    /// An application's answer: the club when the role joined at once, else no club.
    /// </summary>
    public class ApplyCreateMsg : NetMsg
    {
        public UnionData data;
    }
}
