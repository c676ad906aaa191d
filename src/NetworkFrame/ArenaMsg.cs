/*
 * Replies of the arenas, rankings, rooms and battle reports: rankings (challengers), arena state,
 * the offline arena, team rooms, and the report at a battle's end.
 */
using System.Collections.Generic;

namespace NetworkFrame
{
    /// <summary>
    /// One listed player: wing is a single WingInfo, EPos a list of EquipData, and sort and val are
    /// ints.
    /// </summary>
    public class ChallengerInfo
    {
        public string uid;
        public string name;
        public int zhiye;
        public int lv;
        public int vip;
        public int ap;
        public int sort;
        public int val;
        public string icon;
        public string club;
        public WingInfo wing;
        /// <summary>
        /// skin and EPos start as empty lists on construction, while wing starts null.
        /// </summary>
        public List<int> skin = new List<int>();
        public List<EquipData> EPos = new List<EquipData>();
    }

    public class ChallengersInfo
    {
        /// <summary>
        /// Starts at -1 rather than 0, so an unset value differs from a zero.
        /// </summary>
        public int sort = -1;
        public List<ChallengerInfo> rows = new List<ChallengerInfo>();
    }

    public class ChallengersMsg : NetMsg
    {
        /// <summary>
        /// The list and its sort arrive wrapped in one ChallengersInfo.
        /// </summary>
        public ChallengersInfo data;
    }

    public class ArenaMsgInfoRoot : NetMsg
    {
        public ArenaMsgInfo data;
    }

    public class ArenaMsgInfo
    {
        /// <summary>
        /// B11 and B33 each hold one ArenaRank, a rank and score pair.
        /// </summary>
        public ArenaRank B11;
        public ArenaRank B33;
        public int num;
        public int reward;
        /// <summary>
        /// time is a long, so values past int's range still fit.
        /// </summary>
        public long time;
    }

    public class ArenaRank
    {
        public int rank;
        public int score;
    }

    public class ArenaMsgReportPlayer
    {
        public string uid;
        public int rate;
        public int result;
    }

    public class ArenaMsgReport
    {
        public int stat;
        /// <summary>
        /// A list of teams, each a list of players with a uid, a rate and a result.
        /// </summary>
        public List<List<ArenaMsgReportPlayer>> team;
    }

    public class ArenaMsgReportRoot : NetMsg
    {
        public ArenaMsgReport data;
    }

    /// <summary>
    /// Carries the same ArenaMsgReport payload as ArenaMsgReportRoot under a separate message
    /// class.
    /// </summary>
    public class ClubPointMsgReportRoot : NetMsg
    {
        public ArenaMsgReport data;
    }

    public class ZhanChangReportRoot : NetMsg
    {
        /// <summary>
        /// The whole payload is one bare int, not an object.
        /// </summary>
        public int data;
    }

    public class OfflinePvpState
    {
        public int baseSort;
        public int targetSort;
        public int zhiyeSort;
        public List<ChallengerInfo> player = new List<ChallengerInfo>();
        public List<OfflinePvpFightLogInfo> logs = new List<OfflinePvpFightLogInfo>();

        /// <summary>
        /// True when player is null or has no entries; logs are not checked, so a state with logs
        /// but no players still counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return player == null || player.Count == 0; }
        }
    }

    public class OfflinePvpFightLogInfo
    {
        public string uid;
        public string name;
        public int zhiye;
        public int lv;
        public int win;
        public long time;
        /// <summary>
        /// sort is a list of ints per log entry, not a single position.
        /// </summary>
        public List<int> sort;
    }

    public class OfflinePvpStateMsg : NetMsg
    {
        public OfflinePvpState data;
    }

    /// <summary>
    /// Adds no fields to NetMsg; only the class itself tells this reply apart.
    /// </summary>
    public class OfflinePvpResultMsg : NetMsg
    {
    }

    public class RoomInfo
    {
        /// <summary>
        /// _id and room are separate string fields, and owner is one RoomOwner object.
        /// </summary>
        public string _id;
        public int gkid;
        public int num;
        public int type;
        public RoomOwner owner;
        public string room;
        public long time;
    }

    /// <summary>
    /// The player who opened a team room, as the room board shows them.
    /// </summary>
    public class RoomOwner
    {
        public string name;
        public int zhiye;
        public int lv;
        public int vip;
        public List<int> skin = new List<int>();
    }

    public class RoomMsg : NetMsg
    {
        /// <summary>
        /// The rooms arrive wrapped in RoomRows, whose rows list is not initialized here and starts
        /// null.
        /// </summary>
        public RoomRows data;
    }

    public class RoomRows
    {
        public List<RoomInfo> rows;
    }

    public class WorldBossRank
    {
        public string uid;
        public string name;
        public int lv;
        public int sort;
        public int val;
    }

    public class WorldBossBegin : NetMsg
    {
        /// <summary>
        /// Its payload is a WorldBossRecord, unlike WorldBossData's WorldBossInfo.
        /// </summary>
        public WorldBossRecord data;
    }

    public class WorldBossData : NetMsg
    {
        public WorldBossInfo data;
    }

    public class WorldBossInfo
    {
        public int boss;
        public int boss_lv;
        /// <summary>
        /// my is a single WorldBossRank, while top is a list of them.
        /// </summary>
        public WorldBossRank my;
        public List<WorldBossRank> top;
    }

    public class WorldBossResult : NetMsg
    {
        /// <summary>
        /// The whole payload is one bare long.
        /// </summary>
        public long data;
    }
}
