/*
 * The player's data as the server sends it at check-in and in transactions: the plain values
 * (name, lv, gold...) are the dictionary's entries, read by name; lists and tables have fields.
 */
using System.Collections.Generic;
using System.Reflection;

namespace NetworkFrame
{
    /// <summary>
    /// Player data held both as string-keyed dictionary entries and as named fields. GetElement
    /// reads only the entries, while lists and tables are reached through the fields.
    /// UserDataRecord keeps the same split for daily counters and reaches int fields and entries
    /// alike by name through reflection, so a counter can be read or written without knowing which
    /// of the two holds it. WorldBossRecord, WeekRecord and UserSetting are nested shapes.
    /// </summary>
    public class UserDataMsg : Dictionary<string, object>
    {
        public string guide;
        /// <summary>
        /// item starts empty; the other collection fields have no initializer and are null unless
        /// filled.
        /// </summary>
        public Dictionary<string, int> item = new Dictionary<string, int>();
        public List<int> talent;
        public List<int> talentPos;
        public List<int> TUse;
        public List<int> PUse;
        public List<int> SPos;
        public List<int> GPos;
        public List<int> ambit;
        public List<int> skin;
        public List<int> step;
        public List<int> arenaKing;
        public List<int> fundlog;
        public List<EquipData> EPos;
        public List<RuneData> RPos;
        public List<List<int>> enchant;
        public List<List<int>> attr;
        public Dictionary<string, int> skill;
        public Dictionary<string, long> payment;
        public Dictionary<string, long> payweal;
        public Dictionary<string, double> title;
        public Dictionary<string, int> element;
        public Dictionary<string, int> honorAttr;
        public Dictionary<string, double> freeDraw;
        public Dictionary<string, EquipData> equip;
        public Dictionary<string, RuneData> rune;
        public Dictionary<string, int> soul;
        public Dictionary<string, long> achieve;
        public Dictionary<string, StoryData> story;
        public Dictionary<string, List<int>> raid;
        public Dictionary<string, TaskInfo> task;
        public Dictionary<string, ValkyrjaInfo> pet;
        public UserDataRecord record;
        public WeekRecord weekly;
        public WingInfo wing;
        public UnionData club;
        public Dictionary<string, int> reward;
        public UserSetting setting;
        public int pve_robot;
        public List<int> pve_robot_gkid;
        public int pvp_robot_rank_high;
        public int pvp_robot_rank_low;
        public long pvp_robot_time;

        /// <summary>
        /// The plain value under key, or null when the player has none.
        /// </summary>
        public object GetElement(string key)
        {
            object value;
            // Null both for a missing key and for a key stored with a null value; named fields
            // such as item are never looked at.
            return TryGetValue(key, out value) ? value : null;
        }
    }

    /// <summary>
    /// Today's counters: the named ones are fields, any other counter is an entry; HasKey, GetVal
    /// and SetVal reach both.
    /// </summary>
    public class UserDataRecord : Dictionary<string, int>
    {
        public int time;
        public int buygold;
        public int buyladder;
        public int buypower;
        public int dayladder;
        public int dayClubTask;
        public int dayOnlineAward;
        public int dayVipExp;
        public int payDayAward;
        public int vipDayAward;
        public int randAttr;
        public int jdBox;
        public int jdNum;
        public List<int> jdBuff = new List<int>();
        public List<int> jdOgre = new List<int>();
        public List<List<int>> stage = new List<List<int>>();
        public List<string> dayClubList = new List<string>();
        public List<int> dayClubTaskList = new List<int>();
        public List<int> dayCLubTaskReward = new List<int>();
        public Dictionary<string, int> dayClubRaid = new Dictionary<string, int>();
        public Dictionary<string, int> clubArenaReward = new Dictionary<string, int>();
        public Dictionary<string, int> dayTaskLog = new Dictionary<string, int>();
        public Dictionary<string, int> events = new Dictionary<string, int>();
        public Dictionary<string, int> freeDraw = new Dictionary<string, int>();
        public Dictionary<string, int> market = new Dictionary<string, int>();
        public Dictionary<string, int> payweal = new Dictionary<string, int>();
        public Dictionary<string, int> shop = new Dictionary<string, int>();
        public WorldBossRecord worldBoss = new WorldBossRecord();

        /// <summary>
        /// Only a public int field counts as a named counter, and it is reported present even when
        /// it is 0. A list or dictionary field such as jdBuff falls through to the entries.
        /// </summary>
        public bool HasKey(string key)
        {
            FieldInfo field = GetType().GetField(key);
            return (field != null && field.FieldType == typeof(int)) || ContainsKey(key);
        }

        public int GetVal(string key)
        {
            // GetField matches the name exactly, so case matters: buygold reads the field, but
            // BuyGold looks among the entries.
            FieldInfo field = GetType().GetField(key);
            if (field != null && field.FieldType == typeof(int))
            {
                return (int)field.GetValue(this);
            }
            int val;
            // A key found in neither place reads as 0, the same as a counter at 0.
            return TryGetValue(key, out val) ? val : 0;
        }

        /// <summary>
        /// Adds another day's counters to these: each named count and each entry.
        /// </summary>
        public void AddRecord(UserDataRecord record)
        {
            // Only public int fields are summed, so lists, dictionaries and worldBoss are left as
            // they are, and time keeps this record's value; record must not be null.
            foreach (FieldInfo field in GetType().GetFields())
            {
                if (field.FieldType == typeof(int) && field.Name != "time")
                {
                    field.SetValue(this, (int)field.GetValue(this) + (int)field.GetValue(record));
                }
            }
            foreach (KeyValuePair<string, int> kv in record)
            {
                // Entries go through GetVal and SetVal, so an entry keyed by an int field's name
                // is added to that field. Example: buygold 2 here and 3 in record gives 5, and an
                // entry x of 4 in record with none here gives 4.
                SetVal(kv.Key, GetVal(kv.Key) + kv.Value);
            }
        }

        public void SetVal(string key, int val)
        {
            // Same rule as GetVal: a public int field with this name takes the value, and any
            // other key becomes or replaces an entry.
            FieldInfo field = GetType().GetField(key);
            if (field != null && field.FieldType == typeof(int))
            {
                field.SetValue(this, val);
            }
            else
            {
                this[key] = val;
            }
        }
    }

    public class WorldBossRecord
    {
        public int id;
        public int buff;
        public int reborn;
        public long time;
    }

    public class WeekRecord : Dictionary<string, int>
    {
        /// <summary>
        /// The dictionary entries and this field are separate, so a key in one is not found in the
        /// other.
        /// </summary>
        public Dictionary<string, int> weekTaskLog = new Dictionary<string, int>();
    }

    public class UserSetting
    {
        public int hat;
    }
}
