/*
 * Talent table lookups and per-user talent state checks. Talent position rows are cached per
 * occupation on first use. A slot counts as usable only if it is within the occupation's talent
 * count and its unlock level has been reached. Active slots are tracked in talentPos.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class TalentHelper
{
    public static JsonDic<JDNTalent> Table
    {
        get
        {
            return StaticDatar.GetSingle().m_NTalent_dic;
        }
    }

    public static int TalentCount(OccType occ)
    {
        // A position row counts only if at least one of its skill ids exists in the talent table.
        // Rows whose ids are all missing or zero do not count.
        var posLst = from t in StaticDatar.GetSingle().m_NTalentPos_list where t.zhiye == (int)occ select t;
        int rlt = 0;
        foreach (var item in posLst)
        {
            bool hasTalrnt = false;
            foreach (var skill in item.skill)
            {
                if (Table.ContainsKey(skill))
                {
                    hasTalrnt = true;
                    break;
                }
            }
            if (hasTalrnt)
                rlt++;
        }
        return rlt;
    }

    public static bool IsTalentLocked(this UserData userData, int groupId)
    {
        return userData.IsTalentLevelLocked(groupId)
                || !userData.IsTalentActived(groupId);
    }

    public static bool IsTalentLevelLocked(this UserData userData, int groupId)
    {
        if (userData == null) { return false; }
        // For example, an occupation with 5 counted positions reports groupId 6 as locked,
        // whatever the level.
        if (TalentCount(userData.Occupation) < groupId)
        {
            return true;
        }
        return UnlockedLv(userData.Occupation, groupId) > userData.Level;
    }

    public static bool IsTalentActived(this UserData userData, int groupId)
    {
        // Both this check and the level check report false for a null user, so IsTalentLocked
        // throws nothing but reports locked.
        if (userData == null) return false;
        return userData.talentPos.Contains(groupId);
    }

    public static int ActiveTalentPos(this UserData userData)
    {
        int alterPos = 0;
        // Returns the first slot from 1 upward that is neither active nor level-locked, or 0 when
        // there is none. Slot 0 is never returned as a real position.
        for (int i = 1; i < userData.talent.Count; i++)
        {
            if (!userData.talentPos.Contains(i) && !userData.IsTalentLevelLocked(i))
            {
                alterPos = i;
                break;
            }
        }
        return alterPos;
    }

    static Dictionary<OccType, Dictionary<int, JDNTalentPos>> mTalentPosMap;
    public static Dictionary<OccType, Dictionary<int, JDNTalentPos>> TalentPosMap
    {
        get
        {
            InitTalentPosMap();
            return mTalentPosMap;
        }
    }
    public static int UnlockedLv(OccType occupation, int groupId)
    {
        InitTalentPosMap();
        return mTalentPosMap[occupation].ContainsKey(groupId)
            ? mTalentPosMap[occupation][groupId].ulv
            : int.MaxValue;
    }

    public static void InitTalentPosMap()
    {
        if (mTalentPosMap == null)
        {
            mTalentPosMap = new Dictionary<OccType, Dictionary<int, JDNTalentPos>>();
            var talentPosList = StaticDatar.GetSingle().m_NTalentPos_list;
            foreach (var item in talentPosList)
            {
                if (!mTalentPosMap.ContainsKey((OccType)item.zhiye))
                {
                    mTalentPosMap.Add((OccType)item.zhiye, new Dictionary<int, JDNTalentPos>());
                }
                // Add throws if two rows share an occupation and position.
                mTalentPosMap[(OccType)item.zhiye].Add(item.pos, item);
            }
        }
    }

    public static List<AttrEffect> BuffAttrs(int talentId, bool remove)
    {
        List<AttrEffect> list = new List<AttrEffect>();
        if (Table.ContainsKey(talentId))
        {
            // The copy means that replacing entries below leaves the table's own list unchanged.
            list = new List<AttrEffect>(Table[talentId].attr);
            if (remove)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    // With remove set, sub is flipped: 0 becomes 1 and any other value becomes 0.
                    // An unknown talent id returns an empty list.
                    list[i] = new AttrEffect() { id = item.id, val = item.val, type = item.type, sub = item.sub == 0 ? 1 : 0, desc = item.desc };
                }
            }
        }
        return list;
    }

    public static void ApplyTalent(this UserData userData, int talentId, int pos, bool apply)
    {
        if (Table.ContainsKey(talentId))
        {
                // Recalculation runs on the global user info for any talent id in the table; the
                // pos and apply arguments are not read here.
                BasicHelper.RecalculateAttributes(GameCore.GameInfo.UserInfo);
                FightValueChangeControl.ShowFightValueChange();
        }
    }
}
