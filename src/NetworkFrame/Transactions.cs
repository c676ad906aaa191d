/*
 * What one request changed in the player's data, sent with the reply as its cache.
 */
using System.Collections.Generic;

namespace NetworkFrame
{
    /// <summary>
    /// Change set that a reply carries in NetMsg.cache, with fields grouped by kind of player data
    /// under _add, _sub, _set and _del names. Items are string-keyed counts, while equipment and
    /// runes come as whole objects or as ids. None of the fields starts with a value, so each is
    /// null unless the reply fills it.
    /// </summary>
    public class Transactions
    {
        public Dictionary<string, int> item_add;
        public Dictionary<string, int> item_sub;
        public UserDataMsg info_add;
        public UserDataMsg info_set;
        public UserDataMsg info_sub;
        public List<EquipData> equip_add;
        public Dictionary<string, EquipData> equip_set;
        public List<string> equip_del;
        public Dictionary<string, EquipData> EPos_set;
        public List<RuneData> rune_add;
        public List<string> rune_del;
        public Dictionary<string, RuneData> RPos_set;
        public List<AchieveDiff> achieve;
        public Dictionary<string, int> task;
        public Dictionary<string, double> title_set;
        public Dictionary<string, int> record;
        public Dictionary<string, int> weekly_add;
        public List<object> modelList;
    }
}
