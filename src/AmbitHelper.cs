/*
 * Reads floor data from the static config tables and the current user's ambit state. It exposes
 * floor bounds, blessing progress, per-floor lookups, and per-occupation attribute, head-frame and
 * skill data. Level bounds, blessing config and the attribute and head-frame maps are computed on
 * first access and kept in static fields. Release drops only the attribute and head-frame caches,
 * which rebuild on next use; MaxLevel, MinLevel and the blessing values stay cached. Progress,
 * BlessingValue and RestBlessingValue combine UserInfo.ambit with the exp column of the table.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public static class AmbitHelper
{
    /// <summary>
    /// -1 means not yet computed, so the first read of MaxLevel scans the table keys.
    /// </summary>
    private static int mMaxLevel = -1;
    /// <summary>
    /// Int32.MaxValue means not yet computed; MinLevel scans the keys on its first read.
    /// </summary>
    private static int mMinLevel = Int32.MaxValue;
    /// <summary>
    /// Both blessing fields stay -1 until SetBlessingConfig parses the AmbitExp base entry.
    /// </summary>
    private static int mBlessingItemId = -1;
    private static int mIncreaseBlessing = -1;
    /// <summary>
    /// Keyed by occupation (zhiye), then floor. Built lazily by InitAmbitAttMap and set back to
    /// null by Release.
    /// </summary>
    private static Dictionary<int, Dictionary<int, List<AttrEffect>>> mAmbitAttMap = null;
    /// <summary>
    /// Caches TotalAmbitAttr results by occupation, then floor. It is created eagerly, so Release
    /// clears it rather than nulling it.
    /// </summary>
    private static Dictionary<int, Dictionary<int, List<AttrEffect>>> mTotalAttMap = new Dictionary<int, Dictionary<int, List<AttrEffect>>>();
    /// <summary>
    /// Maps occupation to floor to head value; built lazily by InitHeadFrameMap.
    /// </summary>
    private static Dictionary<int, Dictionary<int, int>> mHeadFrameMap = null;

    public static int MaxLevel
    {
        get
        {
            if (mMaxLevel == -1)
            {
                Dictionary<string, JDNAmbit>.KeyCollection.Enumerator etor = StaticDatar.G.m_NAmbit_dic.Keys.GetEnumerator();
                while (etor.MoveNext())
                {
                    // Table keys are strings, so each one is parsed; a non-numeric key makes
                    // Int32.Parse throw FormatException.
                    int each = Int32.Parse(etor.Current);
                    if (each > mMaxLevel)
                    {
                        mMaxLevel = each;
                    }
                }
            }
            return mMaxLevel;
        }
    }

    public static Boolean IsMaxLevel
    {
        get { return MaxLevel == AmbitLevel; }
    }

    public static int MinLevel
    {
        get
        {
            if (mMinLevel == Int32.MaxValue)
            {
                Dictionary<string, JDNAmbit>.KeyCollection.Enumerator etor = StaticDatar.G.m_NAmbit_dic.Keys.GetEnumerator();
                while (etor.MoveNext())
                {
                    int each = Int32.Parse(etor.Current);
                    if (each < mMinLevel)
                    {
                        mMinLevel = each;
                    }
                }
            }
            return mMinLevel;
        }
    }

    public static int BlessingItemId
    {
        get
        {
            SetBlessingConfig();
            return mBlessingItemId;
        }
    }

    public static int IncreaseBlessing
    {
        get
        {
            SetBlessingConfig();
            return mIncreaseBlessing;
        }
    }

    private static void SetBlessingConfig()
    {
        // Parsing repeats while either field is still -1, so a value with only one part is re-read
        // on every access. For example, a value like "1001&5" gives item id 1001 and an increase
        // of 5.
        if (mBlessingItemId == -1 || mIncreaseBlessing == -1)
        {
            JDbase tbBlessing = StaticDatar.G.m_base_dic["AmbitExp"];
            string[] vals = tbBlessing.val.Split('&');
            if (vals.Length > 0)
            {
                mBlessingItemId = Int32.Parse(vals[0]);
            }
            if (vals.Length > 1)
            {
                mIncreaseBlessing = Int32.Parse(vals[1]);
            }
        }
    }

    public static int AmbitLevel
    {
        // ambit[0] holds the current floor, and BlessingValue reads ambit[1] as the blessing.
        get { return GameCore.GameInfo.UserInfo.ambit[0]; }
    }

    public static int BlessingValue
    {
        get
        {
            // At the top floor the stored blessing is ignored and the exp of the floor below is
            // reported. CurMaxExp uses that same floor, so with MaxLevel 10 and MaxExp(9) = 500
            // both give 500: Progress is 1 and RestBlessingValue is 0.
            if (AmbitLevel != MaxLevel)
            {
                return GameCore.GameInfo.UserInfo.ambit[1];
            }
            else
            {
                return MaxExp(MaxLevel - 1);
            }
        }
    }

    public static int RestBlessingValue
    {
        get
        {
            return CurMaxExp - BlessingValue;
        }
    }

    public static int CurMaxExp
    {
        get
        {
            if (AmbitLevel != MaxLevel)
            {
                return MaxExp(AmbitLevel);
            }
            else
            {
                return MaxExp(AmbitLevel - 1);
            }
        }
    }

    public static JsonDic<JDNAmbit> AmbitTable
    {
        get { return StaticDatar.G.m_NAmbit_dic; }
    }

    /// <summary>
    /// Returns the floor's ulv. A floor missing from the table is clamped: above MaxLevel uses the
    /// top entry, and anything else uses the MinLevel entry, including gaps inside the range.
    /// </summary>
    public static int LimitLevel(int floor)
    {
        if (AmbitTable.ContainsKey(floor))
        {
            return AmbitTable[floor].ulv;
        }
        else
        {
            if (floor > MaxLevel)
            {
                return AmbitTable[MaxLevel].ulv;
            }
            else
            {
                return AmbitTable[MinLevel].ulv;
            }
        }
    }

    /// <summary>
    /// Uses the same clamping as LimitLevel, applied to the battle column.
    /// </summary>
    public static int StageId(int floor)
    {
        if (AmbitTable.ContainsKey(floor))
        {
            return AmbitTable[floor].battle;
        }
        else
        {
            if (floor > MaxLevel)
            {
                return AmbitTable[MaxLevel].battle;
            }
            else
            {
                return AmbitTable[MinLevel].battle;
            }
        }
    }

    /// <summary>
    /// Unknown floors give 0, which makes Progress fall back to 0.
    /// </summary>
    public static int MaxExp(int floor)
    {
        if (AmbitTable.ContainsKey(floor))
        {
            return AmbitTable[floor].exp;
        }
        else
        {
            return 0;
        }
    }

    public static float Progress
    {
        get
        {
            // This guard prevents a division by zero when the current floor has no exp entry.
            if (CurMaxExp > 0)
            {
                return ((float)BlessingValue / (float)CurMaxExp);
            }
            else
            {
                return 0;
            }
        }
    }

    public static List<AttrEffect> AmbitBuffAtt(OccType occ, int floor)
    {
        InitAmbitAttMap();
        return mAmbitAttMap.GetElement((int)occ).ContainsKey(floor) ? mAmbitAttMap.GetElement((int)occ).GetElement(floor) : new List<AttrEffect>();
    }

    private static void InitAmbitAttMap()
    {
        if (mAmbitAttMap == null)
        {
            mAmbitAttMap = new Dictionary<int, Dictionary<int, List<AttrEffect>>>();
            List<JDNAmbitAtt> ambitAtts = StaticDatar.G.m_NAmbitAtt_list;
            for (int i = 0; i < ambitAtts.Count; ++i)
            {
                JDNAmbitAtt ambitAtt = ambitAtts[i];
                // Only the first config row for each occupation and floor is kept; later
                // duplicates are ignored.
                if (!mAmbitAttMap.ContainsKey(ambitAtt.zhiye))
                {
                    mAmbitAttMap.Add(ambitAtt.zhiye, new Dictionary<int, List<AttrEffect>>());
                }
                if (!mAmbitAttMap[ambitAtt.zhiye].ContainsKey(ambitAtt.floor))
                {
                    // The row's own attr list is stored, not a copy.
                    mAmbitAttMap[ambitAtt.zhiye].Add(ambitAtt.floor, ambitAtt.attr);
                }
            }
        }
    }

    /// <summary>
    /// Sums the attributes of every floor up to and including floor for occ, merging entries that
    /// share id and type. Each result is cached, so repeated calls return the same list.
    /// </summary>
    public static List<AttrEffect> TotalAmbitAttr(OccType occ, int floor)
    {
        InitAmbitAttMap();
        if (!mTotalAttMap.ContainsKey((int)occ))
        {
            mTotalAttMap.Add((int)occ, new Dictionary<int, List<AttrEffect>>());
        }
        if (!mTotalAttMap[(int)occ].ContainsKey(floor))
        {
            // The list is registered before it is filled, so an occupation with no attribute rows
            // caches an empty list and returns it on later calls.
            mTotalAttMap[(int)occ].Add(floor, new List<AttrEffect>());
            List<AttrEffect> totalAtts = mTotalAttMap[(int)occ][floor];
            if (!mAmbitAttMap.ContainsKey((int)occ))
            {
                return totalAtts;
            }
            Dictionary<int, List<AttrEffect>>.Enumerator occAmbitatts = mAmbitAttMap[(int)occ].GetEnumerator();
            while (occAmbitatts.MoveNext())
            {
                // Floors above the requested one do not contribute to the total.
                if (occAmbitatts.Current.Key > floor)
                {
                    continue;
                }
                List<AttrEffect> atts = occAmbitatts.Current.Value;
                for (int i = 0; i < atts.Count; ++i)
                {
                    AttrEffect temp = totalAtts.Find(delegate(AttrEffect att)
                    {
                        return att.id == atts[i].id && att.type == atts[i].type;
                    });
                    if (temp == null)
                    {
                        // Copying the entry means the merge below changes only the total, never
                        // the AttrEffect objects held in mAmbitAttMap.
                        AttrEffect totalAtt = new AttrEffect();
                        totalAtt.id = atts[i].id;
                        totalAtt.type = atts[i].type;
                        totalAtt.sub = atts[i].sub;
                        totalAtt.val = atts[i].val;
                        totalAtt.desc = atts[i].desc;
                        totalAtts.Add(totalAtt);
                    }
                    else
                    {
                        // sub == 1 marks a negative value. Both sides become signed ints, are
                        // added, and are split back into sign and magnitude. For example, 5 (sub
                        // 0) plus 8 (sub 1) gives -3, stored as sub 1, val 3.
                        int tempv = temp.sub == 1 ? temp.val * -1 : temp.val;
                        int atti = atts[i].sub == 1 ? atts[i].val * -1 : atts[i].val;
                        int result = tempv + atti;
                        temp.sub = result < 0 ? 1 : 0;
                        temp.val = Mathf.Abs(result);
                    }
                }
            }
        }
        return mTotalAttMap[(int)occ][floor];
    }

    /// <summary>
    /// Returns the cached inner dictionary for occ, or a fresh empty one for an unknown occupation.
    /// </summary>
    public static Dictionary<int, int> HeadFrameMap(OccType occ)
    {
        InitHeadFrameMap();
        if (mHeadFrameMap.ContainsKey((int)occ))
        {
            return mHeadFrameMap[(int)occ];
        }
        else
        {
            return new Dictionary<int, int>();
        }
    }

    private static void InitHeadFrameMap()
    {
        if (mHeadFrameMap == null)
        {
            mHeadFrameMap = new Dictionary<int, Dictionary<int, int>>();
            List<JDNAmbitAtt> ambitAtts = StaticDatar.G.m_NAmbitAtt_list;
            for (int i = 0; i < ambitAtts.Count; i++)
            {
                JDNAmbitAtt ambitAtt = ambitAtts[i];
                if (!mHeadFrameMap.ContainsKey(ambitAtt.zhiye))
                {
                    mHeadFrameMap.Add(ambitAtt.zhiye, new Dictionary<int, int>());
                }
                // Keeps the first row per floor that has a positive head value; rows with head <=
                // 0 add no entry.
                if (!mHeadFrameMap[ambitAtt.zhiye].ContainsKey(ambitAtt.floor) && ambitAtt.head > 0)
                {
                    mHeadFrameMap[ambitAtt.zhiye].Add(ambitAtt.floor, ambitAtt.head);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilt on every call without caching. It lists (floor, skill) pairs in config order for
    /// rows of occ, skipping ids &lt;= 0 and ids absent from the skill table.
    /// </summary>
    public static List<AmbitUnlockedSkill> UnlockSkills(OccType occ)
    {
        List<AmbitUnlockedSkill> unlockSkills = new List<AmbitUnlockedSkill>();
        for (int i = 0; i < StaticDatar.G.m_NAmbitAtt_list.Count; i++)
        {
            JDNAmbitAtt ambitAtt = StaticDatar.G.m_NAmbitAtt_list[i];
            if (ambitAtt.zhiye == (int)occ)
            {
                for (int j = 0; j < ambitAtt.skill.Count; j++)
                {
                    int skillId = ambitAtt.skill[j];
                    if (skillId > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(skillId))
                    {
                        unlockSkills.Add(new AmbitUnlockedSkill
                            {
                                Floor = ambitAtt.floor,
                                SkillId = skillId
                            });
                    }
                }
            }
        }
        return unlockSkills;
    }

    /// <summary>
    /// The min/max level and blessing fields keep their cached values here; only the attribute and
    /// head-frame maps are reset.
    /// </summary>
    public static void Release()
    {
        mAmbitAttMap = null;
        mHeadFrameMap = null;
        mTotalAttMap.Clear();
    }
}

/// <summary>
/// Pairs a skill id with the floor of the config row that lists it, as produced by UnlockSkills.
/// </summary>
public class AmbitUnlockedSkill
{
    public int Floor;
    public int SkillId;
}
