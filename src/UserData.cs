/*
 * Wraps the player's profile message with typed readers, item-count helpers and the merge logic
 * that applies server data to it. A check-in message replaces everything through CopyFrom. Each
 * later transaction batch goes through Update, which folds achievement, task, title, record and
 * weekly deltas in place. It then applies item, slot, user-info, equipment and rune changes and
 * recalculates attributes. Currency-like attributes and item ids meet through UserInfoMap, a
 * static cache built once from the static data table. The numeric item-id view is used by
 * GetInfoCount, the *InfoCount helpers and the model list returned to callers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameCore;
using NetworkFrame;

public class UserData : UserDataMsg
{
    /// <summary>
    /// Filled by AddInfo and SubInfo with each touched attribute's value from just before the
    /// change, or 0 if it was unset. For example, adding 50 to "gb" while it holds 100 stores 100
    /// here.
    /// </summary>
    public Dictionary<string, object> CachedUserInfoDic = new Dictionary<string, object>();
    /// <summary>
    /// Replaced with a fresh instance, bound to the "power"/"powerTime" keys, on every CopyFrom.
    /// </summary>
    public RestorableResource PowerResource;
    /// <summary>
    /// Replaced with a fresh instance, bound to the "energy"/"energyTime" keys, on every CopyFrom.
    /// </summary>
    public RestorableResource EnergyResource;
    /// <summary>
    /// Shared by every instance and filled lazily by UserInfoMap; stays null until static data has
    /// loaded.
    /// </summary>
    private static Dictionary<string, int> CachedUserInfoMap = null;

    /// <summary>
    /// Maps an attribute name (cmap.val) to its numeric item id (cmap.id) so attributes such as
    /// currencies can be handled like items. For a duplicated val the first entry wins. Entries
    /// whose id does not parse as an int are skipped. For example, ("1","gb") and ("x","zb") give
    /// {"gb":1}.
    /// </summary>
    public static Dictionary<string, int> UserInfoMap
    {
        get
        {
            // Before static data has loaded, nothing is cached and each call returns a new empty
            // dictionary, so lookups simply miss.
            if (StaticDatar.IsLoaded)
            {
                if (CachedUserInfoMap == null)
                {
                    CachedUserInfoMap = new Dictionary<string, int>();
    
                    foreach (JDcmaps cmap in StaticDatar.G.m_cmaps_list)
                    {
                        if (!CachedUserInfoMap.ContainsKey(cmap.val))
                        {
                            int id = 0;
                            if (int.TryParse(cmap.id, out id))
                            {
                                CachedUserInfoMap.Add(cmap.val, id);
                            }
                        }
                    }
                }
              
                return CachedUserInfoMap;
            }
            

            return new Dictionary<string, int>();
        }
    }
    #region property data read from UserInfo.json
    public string UID
    {
        get 
        {
            // UID is guarded with ContainsKey and falls back to an empty string. Achievement keys
            // in Update are built from it.
            if (this.ContainsKey("uid"))
            {
                return (string)this.GetElement("uid");
            }
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Unlike UID, this has no ContainsKey guard, so the unboxing cast relies on "sid" being
    /// present as an int.
    /// </summary>
    public int SID
    {
        get 
        {
            return (int)this.GetElement("sid");
        }
    }
    
    public int cbt
    {
        get
        {
            if (this.ContainsKey("cbt"))
            {
                return (int)this.GetElement("cbt");
            }
            return 0;
        }
    }

    public string OID
    {
        get 
        {
            return (string) this.GetElement("oid");
        }
    }
    
    public string Name 
    {
        get 
        {
            return (string) this.GetElement("name");
        }
    }

    public string Cookie
    {
        get
        {
            return (string)this.GetElement("cookie");
        }
    }

    /// <summary>
    /// When GetElement gives null, the value falls back to 9000000.
    /// </summary>
    public int Ladder
    {
        get
        {
            return (int)(this.GetElement("ladder") ?? 9000000);
        }
    }
    
    public long time
    {
        get
        {
            if (this.ContainsKey("time"))
            {
                return (long)this.GetElement("time");
            }
            return 0;
        }
    }

    public int Level
    {
        get
        {
            if (this.ContainsKey("lv"))
            {
                return (int) this.GetElement("lv");
            }
            return 0;
        }
    }
    
    public int Spin
    {
        get
        {
            if (this.ContainsKey("spin"))
            {
                return (int)this.GetElement("spin");
            }
            return 0;
        }
    }

    /// <summary>
    /// The setter writes through SetElement, so the new value is visible to every other reader of
    /// "dkp".
    /// </summary>
    public int DKP
    {
        get
        {
            return (int)(this.GetElement("dkp") ?? 0);
        }
        set
        {
            this.SetElement("dkp", value);
        }
    }

    public int GXD
    {
        get
        {
            return (int)(this.GetElement("gxd") ?? 0);
        }
    }

    public int Exp
    {
        get 
        {
            return (int) this.GetElement("exp");
        }
    }
    
    public int AP
    {
        get 
        {
            return (int) this.GetElement("ap");
        }
    }

	public int vipExp
	{
		get 
		{
			return (int) this.GetElement("vipExp");
		}
	}

    /// <summary>
    /// Returns the stored medal level only if the static medal table has an entry for it; an
    /// unknown level or a missing key both yield 0.
    /// </summary>
    public int MedalLv
    {
        get 
        {
            if (this.ContainsKey("medal"))
            {
                int medalLvl = (int)(this.GetElement("medal") ?? 0);
                if (StaticDatar.G.m_medal_dic.ContainsKey(medalLvl))
                {
                    return medalLvl;
                }
                return 0;
            }
            return 0;
        }
    }

    /// <summary>
    /// Fraction of the way from the current level's exp threshold to the next one's. For example,
    /// with level 5 at 1000, level 6 at 1500 and Exp 1250, the result is (1250-1000)/(1500-1000) =
    /// 0.5. At or above LevelHelper.MaxLv it is always 1.
    /// </summary>
    public float ExpProgress
    {
        get
        {
            int level = this.Level;
            JsonDic<JDNLevel> nLevelDic = StaticDatar.GetSingle().m_NLevel_dic;
            if (level < LevelHelper.MaxLv)
            {
                int lvlExp = LevelHelper.GetExpByLv(nLevelDic, level);
                int nextLvlExp = LevelHelper.GetExpByLv(nLevelDic, level + 1);
                try
                {
                    return (float)(this.Exp - lvlExp) / (nextLvlExp - lvlExp);
                    
                }
                catch
                {
                    return 1;
                }
            }
            return 1;
        }
    }

    /// <summary>
    /// Exp needed for the next level, or the max level's own threshold once the cap is reached, so
    /// a full bar's denominator is never past the table.
    /// </summary>
    public int LvExpMax
    {
        get
        {
            int level = this.Level;
            JsonDic<JDNLevel> nLevelDic = StaticDatar.GetSingle().m_NLevel_dic;
            if (level < LevelHelper.MaxLv)
            {
                return LevelHelper.GetExpByLv(nLevelDic, level + 1);
            }
            return LevelHelper.GetExpByLv(nLevelDic, LevelHelper.MaxLv);
        }
    }
    
    public WingInfo Wing
    {
        get { return wing; }
    }

    public int Power
    {
        get 
        {
            return (int) GetElement("power");
        }
    }
    
    public int Enegry
    {
        get 
        {
            return (int) GetElement("energy");
        }
    }
    
    /// <summary>
    /// Clamps the stored vip to the last index of the static VIP list. For example, vip 15 with 11
    /// entries gives 10. A missing key counts as 0.
    /// </summary>
    public int Vip
    {
        get
        {
            int vip = (int) this.TryGet("vip", 0);
            vip = System.Math.Min(vip, StaticDatar.GetSingle().m_vip_list.Count - 1);
            return vip;
        }
    }

    /// <summary>
    /// Convert.ToInt64 accepts any boxed numeric type here, unlike the direct int unboxing used by
    /// most other readers.
    /// </summary>
    public long fundbuy
    {
        get 
        {
            return System.Convert.ToInt64(this.GetElement("fundbuy"));
        }
    }
    
    public long Diamond
    {
        get 
        {
            return System.Convert.ToInt64(this.GetElement("zb"));
        }
    }
    
    public long Gold
    {
        get
        {
            return System.Convert.ToInt64(this.GetElement("gb"));
        }
    }

    #region honor
    /// <summary>
    /// Defaults to 1 both when the key is absent and when its value is null.
    /// </summary>
    public int HonorLv
    {
        get
        {
            if (this.ContainsKey("honorLv"))
            {
                return (int)(this.GetElement("honorLv") ?? 1);
            }
            return 1;
        }
    }

    public int HonorExp
    {
        get
        {
            return (int)(this.GetElement("honor") ?? 0);
        }
    }
    #endregion
	
	/// <summary>
	/// Reads the numeric "zhiye" value as an OccType, with WARRIOR as the default for a missing or
	/// null value.
	/// </summary>
	public OccType Occupation
	{
        get
        {
            if (this.ContainsKey("zhiye"))
            {
                return (OccType)(int)(this.GetElement("zhiye") ?? OccType.WARRIOR);
            }
            return OccType.WARRIOR;
        }
    }

	/// <summary>
	/// 炉石对应人民币充值
	/// </summary>	
	public long RMB
	{
        // Comes from the achievement store rather than this profile's own keys.
        get
        {
            return Single<AchievementData>.Instance.GetNumByAchieveType(AchieveType.PAY_MONEY_RMB, null);
        }
    }

    /// <summary>
    /// 累计炉石收入
    /// </summary>
    public long BaseDiamond
    {
        get
        {
            return Single<AchievementData>.Instance.GetNumByAchieveType(AchieveType.DIAMONDS_BUY, null);
        }
    }
    /// <summary>
    /// 累计炉石收入（包括成就赠送的）
    /// </summary>
    public long TotalDiamond
    {
        get
        {
            return Single<AchievementData>.Instance.GetNumByAchieveType(AchieveType.TOTAL_DIAMONDS_BUY, null);
        }
    }

    /// <summary>
    /// 炉石奖励的VIP
    /// </summary>
	public int LoginVIPEXP
	{
        // VIP points not explained by bought diamonds, capped at MaxVIPPoints. For example, vipExp
        // 1200, BaseDiamond 1000 and a cap of 500 give 200. The long result is narrowed to int.
        get
        {
            return (int)System.Math.Min(Single<DynamicData>.Instance.MaxVIPPoints, vipExp - BaseDiamond);
        }
    }

	public int CLOGIN 
	{
        get
        {
            return (int)Single<AchievementData>.Instance.GetNumByAchieveType(AchieveType.CONTINUOUS_LOGIN, null);
        }
    }

    /// <summary>
    /// TUse must hold at least one entry. Slot 0 is reported only while TitleHelper says the title
    /// is available, otherwise 0.
    /// </summary>
    public int PresentTitle
    {
        get
        {
            if (TitleHelper.TitleAvalible(this.TUse[0]))
            {
                return this.TUse[0];
            }
            return 0;
        }
    }

    /// <summary>
    /// Same rule as PresentTitle for slot 1, so TUse needs at least two entries.
    /// </summary>
    public int AttributeTitle
    {
        get
        {
            if (TitleHelper.TitleAvalible(this.TUse[1]))
            {
                return this.TUse[1];
            }
            return 0;
        }
    }

    /// <summary>
    /// Reads the same "ap" key as AP, but returns 0 for a null value instead of failing on the
    /// cast.
    /// </summary>
    public int FightValue
    {
        get
        {
            return (int)(this.GetElement("ap") ?? 0);
        }
    }
    #endregion

    #region item count operation
    /// <summary>
    /// Ids that UserInfoMap maps back to an attribute are read from the profile's own keys. Only
    /// boxed int or long values are returned and anything else counts as 0. Other ids are looked up
    /// in the item dictionary by their string form. Unknown ids return 0.
    /// </summary>
    public long GetInfoCount(int itemId)
    {
        if (UserInfoMap.ContainsValue(itemId))
        {
            object count = this.GetElement(UserInfoMap.GetKey(itemId));
            return count is int ? (int)count : count is long ? (long)count : 0;
        }
        else if (item.ContainsKey(itemId.ToString()))
        {
            return item[itemId.ToString()];
        }
        return 0;
    }

    /// <summary>
    /// Only ids mapped to an attribute are changed, via a one-key message through AddInfo, so the
    /// coin sound and cached old value apply. Plain item ids are ignored.
    /// </summary>
    public void AddInfoCount(int itemId, long count)
    {
        if (UserInfoMap.ContainsValue(itemId))
        {
            UserDataMsg msg = new UserDataMsg();
            msg.Add(UserInfoMap.GetKey(itemId), count);
            AddInfo(msg);
        }
    }

    /// <summary>
    /// Unlike AddInfoCount, also handles plain items, narrowing count to int for the item
    /// dictionary.
    /// </summary>
    public void SubInfoCount(int itemId, long count)
    {
        if (UserInfoMap.ContainsValue(itemId))
        {
            UserDataMsg msg = new UserDataMsg();
            msg.Add(UserInfoMap.GetKey(itemId), count);
            SubInfo(msg);
        }
        else if (item.ContainsKey(itemId.ToString()))
        {
            item.SubElement(itemId.ToString(), (int)count);
        }
    }

    /// <summary>
    /// Mapped attributes only; goes through SetInfo with a one-key message.
    /// </summary>
    public void SetInfoCount(int itemId, long count)
    {
        if (UserInfoMap.ContainsValue(itemId))
        {
            UserDataMsg msg = new UserDataMsg();
            msg.Add(UserInfoMap.GetKey(itemId), count);
            SetInfo(msg);
        }
    }


    #endregion

    #region helper function for skill
    /// <summary>
    /// Starts from the rune whose pos is 0 in the skill's rune list as the default. Any entry
    /// stored in the skill dictionary overrides it. Returns 0 when neither exists.
    /// </summary>
    public int GetEquipedRuneId(int skillId)
    {
        List<JDNSkillFw> list = SkillHelper.RuneSkillMap.GetElement(skillId);
        int runeId = 0;
        if (list != null && list.Count > 0)
        {
            runeId = list.Find(rune => rune.pos == 0).id;
        }
        if (skill.ContainsKey(skillId.ToString()))
        {
            runeId = skill[skillId.ToString()];
        }
        return runeId;
    }

    /// <summary>
    /// SPos is indexed by the skill's slot from the static skill-position table. A slot past the
    /// end of SPos reads as level 1. For example, slot 3 with three entries gives 1.
    /// </summary>
    public int GetSkillLevel(int skillId)
    {
        int pos = StaticDatar.G.m_NSkillPos_dic.GetElement(skillId).pos;
        if (this.SPos.Count > pos)
        {
            return SPos[pos];
        }
        return 1;
    }

    /// <summary>
    /// Requires SPos to already hold an entry at the skill's slot, since the list is indexed
    /// directly and not grown.
    /// </summary>
    public void SetSkillLevel(int skillId, int lv)
    {
        int pos = StaticDatar.G.m_NSkillPos_dic.GetElement(skillId).pos;
        SPos[pos] = lv;
    }

    /// <summary>
    /// Inserts a placeholder first so the following indexer write works whether or not the skill
    /// was known.
    /// </summary>
    public void SetRune(int skillId, int runeId)
    {
        if (!skill.ContainsKey(skillId.ToString()))
        {
            skill.Add(skillId.ToString(), 0);
        }
        skill[skillId.ToString()] = runeId;
    }

    /// <summary>
    /// Puts every known skill back to its default rune, the one at pos 0, or 0 if the skill has no
    /// rune list. ElementAt re-walks the dictionary on each pass to get the i-th key.
    /// </summary>
    public void ResetRune()
    {
        for (int i = 0; i < skill.Count; i++)
        {
            int skillId = int.Parse(skill.ElementAt(i).Key);

            List<JDNSkillFw> list = SkillHelper.RuneSkillMap.GetElement(skillId);
            int runeId = 0;
            if (list != null && list.Count > 0)
            {
                runeId = list.Find(rune => rune.pos == 0).id;
            }
            skill[skillId.ToString()] = runeId;
        }



    }
    #endregion
    #region helper function for equip
    
    /// <summary>
    /// Null or empty uids are never in the bag.
    /// </summary>
    public bool IsEquipInBag(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            return false;
        }
        return equip.ContainsKey(uid);
    }

    /// <summary>
    /// The open rule comes from the static wing list. Rule 0 is always open. Rule 1 needs the rank
    /// of GameInfo.UserInfo's wing level to be at least param. Rule 2 needs a positive count of the
    /// item whose id is param. Unknown ids or other rules give false.
    /// </summary>
    public bool IsWingOpen(int id)
    {
        if (StaticDatar.GetSingle().m_wingList_dic.ContainsKey(id))
        {
            JDwingList data = StaticDatar.GetSingle().m_wingList_dic.GetElement(id);
            if (data.open == 0)
            {
                return true;
            }
            else if (data.open == 1)
            {
                if (StaticDatar.GetSingle().m_wingLv_dic.GetElement(GameInfo.UserInfo.wing.lv).rank >= data.param)
                {
                    return true;
                }
            }
            else if (data.open == 2)
            {
                return item.ContainsKey(data.param.ToString()) && item[data.param.ToString()] > 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks every equipment slot; empty slots are skipped.
    /// </summary>
    public bool IsEquiped(string uid)
    {
        for (int i = 0; i < EPos.Count; i++)
        {
            if (EPos[i] != null && EPos[i].key == uid)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Lookup order is bag, then equipped slots whose Data is set, then the temporary list. Every
    /// miss yields a new empty EquipData, so callers never receive null.
    /// </summary>
    public EquipData GetEquipData(string uid)
    {
        if (!string.IsNullOrEmpty(uid))
        {

            if (IsEquipInBag(uid))
            {
                return equip[uid];
            }
            else if (IsEquiped(uid))
            {
                for (int i = 0; i < EPos.Count; i++)
                {
                    if (EPos[i] != null && EPos[i].key == uid && EPos[i].Data != null)
                    {
                        return EPos[i];
                    }
                }
            }
            else
            {
                if (TempEquipDataList.ContainsKey(uid))
                {
                    return TempEquipDataList[uid];
                }

                return new EquipData();
            }
        }
        return new EquipData();
    }

    /// <summary>
    /// Out-of-range or empty slots give a new empty EquipData rather than null.
    /// </summary>
    public EquipData GetEquipData(int armorPos)
    {
        if (armorPos < EPos.Count)
        {
            return (EPos[armorPos] ?? new EquipData());
        }
        return new EquipData();
    }

    /// <summary>
    /// Relies on GetEquipData never returning null; unknown equipment gives 0.
    /// </summary>
    public int GetEquipLvPoints(string uid)
    {
        EquipData data = GetEquipData(uid);
        if (!data.IsEmpty)
        {
            return data.lv;
        }
        return 0;
    }

    #endregion

    #region helper function for rune
    /// <summary>
    /// Mirrors GetEquipData(string) for runes: bag, then rune slots with Data set, then
    /// TempRuneDataList, else a new empty RuneData.
    /// </summary>
    public RuneData GetRuneData(string uid)
    {
        if (!string.IsNullOrEmpty(uid))
        {

            if (IsRuneInBag(uid))
            {
                return rune[uid];
            }
            else if (IsRuneEquiped(uid))
            {
                for (int i = 0; i < RPos.Count; i++)
                {
                    if (RPos[i] != null && RPos[i].key == uid && RPos[i].Data != null)
                    {
                        return RPos[i];
                    }
                }
            }
            else
            {
                if (TempRuneDataList.ContainsKey(uid))
                {
                    return TempRuneDataList[uid];
                }
                return new RuneData();
            }
        }
        return new RuneData();
    }

    /// <summary>
    /// Same contract as GetEquipData(int), over the rune slots.
    /// </summary>
    public RuneData GetRuneData(int runePos)
    {
        if (runePos < RPos.Count)
        {
            return (RPos[runePos] ?? new RuneData());
        }
        return new RuneData();
    }

    /// <summary>
    /// Replaces the bag entry or the first matching filled slot. A rune that is in neither place is
    /// not added.
    /// </summary>
    public void SetRuneData(RuneData runeData)
    {
        if (runeData != null)
        {
            if (IsRuneInBag(runeData.key))
            {
                rune[runeData.key] = runeData;
            }
            else if (IsRuneEquiped(runeData.key))
            {
                for (int i = 0; i < RPos.Count; i++)
                {
                    if (RPos[i] != null && RPos[i].key == runeData.key && RPos[i].Data != null)
                    {
                        RPos[i] = runeData;
                        break;
                    }
                }
            }
        }
    }

    public bool IsRuneInBag(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            return false;
        }
        return rune.ContainsKey(uid);
    }

    /// <summary>
    /// Unlike IsRuneInBag, a null uid is not rejected here; it is compared against slot keys.
    /// </summary>
    public bool IsRuneEquiped(string uid)
    {

        for (int i = 0; i < RPos.Count; i++)
        {
            if (RPos[i] != null && RPos[i].key == uid)
                return true;
        }
        return false;
    }
    #endregion
    #region updata data from server
    /// <summary>
    /// The "Login" event is sent before the new data is copied in. CopyFrom already fills the item
    /// dictionary; ResetItemInfo clears and sets it again so ItemInfoChanged fires and emptied
    /// items reach the inventory. Attribute recalculation comes last so it sees the new data.
    /// </summary>
    public void Update(CheckinMsg checkinMsg)
    {
        Single<EventManager>.Instance.SendEvent("Login");
        CopyFrom(checkinMsg.data);
        ResetItemInfo(checkinMsg.data.item);
        LastRandAttrState = null;
        BasicHelper.RecalculateAttributes(this);
        EnchantHelpr.UpdateLastUnlockLevel();
    }

    /// <summary>
    /// 资源 modellist 事务 modelList包含实时更新的物品列表
    /// </summary>
    public void Update(Transactions transactions, List<object> modelList = null, bool syncInfo = true)
    {
        if (transactions == null)
        {
            return ;
        }
        
        // Per-key totals of added items and int-valued info additions, reported through modelList
        // at the end. It only fills when syncInfo is true.
        Dictionary<string, int> itemChanges = new Dictionary<string, int>();
        // Pairs of (instance key, template id) for new equipment and runes, each reported as one
        // model.
        List<KeyValuePair<string, int>> equipChanges = new List<KeyValuePair<string, int>>();
        
        if (syncInfo)
        {
            //update iteminfo and userinfo
            if (transactions.item_add != null)
            {
                foreach (KeyValuePair<string, int> kv in transactions.item_add)
                {
                    itemChanges.AddElement(kv.Key, kv.Value);
                }
            }
            if (transactions.info_add != null)
            {
                foreach (string key in transactions.info_add.Keys)
                {
                    object valueObj = transactions.info_add.GetElement(key);
                    // Only boxed Int32 values are reported; values of other types, such as longs,
                    // still get applied later but do not appear in modelList.
                    if (valueObj.GetType().Name == "Int32")
                    {
                        itemChanges.AddElement(key, (int)valueObj);
                    }

                }
            }
            if (transactions.equip_add != null)
            {
                foreach (EquipData data in transactions.equip_add)
                {
                    equipChanges.Add(new KeyValuePair<string, int>(data.key, data.id));
                }
            }

            if (transactions.rune_add != null)
            {
                foreach (RuneData data in transactions.rune_add)
                {
                    equipChanges.Add(new KeyValuePair<string, int>(data.key, data.id));
                }
            }
        }

        
        #region relative data streamline

        // Achievements are keyed by UID plus "-" plus the diff's key. For an existing entry, "add"
        // sums, "max" keeps the larger and "min" the smaller. For example, 5 with add 3 gives 8,
        // then min 2 gives 2. A new key, or any other cmd, stores val directly.
        if (transactions.achieve != null)
        {
            foreach (AchieveDiff achieveDiff in transactions.achieve)
            {
                string achID = UID + "-" + achieveDiff.key;
                if (this.achieve.ContainsKey(achID) && achieveDiff.cmd.Equals("max"))
                {
                    achieve[achID] = System.Math.Max(achieve[achID], achieveDiff.val);
                }

                if (this.achieve.ContainsKey(achID) && achieveDiff.cmd.Equals("add"))
                {
                    achieve[achID] = achieve[achID] + achieveDiff.val;
                }
                else if (this.achieve.ContainsKey(achID) && achieveDiff.cmd.Equals("max"))
                {
                    achieve[achID] = System.Math.Max(achieve[achID], achieveDiff.val);
                }
                else if (this.achieve.ContainsKey(achID) && achieveDiff.cmd.Equals("min"))
                {
                    achieve[achID] = System.Math.Min(achieve[achID], achieveDiff.val);
                }
                else
                {
                    achieve[achID] = achieveDiff.val;
                }
            }
        }

        // Writes into GameInfo.UserInfo's task entries rather than this instance's, and expects
        // each task key to already exist there.
        if (transactions.task != null)
        {
            foreach (var task in transactions.task)
            {
                GameInfo.UserInfo.task[task.Key].val = task.Value;
            }
        }

        // Each granted title is stored and also announced to CharacterPage by its numeric id, so
        // the key must parse as an int.
        if (transactions.title_set != null)
        {
            foreach (KeyValuePair<string, double> kv in transactions.title_set)
            {
                GameInfo.UserInfo.title.SetElement(kv.Key, kv.Value);
                CharacterPage.AddNewTitle(int.Parse(kv.Key));
            }
        }

        // Record values are accumulated: an existing key gets the delta added and a new key starts
        // at the delta.
        if (transactions.record != null)
		{
            foreach (KeyValuePair<string, int> kv in transactions.record)
			{
			    if (GameInfo.UserInfo.record.HasKey(kv.Key))
			    {
				    GameInfo.UserInfo.record.SetVal(kv.Key, GameInfo.UserInfo.record.GetVal(kv.Key) + kv.Value);
			    }
			    else
			    {
				    GameInfo.UserInfo.record.SetVal(kv.Key, kv.Value);
			    }
			}
		}

        // Same accumulate-or-create rule as records, applied to the weekly counters.
        if (transactions.weekly_add != null)
        {
            foreach (KeyValuePair<string, int> kv in transactions.weekly_add)
            {
                if (GameInfo.UserInfo.weekly.ContainsKey(kv.Key))
				{
				    GameInfo.UserInfo.weekly[kv.Key] += kv.Value;
				}
				else
				{
				    GameInfo.UserInfo.weekly[kv.Key] = kv.Value;
				}
            }
        }
        #endregion

        if (syncInfo)
        {
            // Item additions run before subtractions, so an item gained and spent in one batch
            // does not dip below its final count in between.
            UpdateItemInfo(transactions.item_add, InfoTransactionType.Add);
            UpdateItemInfo(transactions.item_sub, InfoTransactionType.Sub);
        }

        UpdateEPos(transactions.EPos_set);
        UpdateRPos(transactions.RPos_set);

        if (syncInfo)
        {
            // Each UpdateUserInfo call is written before "|| hasChange" so it always runs; with
            // the operands swapped, short-circuiting would skip the set and sub parts once an
            // earlier part changed.
            bool hasChange = UpdateUserInfo(transactions.info_add, InfoTransactionType.Add);
            hasChange = UpdateUserInfo(transactions.info_set, InfoTransactionType.Set) || hasChange;
            hasChange = UpdateUserInfo(transactions.info_sub, InfoTransactionType.Sub) || hasChange;

            if (hasChange)
            {
                Single<EventManager>.Instance.SendEvent("UserInfoChanged");
            }
        }

        BasicHelper.RecalculateAttributes(this);
        
		#region relative data streamline
        // Bag equipment is upserted, then existing entries are replaced, then deletions run, so an
        // id both added and deleted in one batch ends up removed.
        AddEquipInfo(transactions.equip_add);
        
        SetEquipInfo(transactions.equip_set);
        
        RemoveEquipInfo(transactions.equip_del);
        
        AddRuneInfo(transactions.rune_add);
        
        RemoveRuneInfo(transactions.rune_del);
		#endregion
        
        // The caller's list is cleared and refilled. Numeric keys become item models directly.
        // Attribute names become models through UserInfoMap, and other keys are dropped. Equipment
        // and runes follow with slot -1 and count 1, then newly granted titles.
        if (modelList != null)
        {
            modelList.Clear();
            foreach (KeyValuePair<string, int> kv in itemChanges)
            {
                int itemId = 0;
                if (int.TryParse(kv.Key, out itemId))
                {
                    modelList.Add(new ItemModel(itemId, string.Empty, 0, kv.Value));
                }
                else if (UserInfoMap.ContainsKey(kv.Key))
                {
                    modelList.Add(new ItemModel(UserInfoMap[kv.Key], string.Empty, 0, kv.Value));
                }
            }
            
            foreach (KeyValuePair<string, int> kv in equipChanges)
            {
                modelList.Add(new ItemModel(kv.Value, kv.Key, -1, 1));
            }

            if (transactions.title_set != null)
            {
                foreach (var kv in transactions.title_set)
                {
                    int titleID = 0;
                    if (int.TryParse(kv.Key, out titleID))
                    {
                        modelList.Add(new ItemModel(titleID, string.Empty));
                    }
                }
            }
        }
    }
    #endregion

    #region private funcations
    /// <summary>
    /// Returns the number for a numeric key, the mapped id for a known attribute name, or 0
    /// otherwise. For example, "123" gives 123 and an unmapped name gives 0.
    /// </summary>
    public static int GetItemId(string attrName)
    {
        int itemId = 0;

        if (!int.TryParse(attrName, out itemId))
        {// not a item id
            if (UserInfoMap.ContainsKey(attrName))
            {// is userinfo attr 
                itemId = UserInfoMap[attrName];
            }
        }
        return itemId;
    }
    /// <summary>
    /// Clears first, so items absent from the new dictionary disappear, then sets each count
    /// through the same path as transactions.
    /// </summary>
    public void ResetItemInfo(Dictionary<string, int> items)
    {
        this.item.Clear();
        UpdateItemInfo(items, InfoTransactionType.Set);
    }
   
    /// <summary>
    /// Sub is applied as adding the negated amount. After a Sub or Set, any count at or below zero
    /// asks InventoryController to refresh its models. ItemInfoChanged fires once per call when at
    /// least one entry was touched, but not for a null or empty dictionary.
    /// </summary>
    public void UpdateItemInfo(Dictionary<string, int> items, InfoTransactionType transacionType)
    {
        if (items == null)
        {
            return;
        }

        bool hasChanged = false;
        bool needUpdateInventory = false;
        switch (transacionType)
        {
            case InfoTransactionType.Add:
                {
                    foreach (KeyValuePair<string, int> kv in items)
                    {
                        this.item.AddElement(kv.Key, kv.Value);
                        hasChanged = true;
                    }
                }
                break;
            case InfoTransactionType.Sub:
                {
                    foreach (KeyValuePair<string, int> kv in items)
                    {
                        this.item.AddElement(kv.Key, (-1) * (kv.Value));
                        hasChanged = true;
                        if (this.item.GetDataElement(kv.Key) <= 0)
                        {
                            needUpdateInventory = true;
                        }
                    }
                }
                break;
            case InfoTransactionType.Set:
                {
                    foreach (KeyValuePair<string, int> kv in items)
                    {
                        this.item.SetElement(kv.Key, kv.Value);
                        hasChanged = true;
                        if (this.item.GetDataElement(kv.Key) <= 0)
                        {
                            needUpdateInventory = true;
                        }
                    }
                }
                break;
        }
        if (hasChanged)
        {
            Single<EventManager>.Instance.SendEvent("ItemInfoChanged");
        }

        if (needUpdateInventory)
        {
            Single<InventoryController>.Instance.UpdateItemModel(this.item);
        }
    }

    /// <summary>
    /// Reports true for any non-null message of the three handled kinds, whether or not values
    /// actually differed. Update uses this to decide on UserInfoChanged.
    /// </summary>
    public bool UpdateUserInfo(UserDataMsg userInfo, InfoTransactionType transcationType)
    {
        if (userInfo == null)
        {
            return false;
        }

        bool hasChanged = false;
        switch (transcationType)
        {
            case InfoTransactionType.Set:
                this.SetInfo(userInfo);
                hasChanged = true;
                break;
            case InfoTransactionType.Add:
                this.AddInfo(userInfo);
                hasChanged = true;
                break;
            case InfoTransactionType.Sub:
                this.SubInfo(userInfo);
                hasChanged = true;
                break;
        }
        return hasChanged;
    }

    /// <summary>
    /// Full replacement, unlike SetInfo: the base key/value data is cleared first. Each collection
    /// is rebuilt as a new container, or as an empty one when the source is null. Record, weekly,
    /// wing, club and reward are taken by reference, and robot and setting fields only when the
    /// source has them.
    /// </summary>
    public void CopyFrom(UserDataMsg userData)
    {
        base.Clear();
        foreach (KeyValuePair<string, object> kv in userData)
        {
            this.SetElement(kv.Key, kv.Value);
        }

        this.item.Clear();
        if (userData.item != null)
        {
            foreach (KeyValuePair<string, int> kv in userData.item)
            {
                this.item.SetElement(kv.Key, kv.Value);
            }
        }
        else
        {
            this.item = new Dictionary<string, int>();
        }

        if (userData.talent != null)
        {
            this.talent = new List<int>(userData.talent);
        }
        else
        {
            this.talent = new List<int>();
        }
        
        if (userData.TUse != null)
        {
            this.TUse = new List<int>(userData.TUse);
        }
        else
        {
            this.TUse = new List<int>();
        }

        if (userData.PUse != null)
        {
            this.PUse = new List<int>(userData.PUse);
        }
        else
        {
            this.PUse = new List<int>();
        }

        if (userData.SPos != null)
        {
            this.SPos = new List<int>(userData.SPos);
        }
        else
        {
            this.SPos = new List<int>();
        }

        if (userData.talentPos != null)
        {
            this.talentPos = new List<int>(userData.talentPos);
        }
        else
        {
            this.talentPos = new List<int>();
        }

        if (userData.EPos != null)
        {
            this.EPos = new List<EquipData>(userData.EPos);
        }
        else
        {
            this.EPos = new List<EquipData>();
        }

        if (userData.RPos != null)
        {
            this.RPos = new List<RuneData>(userData.RPos);
        }
        else
        {
            this.RPos = new List<RuneData>();
        }

        if (userData.ambit != null)
        {
            this.ambit = new List<int>(userData.ambit);
        }
        else
        {
            this.ambit = new List<int>();
        }

        if (userData.GPos != null)
        {
            this.GPos = new List<int>(userData.GPos);
        }
        else
        {
            this.GPos = new List<int>();
        }

        if (userData.skin != null)
        {
            this.skin = new List<int>(userData.skin);
        }
        else
        {
            this.skin = new List<int>();
        }

        if (userData.enchant != null)
        {
            this.enchant = new List<List<int>>(userData.enchant);
        }
        else
        {
            this.enchant = new List<List<int>>();
        }

        // The restorable resources are rebuilt here, so references held from before a CopyFrom
        // point at the old instances.
        this.PowerResource = new RestorableResource("power", "powerTime");
        this.EnergyResource = new RestorableResource("energy", "energyTime");

        if (userData.skill != null)
        {
            this.skill = new Dictionary<string, int>(userData.skill);
        }
        else
        {
            this.skill = new Dictionary<string, int>();
        }

        if (userData.payment != null)
        {
            this.payment = new Dictionary<string, long>(userData.payment);
        }
        else
        {
            this.payment = new Dictionary<string, long>();
        }

        if (userData.payweal != null)
        {
            this.payweal = new Dictionary<string, long>(userData.payweal);
        }
        else
        {
            this.payweal = new Dictionary<string, long>();
        }

        if (userData.title != null)
        {
            this.title = new Dictionary<string, double>(userData.title);
        }
        else
        {
            this.title = new Dictionary<string, double>();
        }

        if (userData.element != null)
        {
            this.element = new Dictionary<string, int>(userData.element);
        }
        else
        {
            this.element = new Dictionary<string, int>();
        }

        if (userData.honorAttr != null)
        {
            this.honorAttr = new Dictionary<string, int>(userData.honorAttr);
        }
        else
        {
            this.honorAttr = new Dictionary<string, int>();
        }

        if (userData.freeDraw != null)
        {
            this.freeDraw = new Dictionary<string, double>(userData.freeDraw);
        }
        else
        {
            this.freeDraw = new Dictionary<string, double>();
        }

        if (userData.attr != null)
        {
            this.attr = new List<List<int>>(userData.attr);
        }
        else
        {
            this.attr = new List<List<int>>();
        }

        if (userData.step != null)
        {
            this.step = new List<int>(userData.step);
        }
        else
        {
            this.step = new List<int>();
        }

        if (userData.arenaKing != null)
        {
            this.arenaKing = new List<int>(userData.arenaKing);
        }
        else
        {
            this.arenaKing = new List<int>();
        }

        if (userData.fundlog != null)
        {
            this.fundlog = new List<int>(userData.fundlog);
        }
        else
        {
            this.fundlog = new List<int>();
        }

        if (userData.equip != null)
        {
            this.equip = new Dictionary<string, EquipData>(userData.equip);
        }
        else
        {
            this.equip = new Dictionary<string, EquipData>();
        }
        // Runs after EPos has been copied, since it also clears slots whose equipment has no Data.
        ClearInvalidEquips();

        if (userData.rune != null)
        {
            this.rune = new Dictionary<string, RuneData>(userData.rune);
        }
        else
        {
            this.rune = new Dictionary<string, RuneData>();
        }

        if (userData.soul != null)
        {
            this.soul = new Dictionary<string, int>(userData.soul);
        }
        else
        {
            this.soul = new Dictionary<string, int>();
        }

        if (userData.achieve != null)
        {
            this.achieve = new Dictionary<string, long>(userData.achieve);
        }
        else
        {
            this.achieve = new Dictionary<string, long>();
        }

        if (userData.story != null)
        {
            this.story = new Dictionary<string, StoryData>(userData.story);
        }
        else
        {
            this.story = new Dictionary<string, StoryData>();
        }

        if (userData.raid != null)
        {
            this.raid = new Dictionary<string, List<int>>(userData.raid);
        }
        else
        {
            this.raid = new Dictionary<string, List<int>>();
        }

        if (userData.task != null)
        {
            this.task = new Dictionary<string, TaskInfo>(userData.task);
        }
        else
        {
            this.task = new Dictionary<string, TaskInfo>();
        }

        if (userData.pet != null)
        {
            this.pet = new Dictionary<string, ValkyrjaInfo>(userData.pet);
        }
        else
        {
            this.pet = new Dictionary<string, ValkyrjaInfo>();
        }

		this.record = userData.record;
        this.weekly = userData.weekly;

		this.wing = userData.wing;
        this.club = userData.club;

		this.reward = userData.reward;

        // A zero pve_robot leaves the previous robot fields unchanged; the gkid list is only
        // replaced when provided.
        if (userData.pve_robot != 0)//pve_robot
        {
            this.pve_robot = userData.pve_robot;
            if (userData.pve_robot_gkid != null)
            {
                this.pve_robot_gkid = new List<int>(userData.pve_robot_gkid);
            }
        }


        // The three pvp robot fields are copied together, and only when the incoming time is
        // non-zero.
        if (userData.pvp_robot_time != 0)
        {
            this.pvp_robot_rank_high = userData.pvp_robot_rank_high;
            this.pvp_robot_rank_low = userData.pvp_robot_rank_low;
            this.pvp_robot_time = userData.pvp_robot_time;
            Debug.Log("rank_low:" + pvp_robot_rank_low + " rank_high:" + pvp_robot_rank_high + " robot_time:" + pvp_robot_time);
        }
        
        if (userData.setting != null)
        {
            setting = userData.setting;   
        }
    }

    /// <summary>
    /// Drops bag equipment whose Data is null and empties slots holding such equipment. The keys
    /// are gathered first because removing from a dictionary while enumerating it with foreach
    /// throws.
    /// </summary>
    private void ClearInvalidEquips()
    {
        List<string> invalidEquipKeys = new List<string>();
        foreach (KeyValuePair<string, EquipData> kv in equip)
        {
            if (kv.Value.Data == null)
            {
                invalidEquipKeys.Add(kv.Key);
            }
        }

        foreach (string key in invalidEquipKeys)
        {
            equip.Remove(key);
        }

        for (int i = 0; i < EPos.Count; i++)
        {
            EquipData eData = EPos[i];
            if (eData != null && eData.Data == null)
            {
                EPos[i] = null;
            }
        }
    }

    /// <summary>
    /// A partial merge: each key is overwritten, but collections replace the current ones only when
    /// non-empty, so an empty list in the message keeps what is there. The first ten lists are read
    /// without a null check, so the message must carry them non-null.
    /// </summary>
    public void  SetInfo(UserDataMsg userData)
    {
        foreach (KeyValuePair<string, object> kv in userData)
        {
            this.SetElement(kv.Key, kv.Value);
        }
        if (userData.talent.Count > 0)
        {
            this.talent = new List<int>(userData.talent);
        }

        if (userData.TUse.Count > 0)
        {
            this.TUse = new List<int>(userData.TUse);
        }

        if (userData.PUse.Count > 0)
        {
            this.PUse = new List<int>(userData.PUse);
        }

        if (userData.SPos.Count > 0)
        {
            this.SPos = new List<int>(userData.SPos);
        }

        if (userData.talentPos.Count > 0)
        {
            this.talentPos = new List<int>(userData.talentPos);
        }

        if (userData.EPos.Count > 0)
        {
            this.EPos = new List<EquipData>(userData.EPos);
        }

        if (userData.RPos.Count > 0)
        {
            this.RPos = new List<RuneData>(userData.RPos);
        }

        if (userData.ambit.Count > 0)
        {
            this.ambit = new List<int>(userData.ambit);
        }

        if (userData.GPos.Count > 0)
        {
            this.GPos = new List<int>(userData.GPos);
        }

        if (userData.skin.Count > 0)
        {
            this.skin = new List<int>(userData.skin);
        }

        if (userData.step != null && userData.step.Count > 0)
        {
            this.step = new List<int>(userData.step);
        }

        if (userData.arenaKing != null && userData.arenaKing.Count > 0)
        {
            this.arenaKing = new List<int>(userData.arenaKing);
        }

        if (userData.enchant != null && userData.enchant.Count > 0)
        {
            this.enchant = new List<List<int>>(userData.enchant);
        }

        if (userData.fundlog != null && userData.fundlog.Count > 0)
        {
            this.fundlog = new List<int>(userData.fundlog);
        }

        if (userData.skill != null && userData.skill.Count > 0)
        {
            this.skill = new Dictionary<string, int>(userData.skill);
        }

        if (userData.payment != null && userData.payment.Count > 0)
        {
            this.payment = new Dictionary<string, long>(userData.payment);
        }

        if (userData.payweal != null && userData.payweal.Count > 0)
        {
            this.payweal = new Dictionary<string, long>(userData.payweal);
        }

        if (userData.title != null && userData.title.Count > 0)
        {
            this.title = new Dictionary<string, double>(userData.title);
        }

        if (userData.element != null && userData.element.Count > 0)
        {
            this.element = new Dictionary<string, int>(userData.element);
        }

        if (userData.attr != null && userData.attr.Count > 0)
        {
            this.attr = new List<List<int>>(userData.attr);
        }

        if (userData.equip != null && userData.equip.Count > 0)
        {
            this.equip = new Dictionary<string, EquipData>(userData.equip);
        }
        // Runs even when no equipment came in, since EPos may have just been replaced.
        ClearInvalidEquips();

        if (userData.rune != null  && userData.rune.Count > 0)
        {
            this.rune = new Dictionary<string, RuneData>(userData.rune);
        }

        if (userData.honorAttr != null && userData.honorAttr.Count > 0)
        {
            this.honorAttr = new Dictionary<string, int>(userData.honorAttr);
        }

        if (userData.achieve != null && userData.achieve.Count > 0)
        {
            this.achieve = new Dictionary<string, long>(userData.achieve);
        }

        if (userData.freeDraw != null && userData.freeDraw.Count > 0)
        {
            this.freeDraw = new Dictionary<string, double>(userData.freeDraw);
        }

        if (userData.story != null && userData.story.Count > 0)
        {
            this.story = new Dictionary<string, StoryData>(userData.story);
        }

        if (userData.soul != null && userData.soul.Count > 0)
        {
            this.soul = new Dictionary<string, int>(userData.soul);
        }

        if (userData.raid != null && userData.raid.Count > 0)
        {
            this.raid = new Dictionary<string, List<int>>(userData.raid);
        }

        if (userData.record != null)
        {
            this.record = userData.record;
        }

        if (userData.wing != null)
        {
            this.wing = userData.wing;
        }
        if (userData.weekly != null)
        {
            this.weekly = userData.weekly;
        }

        if (userData.reward != null)
        {
            this.reward = userData.reward;
        }

        if (userData.club != null)
        {
            this.club = userData.club;
        }

        if (userData.task != null && userData.task.Count > 0)
        {
            this.task = new Dictionary<string, TaskInfo>(userData.task);
        }

        if (userData.pet != null && userData.pet.Count > 0)
        {
            this.pet = new Dictionary<string, ValkyrjaInfo>(userData.pet);
        }

        if (userData.setting != null)
        {
            setting = userData.setting;
            Debug.LogWarning("Reset User Data:" + userData.setting.hat);
        }

        if (userData.pve_robot != 0)
        {
            this.pve_robot = userData.pve_robot;
            if (userData.pve_robot_gkid != null && userData.pve_robot_gkid.Count > 0)
            {
                this.pve_robot_gkid = new List<int>(userData.pve_robot_gkid);
            }
        }


    }

    /// <summary>
    /// Each value is added to its key after its old value is saved in CachedUserInfoDic. "gb" and
    /// "zb" are widened to long first and trigger the coin sound once after the loop. A "lv" delta
    /// is also added to GuideCenter's cacheLevelUp and must be an int.
    /// </summary>
    public void AddInfo(UserDataMsg userData)
    {
        bool isSound = false;
        foreach (KeyValuePair<string, object> kv in userData)
        {
            bool isM_b = false;
            if (kv.Key == "gb" || kv.Key == "zb")
            {
                isSound = true;
                isM_b = true;
            }
            if (kv.Key.Equals("lv"))
            {
                Single<GuideCenter>.Instance.cacheLevelUp += (int)kv.Value;
            }
            CachedUserInfoDic[kv.Key] = this.GetElement(kv.Key) ?? 0;

            if (!isM_b)
                this.AddElement(kv.Key, kv.Value);
            else
                this.AddElement(kv.Key, System.Convert.ToInt64( kv.Value));
        }
        if (isSound)
            SoundMgr.GetSingle().play_se("ui_coin", false, 0, false);
    }

    /// <summary>
    /// Mirror of AddInfo for subtraction, without the level-up bookkeeping.
    /// </summary>
    public void SubInfo(UserDataMsg userData)
    {
        bool isSound = false;
        foreach (KeyValuePair<string, object> kv in userData)
        {
            bool isM_b = false;
            if (kv.Key == "gb" || kv.Key == "zb")
            {
                isSound = true;
                isM_b = true;
            }
            CachedUserInfoDic[kv.Key] = this.GetElement(kv.Key) ?? 0;
            if (!isM_b)
                this.SubElement(kv.Key, kv.Value);
            else
                this.SubElement(kv.Key, System.Convert.ToInt64(kv.Value));
        }
        if (isSound)
            SoundMgr.GetSingle().play_se("ui_coin", false, 0, false);
    }

    /// <summary>
    /// Upserts each piece of equipment by its instance key and flags it as new on CharacterPage,
    /// whether it replaced an entry or not.
    /// </summary>
    private void AddEquipInfo(List<EquipData> equip_add)
    {
        if (equip_add == null)
        {
            return;
        }

        foreach (EquipData eData in equip_add)
        {
            if (equip.ContainsKey(eData.key))
            {
                equip[eData.key] = eData;
            }
            else
            {
                equip.Add(eData.key, eData);
            }
            CharacterPage.AddNewEquipId(eData.key);
        }
    }

    /// <summary>
    /// Only replaces equipment already in the bag; unknown keys are ignored.
    /// </summary>
    private void SetEquipInfo(Dictionary<string, EquipData> equip_set)
    {
        if (equip_set == null)
        {
            return;
        }

        foreach (KeyValuePair<string, EquipData> kv in equip_set)
        {
            if (equip.ContainsKey(kv.Key))
            {
                equip[kv.Key] = kv.Value;
            }
        }
    }

    private void RemoveEquipInfo(List<string> equip_del)
    {
        if (equip_del == null)
        {
            return;
        }
        foreach (string uid in equip_del)
        {
            if (equip.ContainsKey(uid))
            {
                equip.Remove(uid);
            }
        }
    }

    /// <summary>
    /// Keys are slot indexes as strings; non-numeric keys are skipped. The index must already exist
    /// in EPos, because the list is assigned by index and not grown.
    /// </summary>
    private void UpdateEPos(Dictionary<string, EquipData> ePos_set)
    {
        if (ePos_set == null)
        {
            return;
        }

        foreach (KeyValuePair<string, EquipData> kv in ePos_set)
        {
            int armorPos = 0;
            if (int.TryParse(kv.Key, out armorPos))
            {
                this.EPos[armorPos] = kv.Value;
            }
        }
    }
    
    /// <summary>
    /// Upserts runes by instance key without the new-item flag used for equipment.
    /// </summary>
    private void AddRuneInfo(List<RuneData> rune_add)
    {
        if (rune_add == null)
        {
            return;
        }

        foreach (RuneData eData in rune_add)
        {
            if (rune.ContainsKey(eData.key))
            {
                rune[eData.key] = eData;
            }
            else
            {
                rune.Add(eData.key, eData);
            }
        }
    }

    private void RemoveRuneInfo(List<string> rune_del)
    {
        if (rune_del == null)
        {
            return;
        }
        foreach (string uid in rune_del)
        {
            if (rune.ContainsKey(uid))
            {
                rune.Remove(uid);
            }
        }
    }

    /// <summary>
    /// Same slot-index rule as UpdateEPos, applied to RPos.
    /// </summary>
    private void UpdateRPos(Dictionary<string, RuneData> rPos_set)
    {
        if (rPos_set == null)
        {
            return;
        }

        foreach (KeyValuePair<string, RuneData> kv in rPos_set)
        {
            int armorPos = 0;
            if (int.TryParse(kv.Key, out armorPos))
            {
                this.RPos[armorPos] = kv.Value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Reset to null on every check-in Update.
    /// </summary>
    public EquipRandAttrState LastRandAttrState;

    /// <summary>
    /// Checked by GetEquipData(string) only when a uid is neither in the bag nor in a slot.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, EquipData> TempEquipDataList = new System.Collections.Generic.Dictionary<string, EquipData>();

    /// <summary>
    /// Checked by GetRuneData(string) only when a uid is neither in the rune bag nor in a rune
    /// slot.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, RuneData> TempRuneDataList = new System.Collections.Generic.Dictionary<string, RuneData>();
}
