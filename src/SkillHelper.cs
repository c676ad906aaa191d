/*
 * Static lookups over the skill tables held by StaticDatar, with skill-point accounting and
 * assembly of a player's fight skill list. Three caches are built lazily on first use: position
 * entries per occupation, the maximum level per position, and rune entries per skill id. Release
 * drops them so the next access rebuilds them from the current tables. Level data is keyed as pos
 * * 1000 + lv. GetFightSkillInfoList puts the results together: unlocked position skills, talent
 * skills, rune random-attribute skills and equipment suit skills.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore;
using UnityEngine;

public static class SkillHelper
{
    public static JsonDic<JDNSkill> Table { get { return StaticDatar.GetSingle().m_NSkill_dic; } }

    static Dictionary<OccType, Dictionary<int, JDNSkillPos>> mSkillPosMap = null;
    static Dictionary<int, int> mMaxLevelMap;
    static Dictionary<int, List<JDNSkillFw>> mRuneSkillMap;

    public static int SkillCount(OccType occ)
    {
        int cnt = 0;
        List<JDNSkillPos> posList = StaticDatar.GetSingle().m_NSkillPos_list;
        for (int i = 0; i < posList.Count; i++)
        {
            // zhiye holds the occupation as an int, so the enum is cast to compare against it.
            if ((int)occ == posList[i].zhiye)
                cnt++;
        }
        return cnt;
    }

    public static bool IsLocked(OccType occupation, int pos, UserData userInfo = null)
    {
        // When no user is passed, the global user's level is used.
        userInfo = userInfo ?? GameCore.GameInfo.UserInfo;
        return UnlockedLv(occupation, pos) > userInfo.Level;
    }

    public static bool IsLocked(OccType occupation, int pos, int _level)
    {
        return UnlockedLv(occupation, pos) > _level;
    }

    public static Dictionary<OccType, Dictionary<int, JDNSkillPos>> SkillPosMap
    {
        get
        {
            InitSkillPosMap();
            return mSkillPosMap;
        }
    }
    public static int UnlockedLv(OccType occupation, int pos)
    {
        InitSkillPosMap();
        // Throws if the occupation has no rows at all. A position that is missing for a known
        // occupation returns int.MaxValue, so IsLocked reports it as locked at every level.
        return mSkillPosMap[occupation].ContainsKey(pos)
            ? mSkillPosMap[occupation][pos].ulv
            : int.MaxValue;
    }

    public static void InitSkillPosMap()
    {
        if (mSkillPosMap == null)
        {
            mSkillPosMap = new Dictionary<OccType, Dictionary<int, JDNSkillPos>>();
            var skillPosList = StaticDatar.GetSingle().m_NSkillPos_list;
            foreach (var item in skillPosList)
            {
                if (!mSkillPosMap.ContainsKey((OccType)item.zhiye))
                {
                    mSkillPosMap.Add((OccType)item.zhiye, new Dictionary<int, JDNSkillPos>());
                }
                // Add throws if the table has two rows with the same occupation and position.
                mSkillPosMap[(OccType)item.zhiye].Add(item.pos, item);
            }
        }
    }
    static void InitMaxLevelMap()
    {
        if (mMaxLevelMap == null)
        {
            var levelMap = StaticDatar.G.m_NSkillLv_list;
            mMaxLevelMap = new Dictionary<int, int>();
            for (int i = 0; i < levelMap.Count; i++)
            {
                var item = levelMap[i];
                if (!mMaxLevelMap.ContainsKey(item.pos))
                {
                    mMaxLevelMap.Add(item.pos, 0);
                }
                // The maximum level is the number of level rows for a position. For example, rows
                // for levels 1 to 10 at pos 3 give MaxLevel(3) = 10.
                ++mMaxLevelMap[item.pos];
            }
        }
    }
    public static int MaxLevel(int pos)
    {
        InitMaxLevelMap();
        if (mMaxLevelMap.ContainsKey(pos))
            return mMaxLevelMap[pos];
        return 0;
    }
    public static int LevelUpCost(int pos, int lv)
    {
        // For example, pos 3 and lv 5 give key 3005. The key stays unique only while lv is below
        // 1000.
        var key = pos * 1000 + lv;
        var map = StaticDatar.G.m_NSkillLv_dic;
        if (map.ContainsKey(key))
            return map[key].item.num;
        return 0;
    }

    public static int LevelLimit(int pos, int lv)
    {
        var key = pos * 1000 + lv;
        var map = StaticDatar.G.m_NSkillLv_dic;
        if (map.ContainsKey(key))
            return map[key].ulv;
        return 0;
    }
    
    public static Dictionary<int, List<JDNSkillFw>> RuneSkillMap
    {
        get
        {
            InitRuneSkillMap();
            return mRuneSkillMap;
        }
    }

    static void InitRuneSkillMap()
    {
        if (mRuneSkillMap == null)
        {
            mRuneSkillMap = new Dictionary<int, List<JDNSkillFw>>();
            var rSkillList = StaticDatar.G.m_NSkillFw_list;
            for (int i = 0; i < rSkillList.Count; i++)
            {
                var item = rSkillList[i];
                if (!mRuneSkillMap.ContainsKey(item.skill.id))
                {
                    mRuneSkillMap.Add(item.skill.id, new List<JDNSkillFw>());
                }
                // Entries are kept in table order. GetSkillRuneId returns the first entry whose
                // pos matches.
                mRuneSkillMap[item.skill.id].Add(item);
            }
        }
    }

    public static int SkillPos(int skillId)
    {

        var posMap = StaticDatar.G.m_NSkillPos_dic;
        if (posMap.ContainsKey(skillId))
        {
            return posMap[skillId].pos;
        }
        // A skill id that is not in the position table falls back to position 1, not 0.
        return 1;
    }

    public static int GetSkillRuneId(int skillId, int runePos)
    {
        var list = RuneSkillMap.GetElement(skillId);
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].pos == runePos)
            {
                return list[i].id;
            }
        }
        return 0;
    }

    public static int GetSkillId(int _occ, int skillPos)
    {
        // Both indexers throw if the occupation or the position is not in the map.
        return SkillPosMap[(OccType)_occ][skillPos].id;
    }

    public static int ConsumedSkillPoints(this UserData userInfo)
    {
        int rlt = 0;
        // Index 0 of SPos is skipped, so positions start at 1. This matches the loop in
        // GetFightSkillInfoList.
        for (int i = 1; i < userInfo.SPos.Count; i++)
        {
            int pos = i;
            int curLvl = Mathf.Max(0, userInfo.SPos[i]);
            // Level 1 costs nothing, so only the steps from 2 up to the current level are summed.
            // For example, pos 2 at level 4 adds the costs under keys 2002, 2003 and 2004. A level
            // of 0 or below adds nothing.
            for (int posLvl = 2; posLvl <= curLvl; posLvl++)
            {
                int key = pos * 1000 + posLvl;
                JDNSkillLv t = StaticDatar.G.m_NSkillLv_dic.ContainsKey(key) ? StaticDatar.G.m_NSkillLv_dic[key] : null;
                if (t != null)
                {
                    rlt += t.item.num;
                }
            }
        }
        return rlt;
    }

    public static int SkillPoints(this UserData userInfo)
    {
        // The cap comes from the base table's SkillMaxPoint value and is 50 when that key is
        // absent. int.Parse throws if the value is not an integer.
        int max = StaticDatar.G.m_base_dic.ContainsKey("SkillMaxPoint") ? int.Parse(StaticDatar.G.m_base_dic["SkillMaxPoint"].val)
                                                                                : 50;
        int cur = userInfo.ContainsKey("jnd") ? (int)userInfo["jnd"] : 0;
        return Mathf.Clamp(cur, 0, max);
    }

    public static int RemainSkillPoints(this UserData userInfo)
    {
        int max = StaticDatar.G.m_base_dic.ContainsKey("SkillMaxPoint") ? int.Parse(StaticDatar.G.m_base_dic["SkillMaxPoint"].val)
                                                                                : 50;
        // Spending more than the player owns gives 0 rather than a negative number. For example,
        // 40 points with 45 consumed returns 0.
        return Mathf.Clamp(userInfo.SkillPoints() - userInfo.ConsumedSkillPoints(), 0, max);
    }

    public static bool SkillLevelUpSurfficient(this UserData userInfo, int pos, int lv)
    {
        // A level with no cost row costs 0, so this check always passes for it.
        int cost = SkillHelper.LevelUpCost(pos, lv);
        return userInfo.RemainSkillPoints() >= cost;
    }
    
    public static void BuildEquipSkill(List<R3FightSkillInfo> _list, List<EquipData> _EPos)
    {
        // Counts how many equipped items belong to each suit. Items with no equipment row, or with
        // suit 0 or below, are ignored.
        Dictionary<int, int> suit_active = new Dictionary<int, int>();
        foreach (var item in _EPos)
        {
            if (item == null) continue;
            JDequipList t = StaticDatar.G.m_equipList_dic.ContainsKey(item.id) ? StaticDatar.G.m_equipList_dic[item.id] : null;
            if (t == null) continue;
            int suit_id = t.suit;
            if (suit_id > 0)
            {
                if (!suit_active.ContainsKey(suit_id))
                {
                    suit_active.Add(suit_id, 1);
                }
                else
                {
                    suit_active[suit_id] += 1;
                }
            }
        }
        List<int> blist = new List<int>();
        foreach (var item in suit_active.Keys)
        {
            int cnt = suit_active[item];
            // A suit with a single piece never grants anything.
            if (cnt < 2) continue;
            JDequipSuit t = StaticDatar.G.m_equipSuit_dic.ContainsKey(item) ? StaticDatar.G.m_equipSuit_dic[item] : null;
            if (t == null) continue;
            foreach (var attr in t.attr)
            {
                // Every tier whose required piece count is met is granted. For example, 4 pieces
                // of one suit activate the tiers needing 2 and 4 pieces, but not one needing 6.
                if (attr.num > cnt) continue;
                // blist is reused for each tier, so it is cleared before the up to three skill ids
                // of that tier are collected.
                blist.Clear();
                if (attr.skill1 > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(attr.skill1))
                {
                    blist.Add(attr.skill1);
                }
                if (attr.skill2 > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(attr.skill2))
                {
                    blist.Add(attr.skill2);
                }
                if (attr.skill3 > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(attr.skill3))
                {
                    blist.Add(attr.skill3);
                }
                for (int i = 0; i < blist.Count; i++)
                {
                    JDNSkill skill=StaticDatar.G.m_NSkill_dic[blist[i]];
                    // Only skills that have a non-empty Coll are added. Suit skills always go in
                    // at level 1 with no rune.
                    if (skill.Coll != null && skill.Coll.Count > 0)
                    {
                        R3FightSkillInfo info = new R3FightSkillInfo();
                        info.id = blist[i];
                        info.ctype = R3FightSkillClassType.EQUIP;
                        info.fw = 0;
                        info.lv = 1;
                        _list.Add(info);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works the same as the overload above, but takes equipment ids directly instead of EquipData,
    /// so there is no null item to skip.
    /// </summary>
    public static void BuildEquipSkill(List<R3FightSkillInfo> _list, List<int> _EPos)
    {
        Dictionary<int, int> suit_active = new Dictionary<int, int>();
        foreach (var item in _EPos)
        {
            JDequipList t = StaticDatar.G.m_equipList_dic.ContainsKey(item) ? StaticDatar.G.m_equipList_dic[item] : null;
            if (t == null) continue;
            int suit_id = t.suit;
            if (suit_id > 0)
            {
                if (!suit_active.ContainsKey(suit_id))
                {
                    suit_active.Add(suit_id, 1);
                }
                else
                {
                    suit_active[suit_id] += 1;
                }
            }
        }
        List<int> blist = new List<int>();
        foreach (var item in suit_active.Keys)
        {
            int cnt = suit_active[item];
            if (cnt < 2) continue;
            JDequipSuit t = StaticDatar.G.m_equipSuit_dic.ContainsKey(item) ? StaticDatar.G.m_equipSuit_dic[item] : null;
            if (t == null) continue;
            foreach (var attr in t.attr)
            {
                if (attr.num > cnt) continue;
                blist.Clear();
                if (attr.skill1 > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(attr.skill1))
                {
                    blist.Add(attr.skill1);
                }
                if (attr.skill2 > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(attr.skill2))
                {
                    blist.Add(attr.skill2);
                }
                if (attr.skill3 > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(attr.skill3))
                {
                    blist.Add(attr.skill3);
                }
                for (int i = 0; i < blist.Count; i++)
                {
                    JDNSkill skill = StaticDatar.G.m_NSkill_dic[blist[i]];
                    if (skill.Coll != null && skill.Coll.Count > 0)
                    {
                        R3FightSkillInfo info = new R3FightSkillInfo();
                        info.id = blist[i];
                        info.ctype = R3FightSkillClassType.EQUIP;
                        info.fw = 0;
                        info.lv = 1;
                        _list.Add(info);
                    }
                }
            }
        }
    }

    public static List<R3FightSkillInfo> GetFightSkillInfoList(UserData _user_info)
    {
        List<R3FightSkillInfo> rlt = new List<R3FightSkillInfo>();

        //先只有技能源泉的技能和所有装备的套装技能  id,ctype,fw,lv
        for (int i = 1; i < _user_info.SPos.Count; i++)
        {
            // This IsLocked overload compares against the global user's level, not _user_info's
            // level.
            if (IsLocked(_user_info.Occupation, i))
                continue;
            int skillId = GetSkillId((int)_user_info.Occupation, i);
            int runeId = _user_info.GetEquipedRuneId(skillId);	//符文的ID
            int lv = _user_info.GetSkillLevel(skillId);
            R3FightSkillInfo info = new R3FightSkillInfo();
            info.id = skillId;
            info.lv = lv;
            info.fw = runeId;
            info.ctype = R3FightSkillClassType.NORMAL;
            rlt.Add(info);
        }

        //天赋
        for (int i = 0; i < _user_info.talent.Count; i++)
        {
            int talentId = _user_info.talent[i];
            if(talentId > 0)
            {
                // The indexer is used without a key check, so any positive talent id in the user
                // data must exist in the talent table.
                JDNTalent talent = StaticDatar.G.m_NTalent_dic[talentId];
                for (int j = 0; j < talent.skill.Count; j++)
                {
                    if(talent.skill[j] != 0)
                    {
                        // ctype is not set here, so talent entries keep the default value of
                        // R3FightSkillInfo.
                        R3FightSkillInfo info = new R3FightSkillInfo();
                        info.id = talent.skill[j];
                        info.fw = 0;
                        info.lv = 1;
                        rlt.Add(info);
                    }
                }
            }
        }

        //符文随机属性技能
        for (int i = 0; i < _user_info.RPos.Count; i++)
        {
            if (_user_info.RPos[i] != null)
            {
                RuneData rune = _user_info.RPos[i];

                for (int j = 0; j < rune.rand.Count; j++)
                {
                    int runeRandId = rune.rand[j];
                    if (StaticDatar.G.m_runeRandAttr_dic.ContainsKey(runeRandId))
                    {
                        // skill_list is indexed by occupation minus one, so the occupation enum
                        // values are expected to start at 1.
                        int skillId = StaticDatar.G.m_runeRandAttr_dic[runeRandId].skill_list[(int)_user_info.Occupation - 1];
                        if (skillId > 0)
                        {
                            R3FightSkillInfo info = new R3FightSkillInfo();
                            info.id = skillId;
                            info.fw = 0;
                            info.lv = 1;
                            info.ctype = R3FightSkillClassType.HUFU;
                            info.shipin_icon = StaticDatar.G.m_runeRandAttr_dic[runeRandId].icon;
                            rlt.Add(info);
                            // Each rune contributes at most one skill: the first random attribute
                            // that maps to a positive skill id for this occupation.
                            break;
                        }
                    }
                }
            }
        }

        //套装技能被动生效技能
        BuildEquipSkill(rlt, _user_info.EPos);

        return rlt;
    }

    public static void Release()
    {
        // The next access to any cache rebuilds it from StaticDatar.
        mSkillPosMap = null;
        mMaxLevelMap = null;
        mRuneSkillMap = null;
    }
}
