/*
 * Replies of the game's features: stages (risk), valkyrja draws, shop and gifts, equipment and
 * runes, talents and ambits, tasks, events, activities and the world boss.
 */
using System.Collections.Generic;

namespace NetworkFrame
{
    /// <summary>
    /// Reply shapes for the game's features. Each class that derives from NetMsg adds a data field
    /// holding that request's payload, and NetworkHandler reads a successful reply into whichever
    /// class the command names, so each field's name and type must match the JSON key and value the
    /// server sends. The remaining classes are the shapes nested inside those payloads. Collections
    /// with an initializer start empty, while those without one stay null unless the reply fills
    /// them, so readers check them first.
    /// </summary>
    public class RiskMsgGetInfo : NetMsg
    {
        public RiskMsgInfo data;
    }

    public class RiskMsgInfo
    {
        /// <summary>
        /// Starts empty rather than null, so code can walk it even when nothing has been filled in.
        /// </summary>
        public List<Stage> stage = new List<Stage>();
        public RiskStory story = new RiskStory();
        public int Star;
    }

    public class Stage
    {
        public int k;
        public int v;
    }

    public class RiskStory
    {
        public int star;
        public List<int> award = new List<int>();
    }

    public class RiskMsgChanllenge : NetMsg
    {
        public RiskChallenge data;
    }

    public class RiskChallenge
    {
        public int goblin;
    }

    public class RiskMsgStageFast : NetMsg
    {
        /// <summary>
        /// A list of rewards, unlike RiskMsgFinish, which carries a single RiskFastReward of the
        /// same shape.
        /// </summary>
        public List<RiskFastReward> data;
    }

    public class RiskFastReward
    {
        public int exp;
        public int gb;
        /// <summary>
        /// item and boss start empty; lots and goblin below have no initializer and are null unless
        /// the reply sets them.
        /// </summary>
        public List<List<int>> item = new List<List<int>>();
        public List<List<int>> boss = new List<List<int>>();
        public List<List<int>> lots;
        public List<List<int>> goblin;
    }

    public class RiskMsgFinish : NetMsg
    {
        public RiskFastReward data;
    }

    /// <summary>
    /// A plain string-to-int map; the class adds no members, so it is read and used as any
    /// dictionary.
    /// </summary>
    public class AdvEventRecord : Dictionary<string, int>
    {
    }

    public class AdvEventRecordMsg : NetMsg
    {
        public AdvEventRecord data;
    }

    public class JDMsg : NetMsg
    {
        public JDRecord data;
    }

    /// <summary>
    /// Shared by JDMsg and JDResult, whose data have this same shape.
    /// </summary>
    public class JDRecord
    {
        public List<int> jdBuff;
        public int jdNum;
        public List<int> jdOgre;
    }

    public class JDPlayerMsg : NetMsg
    {
        public List<int> data;
    }

    public class JDResult : NetMsg
    {
        public JDRecord data;
    }

    public class DrawCardMsg : NetMsg
    {
        public DrawCardData data;
    }

    public class DrawCardData
    {
        public bool free;
        public double time;
        public List<DrawItem> reward;
    }

    public class BuyResult : NetMsg
    {
        public List<BuyItem> data;
    }

    public class GiftData : NetMsg
    {
        public List<GiftDataItem> data;
    }

    public class GiftDataItem
    {
        public string _id;
        public string name;
        public string icon;
        public int CType;
        public int price;
        public int quality;
        public int show;
        public int sort;
        public int stat;
        public int LDay;
        public int LLv;
        public int LTot;
        public int LVip;
        public long STime;
        public long ETime;
        /// <summary>
        /// Kept as one string here, not parsed into ids and counts.
        /// </summary>
        public string item;
    }

    public class ItemInfo
    {
        public int id;
        public int num;
    }

    public class PayDayAwardMsg : NetMsg
    {
        public List<ItemInfo> data;
    }

    public class TimeGiftMsg : NetMsg
    {
        public TimeGiftInfo data;
    }

    public class TimeGiftInfo
    {
        public int id;
        public int use;
        public int chargeItem;
        public List<ItemInfo> item;
    }

    public class TuranTableMsg : NetMsg
    {
        public List<int> data;
    }

    public class DynamicDataMsg : NetMsg
    {
        public List<DynamicInfo> data;
    }

    /// <summary>
    /// Besides its own fields it takes every member of JDrewardTable, so one object holds both sets
    /// of values.
    /// </summary>
    public class DynamicInfo : JDrewardTable
    {
        public string _id;
        public int AType;
        public string AKey;
        public int AVal;
        public long STime;
        public long ETime;
        public int skin;
        public string usricon;
        public string usrtext;
        public string usrtips;
        /// <summary>
        /// Both maps start empty, and their keys are strings as JSON object keys are.
        /// </summary>
        public Dictionary<string, DynItem> item = new Dictionary<string, DynItem>();
        public Dictionary<string, int> _val = new Dictionary<string, int>();
    }

    /// <summary>
    /// Every value but Dis is a string, so callers parse val, add, sub and num themselves.
    /// </summary>
    public class DynItem
    {
        public string id;
        public string val;
        public string add;
        public string sub;
        public string num;
        public int Dis;
    }

    public class EquipMsg : NetMsg
    {
        public EquipData data;
    }

    public class EquipRandAttrMsg : NetMsg
    {
        public EquipRandAttrState data;
    }

    public class EquipRandAttrState
    {
        public string equipId;
        public int attrId;

        /// <summary>
        /// True for a null and for an empty equipId alike; attrId plays no part.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(equipId); }
        }

        /// <summary>
        /// Leaves the object in the state IsEmpty reports true for, with attrId back at 0, so the
        /// same instance can be reused.
        /// </summary>
        public void Clear()
        {
            equipId = null;
            attrId = 0;
        }
    }

    public class EnchantMsg : NetMsg
    {
        public EnchantResult data;
    }

    public class EnchantResult
    {
        public int rand;
        public List<List<int>> enchant;
    }

    public class RuneMsg : NetMsg
    {
        public RuneData data;
    }

    public class TalentMsg : NetMsg
    {
        public List<int> data;
    }

    public class AmbitMsg : NetMsg
    {
        public List<int> data;
    }

    public class TaskData : NetMsg
    {
        public Dictionary<string, TaskInfo> data;
    }

    public class SignMsg : NetMsg
    {
        public List<AwardItem> data;
    }

    public class RewardData : NetMsg
    {
        public RewardInfo data;
    }

    public class FBInviteData : NetMsg
    {
        public FBInviteNum data;
    }

    public class FBInviteNum
    {
        public int num;
        public List<int> rewardLv;
    }

    /// <summary>
    /// Carries only the NetMsg fields: code, msg, time and cache.
    /// </summary>
    public class DayTaskData : NetMsg
    {
    }

    public class BasePlayerInfo
    {
    }

    /// <summary>
    /// One purchase of a buy: what it cost (c), the multiple it won (p) and what it gave (v).
    /// </summary>
    public class BuyItem
    {
        public int c;
        public int p;
        public int v;
    }

    /// <summary>
    /// What the player has received of an activity's extra rewards, by reward id.
    /// </summary>
    public class ActivityInfo
    {
        /// <summary>
        /// Starts empty, so a lookup of an id the player has not received needs TryGetValue or
        /// ContainsKey rather than the indexer, which throws on a missing key.
        /// </summary>
        public Dictionary<string, int> val = new Dictionary<string, int>();
    }
}
