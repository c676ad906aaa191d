using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// One piece of equipment as the server keeps it (key, static id, level, advancement, power-up
/// count, random attributes), with its attributes worked out from the static data the way
/// BasicHelper.CalculateEquip adds them to the role, enchanting aside. An empty key is an
/// equipment the player doesn't own, shown from its static row alone.
/// </summary>
public class EquipData
{
    public string key = string.Empty;
    public int id;
    public int lv;
    public int adv;
    public int jg;
    public List<int> RandAttr = new List<int>();
    public bool IsEquiped;

    public JDequipList Data
    {
        get { return StaticDatar.G.m_equipList_dic.ContainsKey(id) ? StaticDatar.G.m_equipList_dic[id] : null; }
    }

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(key); }
    }

    /// <summary>
    /// Advancement scales in ten-thousandths: adv row 500 gives 1.05; no advancement gives 1.
    /// </summary>
    public float AdvFactor
    {
        get
        {
            if (adv > 0 && StaticDatar.G.m_equipAdvSet_dic.ContainsKey(adv))
            {
                return (10000 + StaticDatar.G.m_equipAdvSet_dic[adv].adv) / 10000.0f;
            }
            return 1f;
        }
    }

    public JDequipLv EquipLvUpInfo
    {
        get
        {
            JDequipList data = Data;
            if (data == null)
            {
                return null;
            }
            int lvId = EquipHelper.EquipLevelUpId(data.lvlupType, lv);
            return StaticDatar.G.m_equipLv_dic.ContainsKey(lvId) ? StaticDatar.G.m_equipLv_dic[lvId] : null;
        }
    }

    public bool IsMaxLevel
    {
        get { return Data == null || lv >= Data.lvLimit; }
    }

    public bool CanLevelUp
    {
        get { return !IsEmpty && !IsMaxLevel; }
    }

    /// <summary>
    /// The power-up table holds a row for each count still open; past its last row the
    /// equipment is powered up to the full.
    /// </summary>
    public bool IsMaxSubAttr
    {
        get { return Data == null || !StaticDatar.G.m_equipJG_dic.ContainsKey(jg); }
    }

    public bool CanPowerUp(int num)
    {
        if (IsEmpty || Data == null)
        {
            return false;
        }
        for (int i = 0; i < num; i++)
        {
            if (!StaticDatar.G.m_equipJG_dic.ContainsKey(jg + i))
            {
                return false;
            }
        }
        return true;
    }

    public bool CanEvolve
    {
        get { return !IsEmpty && Data != null && Data.evolve != null; }
    }

    public bool CanRandAttr
    {
        get { return !IsEmpty && Data != null && RandAttr.Count > 0; }
    }

    public string GetEquipType()
    {
        JDequipList data = Data;
        if (data == null)
        {
            return string.Empty;
        }
        return data.GetEquipType() == EquipType.WEAPON ? data.GetWeaponTypeName() : data.GetArmorPartName();
    }

    /// <summary>
    /// The base attribute scaled by advancement, and the main attributes scaled by the level's
    /// strengthening percent and by advancement: main a=200 at strengthening 50 and no
    /// advancement gives 300.
    /// </summary>
    public List<AttrEffect> AttrEffects
    {
        get
        {
            List<AttrEffect> effects = new List<AttrEffect>();
            JDequipList data = Data;
            if (data == null)
            {
                return effects;
            }
            float advFactor = AdvFactor;
            JDequipLv str = EquipLvUpInfo;
            float strFactor = str != null ? (str.attr + 100f) / 100.0f : 1f;
            if (data.baseAttr != null && data.baseAttr.a != 0)
            {
                AttrEffect baseEffect = new AttrEffect();
                baseEffect.Initialize(data.baseAttr.i, Mathf.FloorToInt(data.baseAttr.a * advFactor));
                effects.Add(baseEffect);
            }
            for (int i = 0; i < data.mainAttr.Count; i++)
            {
                AttrEffect mainEffect = new AttrEffect();
                mainEffect.Initialize(data.mainAttr[i].i, Mathf.FloorToInt(data.mainAttr[i].a * strFactor * advFactor));
                effects.Add(mainEffect);
            }
            return effects;
        }
    }

    /// <summary>
    /// AttrEffects with the random attributes added.
    /// </summary>
    public List<AttrEffect> AllAttrEffects
    {
        get
        {
            List<AttrEffect> effects = AttrEffects;
            for (int i = 0; i < RandAttr.Count; i++)
            {
                if (StaticDatar.G.m_attrSet_dic.ContainsKey(RandAttr[i]))
                {
                    effects.Add(StaticDatar.G.m_attrSet_dic[RandAttr[i]].attr);
                }
            }
            return BasicHelper.TotalEffects(effects);
        }
    }

    /// <summary>
    /// Takes the level the server granted; the role's attributes follow when it is worn.
    /// </summary>
    public void SetLevel(int level)
    {
        lv = level;
        if (!IsEmpty && GameInfo.UserInfo.IsEquiped(key))
        {
            BasicHelper.RecalculateAttributes(GameInfo.UserInfo);
        }
    }

    public void CopyFrom(EquipData other)
    {
        key = other.key;
        id = other.id;
        lv = other.lv;
        adv = other.adv;
        jg = other.jg;
        RandAttr = new List<int>(other.RandAttr);
        IsEquiped = other.IsEquiped;
    }
}
