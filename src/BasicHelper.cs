/*
 * Rebuilds a character's attribute table from static config and returns a power rating, with
 * helpers for stat text, item usability, item matching, formula text and easing. UserData.attr is
 * a list indexed by attribute id, and each entry holds per-type slots: slot 0 is a flat amount and
 * slot 1 a percentage in ten-thousandths. RecalculateAttributes zeroes that table, then each
 * Calculate step adds its share through SumBuffAttr, so every step only accumulates. Talent
 * conversions are queued in a shared static list during the pass and applied once all other
 * sources are in, and the rating is computed last from the finished table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;
using NetworkFrame;
using System;
using System.Text.RegularExpressions;

public static class BasicHelper {
	#region
	/// <summary>
	/// Bounds the tier search in SoulUserLevel. CalculateSoulBook reloads it from the
	/// "SoulMaxLevel" base config on every pass, falling back to 10.
	/// </summary>
	public static int SoulMaxLevel = 10;

	/// <summary>
	/// Conversion rules queued by CalculateTalent and consumed by CalculateAttrTransformation. Each
	/// is a list of four ints: divisor, source id, multiplier, target id. CalculateBase clears it
	/// at the start of a pass and the transformation clears it after use, so rules never carry over
	/// between recalculations.
	/// </summary>
	static List<List<int>> TransformAttrInfoList = new List<List<int>>();

	/// <summary>
	/// One shared evaluator that ProcessFormula reuses for every formula it finds.
	/// </summary>
	static Calculator mCalculator = new Calculator();

	/// <summary>
	/// Maps each class to a short string key. This map and the one below are not read anywhere in
	/// this class.
	/// </summary>
	public static Dictionary<OccType, string> OccupationIconMap = new Dictionary<OccType, string>()
	{
		{ OccType.WARRIOR, "zs" },
		{ OccType.PALADIN, "qs" },
		{ OccType.RUGUE, "ck" },
		{ OccType.HUNTER, "lr" },
		{ OccType.MAGE, "fs" },
		{ OccType.PRIEST, "js" }
	};

	public static Dictionary<OccType, string> OccupationDetailIconMap = new Dictionary<OccType, string>()
	{
		{ OccType.WARRIOR, "warrior" },
		{ OccType.PALADIN, "paladin" },
		{ OccType.RUGUE, "assassin" },
		{ OccType.HUNTER, "hunter" },
		{ OccType.MAGE, "mage" },
		{ OccType.PRIEST, "priest" }
	};

	/// <summary>
	/// Sorts ascending; CalculateElement uses it to bring the lowest element level to index 0.
	/// </summary>
	static Comparison<int> compare = (a, b) => { return a-b; };

	public static string AttrName(int attrid)
    {
        string attr = StaticDatar.G.m_NAttrDesc_dic.GetElement(attrid).desc;
        return attr;
    }

    /// <summary>
    /// Builds an NGUI colour tag from the RGB channels, flooring each channel after scaling to
    /// 0–255; alpha is ignored. For example, (1, 0.5, 0) gives 255, 127, 0, which is written as
    /// "[FF7F00]".
    /// </summary>
    public static string HexCode(this Color color)
    {
        return string.Format("[{0:X2}{1:X2}{2:X2}]",Mathf.FloorToInt(color.r*255),Mathf.FloorToInt(color.g*255),Mathf.FloorToInt(color.b*255));
    }


    ///计算属性百分比
    /// <param name="value">基础属性值.</param>
    /// <param name="percentageValue">百分比属性值(1-100).</param>
    public static int FinalAttr(int value, int percentageValue)
    {
        // The percentage is read in ten-thousandths and the result is rounded up. For example, a
        // value of 200 with a percentage of 1500 gives 200 × 1.15 = 230.
        return Mathf.CeilToInt(value * (1+(percentageValue / 10000.0f)));
    }

    /// <summary>
    /// 玩家信息中的职业ID to String
    /// </summary>
    public static string OccupationName(this OccType occ)
    {
        return StaticDatar.GetSingle().m_NClass_dic.GetElement((int)occ).name;
    }

	#endregion
	#region UserData Basic
	/// <summary>
	/// Merges effects that share both id and type into one signed total, stored as a magnitude plus
	/// a sub flag (1 means negative). Each first occurrence is copied, so the input objects are
	/// never changed. The desc comes from the first occurrence. Example: +50 followed by sub=1 val
	/// 80 gives 50 − 80 = −30, stored as sub 1, val 30.
	/// </summary>
	public static List<AttrEffect> TotalEffects(List<AttrEffect> atts)
	{
	    List<AttrEffect> totalDic = new List<AttrEffect>();
        for (int i = 0; i < atts.Count; i++)
        {
            var totalValue = totalDic.Find((att) => { return att.id == atts[i].id && att.type == atts[i].type; });
            if (totalValue == null)
            {
                AttrEffect total = new AttrEffect();
                total.id = atts[i].id;
                total.type = atts[i].type;
                total.sub = atts[i].sub;
                total.val = atts[i].val;
                total.desc = atts[i].desc;

                totalDic.Add(total);
            }
            else
            {
                AttrEffect att1 = atts[i];
                // Turns both stored magnitudes back into signed numbers before adding them, then
                // splits the sum back into a flag and a magnitude.
                int value1 = (totalValue.sub == 1) ? totalValue.val * -1 : totalValue.val;
                int value2 = (att1.sub == 1) ? att1.val * -1 : att1.val;
                int data = value1 + value2;

                totalValue.sub = (data < 0) ? 1 : 0;
                totalValue.val = Mathf.Abs(data);
            }
        }
        return totalDic;
	}

    /// <summary>
    /// Returns final minus origin, done by flipping the sign of every origin effect and merging
    /// both lists. If either list is null, an empty list is returned instead.
    /// </summary>
    public static List<AttrEffect> DiffEffects(List<AttrEffect> final, List<AttrEffect> origin)
    {
        if (final != null && origin != null)
        {
            return TotalEffects((final.Concat(InvertEffects(origin))).ToList());
        }
        else
        {
            return new List<AttrEffect>();
        }
        
    }

    /// <summary>
    /// Copies each effect with its sign flipped. A sub of 0 becomes 1, and any other sub value
    /// becomes 0.
    /// </summary>
    public static List<AttrEffect> InvertEffects(List<AttrEffect> atts)
    {
        List<AttrEffect> invertValues = new List<AttrEffect>();

        for (int i = 0; i < atts.Count; i++)
        {
            invertValues.Add(new AttrEffect());
            invertValues[i].desc = atts[i].desc;
            invertValues[i].id = atts[i].id;
            invertValues[i].type = atts[i].type;
            invertValues[i].val = atts[i].val;
            invertValues[i].sub = (atts[i].sub == 0) ? 1 : 0;
        }

        return invertValues;
    }

	/// <summary>
	/// 清零属性
	/// </summary>
    public static void ClearAttributes(this UserData userData)
    {
        // Must run before any Calculate step, because every step adds with += and would otherwise
        // stack on the previous pass.
        for (int i = 0; i < userData.attr.Count; i++)
        {
            for (int j = 0; j < userData.attr[i].Count; j++)
            {
                userData.attr[i][j] = 0;
            }
        }
    }

    /// <summary>
    /// 计算属性并返回新的战力值
    /// </summary>
    public static int RecalculateAttributes(this UserData userData)
    {
        // The order matters. CalculateBase resets the conversion queue and CalculateTalent fills
        // it. CalculateAttrTransformation must come after every additive source, because it reads
        // the source attribute's flat and percentage totals. The rating must come last because it
        // reads the finished table.
        userData.ClearAttributes();

        userData.CalculateBase();
		userData.LogAttr("base");

        userData.CalculateTitle();
		userData.LogAttr("title");

        userData.CalculateAmbit();
		userData.LogAttr("ambit");
        userData.CalculateTalent();
		userData.LogAttr("talent");
        userData.CalculateElement();
		userData.LogAttr("element");

        userData.CalculateEquip();
		userData.LogAttr("equip");
        userData.CalculateRune();
		userData.LogAttr("rune");
        userData.CalculateGem();
		userData.LogAttr("gem");
        userData.CalculateMedal();
		userData.LogAttr("medal");
	
		userData.CalculateSoulBook();
		userData.LogAttr("soul");
        userData.CalculateValkyrja();	
		userData.LogAttr("pet");
		userData.CalculateWingValue();
		userData.LogAttr("wing");
        userData.CalculateHonor();
		userData.LogAttr("honor");
		
		userData.CalculateAttrTransformation();
		userData.LogAttr("transfer");

        // CalculateFightValue also stores the rating on userData under "ap", and the next line
        // pushes userData.FightValue to the display control.
        var fightValue = userData.CalculateFightValue();
        FightValueChangeControl.SetFightValue(userData.FightValue);
        HonorHelper.SetHonorValue(userData.HonorLv);

        Single<EventManager>.Instance.SendEvent("AttributeUpdate");
        return fightValue;
    }

	static void LogAttr(this UserData userData, string n)
	{
	}

    public static void SumBuffAttrFromArr(this UserData userData, List<AttrEffect> buffs)
    {
        if (buffs == null) { return; }

        for (int j = 0; j < buffs.Count; j++)
        {
            SumBuffAttr(userData, buffs[j]);
        }
    }

    public static void SumBuffAttr(this UserData userData, AttrEffect buff)
    {
        // Zero values are skipped. Ids past the end of the attribute table are silently ignored.
        // The type is used directly as the slot index, so it must be within the inner list's
        // range.
        if (buff.val == 0) { return; }

        int id = buff.id;
        if (userData.attr.Count <= id) { return; }

        int transType = buff.type;
        int buffValue = (buff.sub == 1) ? buff.val * -1 : buff.val;
        userData.attr[id][transType] += buffValue; 
    }

    /// <summary>
    /// Same accumulation as the AttrEffect overload, for suit bonus entries.
    /// </summary>
    public static void SumBuffAttr(this UserData userData, SuitAttrEffect buff)
    {
        if (buff.val == 0) { return; }
        
        int id = buff.id;
        if (userData.attr.Count <= id) { return; }

        int transType = buff.type;
        int buffValue = (buff.sub == 1) ? buff.val * -1 : buff.val;
        userData.attr[id][transType] += buffValue; 
    }

    public static void CalculateBase(this UserData userData)
    {
        #region 角色基础属性到属性字典
        var classDic = StaticDatar.G.m_NClass_dic;
        // The class row is looked up from GameInfo.UserInfo's occupation, not from the userData
        // passed in.
        List<InitAttrInfo> initAttReList = classDic[(int)GameInfo.UserInfo.Occupation].initAttr;
        for (int j = 0; j < initAttReList.Count; j++)
        {
            int id = initAttReList[j].id;
            if (userData.attr.Count <= id) { continue; }

            // Growth scales linearly with level and is truncated to an int. For example, init 100
            // with grow 2.5 at level 7 gives 117.5, stored as 117.
            float initValue = initAttReList[j].initValue + initAttReList[j].grow * userData.Level;
            userData.attr[id][0] += (int)initValue;
        }
		// Starts each pass with an empty conversion queue, before CalculateTalent adds the
		// unlocked rules.
		TransformAttrInfoList.Clear();
        #endregion
    }

    public static void CalculateTitle(this UserData userData)
    {
        // TUse[1] holds the equipped title id. If the id has no config row or TitleHelper reports
        // the title unavailable, nothing is added.
        int useTitleModelID = userData.TUse[1];

        int occupation = (int)GameInfo.UserInfo.Occupation;

        int key = useTitleModelID;
        JDNTitleAttr dataToAdd = (StaticDatar.G.m_NTitleAttr_dic.ContainsKey(key)) ? StaticDatar.G.m_NTitleAttr_dic[key] : null;
        if (dataToAdd == null) { return; }

        if (TitleHelper.TitleAvalible(useTitleModelID))
        {
            SumBuffAttrFromArr(userData, dataToAdd.attr);

        }
    }

    /// <summary>
    /// 装备附魔
    /// </summary>
    public static void CalculateEquip(this UserData data)
    {
        // min_lv tracks the lowest enhancement level across the slots and starts at −1 for "none
        // seen". An empty slot sets it to 0, and 0 is only replaced by a negative level, so any
        // empty slot blocks the enhancement achievement bonus below.
        int min_lv = -1;
        Dictionary<int, int> suits = new Dictionary<int, int>();
        var enchant_value = StaticDatar.G.m_enchantLv_dic;
        foreach (var tar in data.EPos)
        {
			if(tar == null) {min_lv = 0; continue;}

            JDequipList item = StaticDatar.G.m_equipList_dic.ContainsKey(tar.id) ? StaticDatar.G.m_equipList_dic[tar.id] : null; 
            if (item == null) { continue; }

			ArmorPartType partType = tar.Data.GetArmorPartType();
            
            // Enchant entries are indexed by armour part. A part with no entry contributes 0%, and
            // the enchant levels for a part are summed in ten-thousandths.
            List<int> enchants = (data.enchant.Count > (int)partType)? data.enchant[(int)partType] : new List<int>();
            int enchant_percent = 0;
            foreach (var enchant in enchants)
            {
                enchant_percent += enchant_value[enchant].att;
            }

            int suit = item.suit;
            if (suit > 0)
            {
                if (!suits.ContainsKey(suit))
                {
                    suits.Add(suit, 1);
                }
                else
                {
                    suits[suit] += 1;
                }
            }


            JDequipLv str = tar.EquipLvUpInfo;
            int adv_percent = 0;
            if (tar.adv > 0)
            {
                // An advance level with no config row leaves adv_percent at 0, so the item is not
                // scaled by advancement.
                var advData = StaticDatar.G.m_equipAdvSet_dic.ContainsKey(tar.adv)?StaticDatar.G.m_equipAdvSet_dic[tar.adv]:null;
                if (advData != null)
                {
                    adv_percent = advData.adv;
                }
            }
            #region 装备基础属性
            if (item.baseAttr.i < data.attr.Count)
            {
                // The base attribute scales only by advancement. Example: base 100 with adv 500
                // gives floor(100 × 1.05) = 105.
                data.attr[item.baseAttr.i][0] += Mathf.FloorToInt((float)item.baseAttr.a * (10000 + adv_percent) / 10000.0f);
            }
            #endregion
            #region 装备强化加成
            for (int i = 0; i < item.mainAttr.Count; i++)
            {
                if (item.mainAttr[i].i < data.attr.Count)
                {
                    // The main attributes multiply enchant, strengthening and advancement
                    // together. Strengthening is in whole percent; the other two are in
                    // ten-thousandths. Example: a=200, enchant 1000, str.attr 50, adv 0 gives
                    // floor(200 × 1.1 × 1.5) = 330. Without strengthening data the strengthening
                    // factor is 1.
                    if(str != null)
                        data.attr[item.mainAttr[i].i][0] += Mathf.FloorToInt((float)item.mainAttr[i].a * (10000 + enchant_percent) / 10000.0f * (str.attr + 100f) / 100.0f * (10000 + adv_percent) / 10000.0f);
                    else
                        data.attr[item.mainAttr[i].i][0] += Mathf.FloorToInt((float)item.mainAttr[i].a * (10000 + enchant_percent) / 10000.0f * ( 100) / 100.0f * (10000 + adv_percent) / 10000.0f);
                }
            }
            #endregion
            #region 装备随机属性
            for (int i = 0; i < tar.RandAttr.Count; i++)
            {
                JDattrSet dataToAdd = StaticDatar.G.m_attrSet_dic.ContainsKey(tar.RandAttr[i])?StaticDatar.G.m_attrSet_dic[tar.RandAttr[i]]:null;
                if (dataToAdd != null)
                {
                    SumBuffAttr(data, dataToAdd.attr);
                }
            }
            #endregion

            if (min_lv == -1 || min_lv > tar.lv)
            {
                min_lv = tar.lv;
            }
        }
        #region 装备强化成就
        // Picks the highest achievement id that does not exceed the weakest slot's level. Example:
        // with ids 10, 20 and 30 and min_lv 25, tmpsati is 20. The rewards are added to flat
        // slots, and entries with id 0 are skipped.
        if (min_lv > 0)
        {
            int tmpsati = 0;
            var achies = StaticDatar.G.m_equipAch_list;
            for (int i = 0; i < achies.Count; i++)
            {
                int id = achies[i].id;
                if (min_lv >= id)
                {
                    tmpsati = Mathf.Max(tmpsati, id);
                }
            }
            var dataToAdd = StaticDatar.G.m_equipAch_dic[tmpsati];
            if (dataToAdd != null)
            {
                for (int j = 0; j < dataToAdd.attr.Count; j++)
                {
                    if (dataToAdd.attr[j].i > 0)
                        data.attr[dataToAdd.attr[j].i][0] += dataToAdd.attr[j].a;
                }
            }
        }
        #endregion
        #region 装备套装属性加成
        // A suit needs at least two equipped pieces. Every bonus tier whose piece requirement is
        // met is applied, so tiers stack. Example: with 4 pieces, the 2-piece and 4-piece tiers
        // both apply and a 6-piece tier is skipped.
        foreach (var suit in suits.Keys)
        {
            int num = suits[suit];
            if (num < 2) { continue; }
            JDequipSuit suitData = StaticDatar.G.m_equipSuit_dic.ContainsKey(suit)?StaticDatar.G.m_equipSuit_dic[suit]:null;
            if (suitData == null) { continue; }
            foreach (var add in suitData.attr)
            {
                if (add.num > num) { continue; }
                SumBuffAttr(data, add);
            }
        }
        #endregion
    }

    /// <summary>
    /// 计算符文相关属性
    /// </summary>
    public static void CalculateRune(this UserData userData)
    {
        // Empty rune slots and ids without config are skipped.
        foreach (var item in userData.RPos)
        {
            if (item == null) { continue; }

            JDruneList itemData = StaticDatar.G.m_runeList_dic.ContainsKey(item.id) ? StaticDatar.G.m_runeList_dic[item.id] : null;
            if (itemData == null) { continue; }

            for (int i = 0; i < itemData.mainAttr.Count; i++)
            {
                // Main attributes grow linearly with rune level. Example: a=30, r=5 at level 4
                // gives 50. The attribute id here is not range-checked against the table.
                userData.attr[itemData.mainAttr[i].i][0] += itemData.mainAttr[i].a + itemData.mainAttr[i].r * item.lv;
            }

            if (item.rand != null) {
                for (int i = 0; i < item.rand.Count; i++)
                {
                    JDruneRandAttr dataToAdd = StaticDatar.G.m_runeRandAttr_dic.ContainsKey(item.rand[i]) ? StaticDatar.G.m_runeRandAttr_dic[item.rand[i]] : null;
                    if (dataToAdd == null) { continue; }
                    SumBuffAttrFromArr(userData, dataToAdd.attr);
                }
            }

            // 鸣纹
            for (int i =0; i<item.attr.Count; ++i)
            {
                if(item.attr[i]==null || item.attr[i].Count<2) {continue;}

                // Each inscription pair [group, level] is packed into one lookup key. For example,
                // [3, 12] gives 3012. Entries with fewer than two values are skipped.
                int key = item.attr[i][0]*1000 + item.attr[i][1];
                JDruneAttr dataToAdd = (StaticDatar.G.m_runeAttr_dic.ContainsKey(key))?StaticDatar.G.m_runeAttr_dic[key]:null;
                if(dataToAdd==null){continue;}
                SumBuffAttrFromArr(userData, dataToAdd.attr);
            }
        }
    }

    public static void CalculateAmbit(this UserData userData)
    {
        // ambit[0] is the reached floor. Every row for this class with a floor at or below it
        // applies, so reaching floor 3 adds the rows for floors 1, 2 and 3 together.
        int floor = userData.ambit[0];
        int occupation = (int)userData.Occupation;
        var AmbitDic = StaticDatar.G.m_NAmbitAtt_dic;
        if (AmbitDic == null) { return; }
        foreach (var key in AmbitDic.Keys)
        {
            JDNAmbitAtt ins = AmbitDic[key];
            if (ins.zhiye == occupation && ins.floor <= floor)
            {
                for (int j = 0; j < ins.attr.Count; j++)
                {
                    SumBuffAttr(userData, ins.attr[j]);
                }
            }
        }
    }

    public static void CalculateTalent(this UserData userData)
    {
        #region 玩家天赋加成
        // A talent id of 0 marks an empty slot.
        for (int i = 0; i < userData.talent.Count; i++)
        {
            int key = userData.talent[i];
            if (key == 0) { continue; }
            JDNTalent talentAdd = StaticDatar.G.m_NTalent_dic.ContainsKey(key) ? StaticDatar.G.m_NTalent_dic[key] : null;
            if (talentAdd == null) { continue; }
            SumBuffAttrFromArr(userData, talentAdd.attr);

            // Only rules with a positive divisor and source id are queued. They are applied later
            // in CalculateAttrTransformation, once the source attribute is final.
            if(talentAdd.transfer!=null && talentAdd.transfer[0]>0  && talentAdd.transfer[1]>0){
                //已解锁的转化加成
                TransformAttrInfoList.Add(talentAdd.transfer);
            }
        }

		#endregion
    }

    public static void CalculateElement(this UserData userData)
    {
        #region 元素等级加成
        // userData.element maps an element id (as a string) to its level. Each pair is packed with
        // the class into one key: class 2, element "3", level 15 gives 23015. This keeps keys
        // distinct only while the level stays below 1000.
        int zhiye = (int)userData.Occupation;
        List<int> lvList = new List<int>();
        //计算四大属性相关
        foreach (var key in userData.element.Keys)
        {
            int lvIndex = userData.element[key];
            lvList.Add(lvIndex);

            int _key = zhiye * 10000 + int.Parse(key) * 1000 + lvIndex;
            JDNElement itemData = StaticDatar.G.m_NElement_dic.ContainsKey(_key) ? StaticDatar.G.m_NElement_dic[_key] : null;
            if (itemData == null) { continue; }
            SumBuffAttrFromArr(userData, itemData.attr);
        }
        //计算全四属性相关
        if (lvList.Count >= 4)
        {
            lvList.Sort(compare);
            int minIndex = lvList[0];
            for (int i = 0; i < StaticDatar.G.m_NEleAttr_list.Count; i++)
            {
                JDNEleAttr itemData = StaticDatar.G.m_NEleAttr_list[i];
                if (itemData.zhiye == zhiye && itemData.elv <= minIndex)
                {
                    SumBuffAttrFromArr(userData, itemData.attr);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// GPos lists socketed gem ids, where 0 is an empty socket. Gems with no config or no
    /// attributes add nothing.
    /// </summary>
    public static void CalculateGem(this UserData userData)
    {
        if (userData.GPos == null) { return; }
        foreach (var key in userData.GPos)
        {
            if (key == 0) { continue; }
            JDgem gemData = StaticDatar.G.m_gem_dic.ContainsKey(key) ? StaticDatar.G.m_gem_dic[key] : null;
            if (gemData == null || gemData.attr == null) { continue; }
            SumBuffAttrFromArr(userData, gemData.attr);
        }
    }

    /// <summary>
    /// The medal table is looked up by the global user's class. Every collection tier whose medal
    /// requirement is at or below the global MedalLv applies, so tiers stack.
    /// </summary>
    public static void CalculateMedal(this UserData userData)
    {
        //add medevl num
        var medalItem = StaticDatar.G.m_medalAttr_dic.GetElement((int)GameInfo.UserInfo.Occupation);
        if (medalItem == null) { return; }
        if (medalItem.Coll!= null)
        {//hecheng
            foreach (var item in medalItem.Coll)
            {
                if (GameInfo.UserInfo.MedalLv >= item.medal)
                {
                    SumBuffAttrFromArr(userData, item.attr);
                }
            }
        }
    }
    public static void CalculateHonor(this UserData userData)
    {
        //add honor num
        int honorLv = userData.HonorLv;
        // The honour level's own row is added first. The per-attribute honour purchases are
        // handled below.
        JDhonor itemData = StaticDatar.G.m_honor_dic.ContainsKey(honorLv)?StaticDatar.G.m_honor_dic[honorLv]:null;
        if (itemData != null)
        {
            SumBuffAttrFromArr(userData, itemData.attr);
        }
        if (GameInfo.UserInfo.honorAttr == null) { return; }
        var attDic = StaticDatar.G.m_honorAttr_dic;
        if (attDic == null) { return; }
        foreach (var strKey in GameInfo.UserInfo.honorAttr.Keys)
        {
            if (!attDic.ContainsKey(int.Parse(strKey))) { continue; }

            JDhonorAttr itemData1 = attDic[int.Parse(strKey)];
            // honorAttr maps a config key (as a string) to a purchase count, and each purchase
            // adds the row's value once. Example: count 3 with val 20 adds 60 to the row's target
            // attribute, with that row's type and sign.
            int Num = GameInfo.UserInfo.honorAttr[strKey];
            int attr = Num * itemData1.val;

            SumBuffAttr(userData, new AttrEffect(){id = itemData1.key,val = attr,type = itemData1.type,sub = itemData1.sub});
        }
    }

    public static void CalculateSoulBook(this UserData userData)
    {
        Dictionary<string, int> soul = GameInfo.UserInfo.soul;
        Dictionary<int, List<int>> soulSetLevelList = new Dictionary<int, List<int>>();

        SoulMaxLevel = (StaticDatar.G.m_base_dic.ContainsKey("SoulMaxLevel")) ? int.Parse(StaticDatar.G.m_base_dic["SoulMaxLevel"].val) : 10;

        foreach (var key in soul.Keys)
        {
            int skillID = int.Parse(key);
            JDsoul skillInfo = (StaticDatar.G.m_soul_dic.ContainsKey(skillID)) ? StaticDatar.G.m_soul_dic[skillID] : null;
            if (skillInfo == null) { continue; }

            // Turns the soul's raw value into the highest tier it qualifies for. The tier's lv is
            // collected per stage for the set bonus below, and the tier's own attributes are added
            // straight away.
            JDsoulAttrEffect attrConfig = SoulUserLevel(skillInfo.AttrEffectType, soul[key]);
            int soulStage = skillInfo.stage;
            if (attrConfig != null)
            {
                if (soulSetLevelList.ContainsKey(soulStage))
                {
                    soulSetLevelList[soulStage].Add(attrConfig.lv);
                }
                else
                {
                    soulSetLevelList.Add(soulStage, new List<int>() { attrConfig.lv });
                }

                SumBuffAttrFromArr(userData, attrConfig.attr);
            }
        }

        // A stage's set bonus needs at least soulsetInfo.num qualifying souls. Its tier is then
        // looked up using the lowest collected lv as the value, so the weakest soul decides the
        // set tier.
        foreach (var key in soulSetLevelList.Keys)
        {
            JDsoulSet soulsetInfo = (StaticDatar.G.m_soulSet_dic.ContainsKey(key)) ? StaticDatar.G.m_soulSet_dic[key] : null;
            if (soulsetInfo == null || soulSetLevelList[key].Count < soulsetInfo.num) { continue; }
            int minLeve = soulSetLevelList[key].Min();

            JDsoulAttrEffect attrConfig = SoulUserLevel(soulsetInfo.AttrEffectType, minLeve);
            if (attrConfig != null)
            {
                SumBuffAttrFromArr(userData, attrConfig.attr);
            }
        }
    }

    /// <summary>
    /// These two public overloads read the effect type from a soul or soul-set row and defer to the
    /// private search.
    /// </summary>
    public static JDsoulAttrEffect SoulUserLevel(this JDsoul config, int val)
    {
        int type = config.AttrEffectType;
        return SoulUserLevel(type, val);
    }

    public static JDsoulAttrEffect SoulUserLevel(this JDsoulSet config, int val)
    {
        int type = config.AttrEffectType;
        return SoulUserLevel(type, val);
    }

    /// <summary>
    /// Walks the tiers in order, with keys type×100+1 up to type×100+SoulMaxLevel. It stops at the
    /// first missing row or the first tier whose num is above val. Example: with type 7, nums 10,
    /// 30, 60 and val 45, row 702 is returned. A val below the first tier returns null. Keys stay
    /// within their type only while SoulMaxLevel is below 100.
    /// </summary>
    private static JDsoulAttrEffect SoulUserLevel(int effectType, int val)
    {
        int type = effectType;
        JDsoulAttrEffect ret = null;

        for (int i = 1; i <= SoulMaxLevel; i++)
        {
            int key = type * 100 + i;
            JDsoulAttrEffect attrConfig = StaticDatar.G.m_soulAttrEffect_dic.ContainsKey(key) ? StaticDatar.G.m_soulAttrEffect_dic[key] : null;
            if (attrConfig == null || val < attrConfig.num) { break; }

            ret = attrConfig;
        }
        return ret;
    }

    public static void CalculateValkyrja(this UserData userData)
    {
        if (userData.pet == null) { return; }
        Dictionary<string, ValkyrjaInfo> valkyrjaLevelList = userData.pet;
        foreach (var @valkyrjaLevel in valkyrjaLevelList)
        {
            // The pet id string and its rank are packed into one key. For example, "12" at rank 4
            // gives 12004.
            JDpetRank attrConfig = StaticDatar.G.m_petRank_dic.GetElement(int.Parse(@valkyrjaLevel.Key) * 1000 + @valkyrjaLevel.Value.rank);
			if(attrConfig.attr == null) { continue; }
			SumBuffAttrFromArr(userData, attrConfig.attr);
        }
    }

    public static void CalculateWingValue(this UserData userData)
    {
        // Wings add nothing until the level reaches the "wingOpen" base value. That value is
        // parsed from config on every pass.
        if (userData.wing == null || userData.Level < int.Parse(StaticDatar.G.m_base_dic["wingOpen"].val)) {return;}
		
        var attrConfig = StaticDatar.GetSingle().m_wingLv_dic.GetElement(userData.wing.lv);
        if (attrConfig.attr == null) { return; }
        SumBuffAttrFromArr(userData, attrConfig.attr);
    }

    /// <summary>
    /// 计算战力值
    /// 属性值 * 角色等级 * (1+属性值基础百分比) * 系数
    /// </summary>
    public static int CalculateFightValue(this UserData userData )
    {
        // Each attribute's score is (flat × (1 + pct/10000) + apFix) × apRatio. Rows with apType >
        // 0 are also scaled by (level + 5)/100. Example: flat 1000, pct 2000, apFix 0, apRatio 2,
        // apType 1 at level 45 gives 1200 × 2 × 0.5 = 1200.
        float fvalue = 0;
        int level = userData.Level;
        JsonDic<JDNAttrDesc> AttrDesc = StaticDatar.G.m_NAttrDesc_dic;

        int occupation = (int)((userData != null) ? userData.Occupation : GameInfo.UserInfo.Occupation);

        JDNClass classData = StaticDatar.G.m_NClass_dic.GetElement(occupation);
        int mainAttrId = (classData != null) ? classData.main_att_id : 0;

        // Index 0 and the class main attribute are skipped here, because they are scored together
        // below. Ids with no description row are ignored.
        for (int i = 1; i < userData.attr.Count; i++)
        {
            if (!AttrDesc.ContainsKey(i) || i == mainAttrId) { continue; }

            List<int> attr = userData.attr[i];
            JDNAttrDesc desc = AttrDesc[i];

            float value1 = (attr[0] * (1 + attr[1] / 10000.0f) + desc.apFix) * desc.apRatio;

            if (desc.apType > 0)
            {
                value1 = value1 * (level + 5) / 100;
            }

            fvalue += value1;
        }

        JDNAttrDesc mainAttrDesc = AttrDesc[mainAttrId];
        // Slot 0 is treated as generic main-attribute points. It is added into the class's own
        // main attribute, both flat and percentage, before scoring.
        int mainAttrValue = userData.attr[0][0] + userData.attr[mainAttrId][0];
        float mainAttrPercentage = userData.attr[0][1] + userData.attr[mainAttrId][1];

        float value = (mainAttrValue * (1 + mainAttrPercentage / 10000.0f) + mainAttrDesc.apFix) * mainAttrDesc.apRatio;

        if (mainAttrDesc.apType > 0)
        {
            value = value * (level + 5) / 100;
        }

        fvalue += value;

        int ap = Mathf.FloorToInt(fvalue);
        userData.SetElement("ap", ap);
        return ap;
    }

    /// <summary>
    /// Each queued rule adds floor(source total / divisor) × multiplier to the target's flat slot.
    /// The source total includes its percentage. Example: source 1050 flat with 0%, and rule [100,
    /// from, 3, to], gives floor(10.5) × 3 = 30.
    /// </summary>
    public static void CalculateAttrTransformation(this UserData userData)
    {        
		if(TransformAttrInfoList.Count==0){return;}
		for(int i=0; i<TransformAttrInfoList.Count; ++i)
		{
			List<int> config = TransformAttrInfoList[i];
			// A rule with any zero field or an out-of-range id ends the loop, so rules after it
			// are not applied in this pass.
			if(config[0]==0 || config[1]==0 || config[2]==0 || config[3]==0 || userData.attr.Count<=config[1] || userData.attr.Count<=config[3])
			{break;}
			
			int fromId = config[1];
			int toId = config[3];
			List<int> fromAttr = userData.attr[fromId];

            float fromValue = fromAttr[0] * (1 + fromAttr[1] * 0.0001f);
            userData.attr[toId][0] += Mathf.FloorToInt(fromValue/config[0])*config[2];           
		}
		// Empties the queue so the same rules are not applied again before the next
		// CalculateTalent.
		TransformAttrInfoList.Clear();
    }
	#endregion
	#region Other


    /// <summary>
    /// Compares final attributes at the current level with a copy set addLevel levels lower, and
    /// keeps only the ids that increased. Each Attr call runs a full recalculation, so display
    /// updates and events fire twice. The copy runs first, which leaves the shared state reflecting
    /// userData.
    /// </summary>
    public static List<AttrEffect> LevelUpAttr(this UserData userData, int addLevel)
    {
        List<AttrEffect> atts = new List<AttrEffect>();
        var classDic = StaticDatar.G.m_NClass_dic;
        List<InitAttrInfo> initAttReList = classDic[(int)GameInfo.UserInfo.Occupation].initAttr;
        UserData preLvData = new UserData();
        preLvData.CopyFrom(userData);
        preLvData.SetElement("lv", userData.Level - addLevel);

        var atts2 = preLvData.Attr();
        var atts1 = userData.Attr();

        // If the lower-level list is shorter, the current value is taken whole. Drops and
        // unchanged values are omitted.
        for (int i = 0; i < atts1.Count; i++)
        {
            int value = 0;
            if (atts2.Count > i)
            {//break attr inequal
                value = atts1[i] - atts2[i];
            }
            else
            {
                value = atts1[i];
            }

            if (value > 0)
            {
                AttrEffect att_ = new AttrEffect();
                att_.id = i;
                att_.sub = 0;
                att_.type = 0;
                att_.val = value;
                atts.Add(att_);
            }
        }
        return atts;
    }

    /// <summary>
    /// Recalculates first so the table is current, then hands it to AttHelper with the class main
    /// attribute id and level.
    /// </summary>
    public static List<ObscuredInt> Attr(this UserData userData)
    {     
        userData.RecalculateAttributes();
        return AttHelper.GetFinalAtt(StaticDatar.G.m_NClass_dic[(int)userData.Occupation].main_att_id,  userData.attr,userData.Level);
    }

    public static string OccSpriteName(this UserData userInfo)
    {
        // Pads the class number to two digits. For example, class 3 gives "zhiye03".
        string spriteName = string.Format("zhiye{0:00}", (int)userInfo.Occupation);
        return spriteName;
    }
	#endregion
	#region AttrEffect
    /// <summary>
    /// The signed value is split into a magnitude and a sub flag, and the type is fixed to flat.
    /// For example, −25 becomes val 25 with sub 1.
    /// </summary>
    public static void Initialize(this AttrEffect attrEffect, int attrid, int value, string desc = "")
    {
        attrEffect.id = attrid;
        attrEffect.val = Mathf.Abs(value);
        attrEffect.desc = desc;
        attrEffect.sub = value < 0 ? 1 : 0;
        attrEffect.type = 0;
    }

    /// <summary>
    /// Unlike the overload above, the type and sign flag are taken exactly as passed. Only the
    /// magnitude is normalised.
    /// </summary>
    public static void Initialize(this AttrEffect attrEffect, int attrid, int value, int percentage, int negative)
    {
        attrEffect.id = attrid;
        attrEffect.val = Mathf.Abs(value);
        attrEffect.desc = string.Empty;
        attrEffect.sub = negative;
        attrEffect.type = percentage;
    }

    #region Characteristics
     
    /// <summary>
    /// 取得角色信息
    /// </summary>
    /// <param name="id"></param>
    public static void GetInfo(string id)
    {
        // Requests another character's data by uid. The reply goes to AttrResponse, which casts it
        // to AttrQueryMsg and reads the first record.
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("uid", id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_ATTR, arg, AttrResponse);
    }
    /// <summary>
    /// 取得角色信息回应
    /// </summary>
    /// <param name="id"></param>
    /// <param name="msg"></param>
    private static void AttrResponse(uint id, object msg)
    {
        UserDataMsg userData = (msg as AttrQueryMsg).data[0];

    }
    #endregion

    /// <summary>
    /// Passes the effect id through. A null userData is allowed, because the UserData overload
    /// falls back to GameInfo.UserInfo.
    /// </summary>
    public static string AttrName(this AttrEffect effect, UserData userData = null, bool withColon = false)
    {
        return userData.AttrName(effect.id, withColon);
    }

    public static string AttrName(this UserData userData, int effectId, bool withColon = false)
    {
        if (userData == null) { userData = GameInfo.UserInfo; } 
        // Positive ids name their own attribute. Id 0 or less stands for the class main attribute,
        // resolved through the class row. If the class row is missing, the result is empty.
        if (effectId > 0)
        {
            return StaticDatar.G.m_NAttrDesc_dic.GetElement(effectId).desc + (withColon ? ":" : string.Empty);
        }
        else
        {
            int occupation = (int)((userData != null) ? userData.Occupation : GameInfo.UserInfo.Occupation);

            JDNClass classData = StaticDatar.G.m_NClass_dic.GetElement(occupation);
            if (classData != null)
            {
                return StaticDatar.G.m_NAttrDesc_dic.GetElement(classData.main_att_id).desc + (withColon ? ":" : string.Empty);
            }
        }
        return string.Empty;
    }

    public static string EffectValue(this AttrEffect effect, bool withSign = true)
    {
        JDNAttrDesc desc = StaticDatar.G.m_NAttrDesc_dic.GetElement(effect.id);
        string ret = string.Empty;
        // Percentage-type effects on attributes that show as percent get a "*" prefix.
        if (effect.type == 1 && desc.showPercentage == 1)
        {
            ret += "*";
        }

        // A sign is added only for non-zero values, so 0 prints bare.
        if (effect.val > 0)
        {
            ret += effect.sub == 1 && withSign ? "-" : (withSign ? "+" : string.Empty);
        }
        // Either percentage flag divides the value by 100 and appends "%". Example: type 1, val
        // 250, sub 0 gives "+2.5%", prefixed with "*" when the attribute also shows as percent.
        int divisor = desc.showPercentage == 1 || effect.type == 1 ? 100 : 1;
        float val = (float)effect.val / divisor;
        ret += val.ToString();
        ret += (desc.showPercentage == 1 || effect.type == 1) ? "%" : string.Empty;
        return ret;
    }

    public static void SyncLabel(this UILabel label, LabelModel model)
    {
        // A missing label is ignored. Otherwise gradient, tint and text are copied from the model.
        if (label == null) { return; }
        label.applyGradient = model.IsGradient;
        label.gradientTop = model.TopColor;
        label.gradientBottom = model.BottomColor;
        label.color = model.Tint;
        label.text = model.Text;
    }

    public static bool IsEnough(this ItemCount cost)
    {
        // Compares the required amount a with the owned count of item i.
        return cost.a <= GameInfo.GetCount(cost.i);
    }
	#endregion
	#region Inventory
    /// <summary>
    /// 将ItemGroup展开为ItemModelList
    /// </summary>
    public static List<ItemModel> UnfoldItemModelList(this List<ItemGroupInfo> itemGroupInfoList, bool occLimit = true)
    {
        // Concatenates each group's expanded contents in order. occLimit is passed to
        // InventoryController unchanged.
        List<ItemModel> itemModelList = new List<ItemModel>();
        for (int i = 0; i < itemGroupInfoList.Count; i++)
        {
            itemModelList.AddRange(InventoryController.ItemGroupContent(itemGroupInfoList[i],occLimit));
        }
        return itemModelList;
    }

    public static bool IsOpen(this JDSystemOpen sysOpen)
    {
        // A system is open only when the global user meets the level and VIP thresholds and has
        // passed stage gkid or beyond.
        return GameInfo.UserInfo.Level >= sysOpen.lv && GameInfo.UserInfo.Vip >= sysOpen.vip && !(Single<RiskState>.Instance.TopPassStageID < sysOpen.gkid);
    }

    public static string GetHeadFrameSpriteName(this UserData userData)
    {
        // Both head-frame helpers read the global user's first skin entry and ignore the userData
        // argument. An unknown frame id falls back to the first frame in the config list.
        int id = (GameInfo.UserInfo.skin != null && GameInfo.UserInfo.skin.Count > 0) ? GameInfo.UserInfo.skin[0] : 0;
        return StaticDatar.G.m_HeadFrame_dic.ContainsKey(id) ? StaticDatar.G.m_HeadFrame_dic[id].icon : StaticDatar.G.m_HeadFrame_list[0].icon;
    }

    public static int GetHeadFrameId(this UserData userData)
    {
        return (GameInfo.UserInfo.skin != null && GameInfo.UserInfo.skin.Count > 0) ? GameInfo.UserInfo.skin[0] : 0;
    }

    /// <summary>
    /// For each cost, every ItemModel with the same id and count is collected. Only the last of
    /// them is removed from originList, which the caller owns and which this method changes. With
    /// two identical matches, both are returned but one stays in the list. Null inputs return an
    /// empty list.
    /// </summary>
    public static List<System.Object> GetItemModelList(List<System.Object> originList,List<CostRes> matchList)
    {
        List<System.Object> ret = new List<System.Object>();
        int removeIndex = -1;
        if (originList == null || matchList == null) { return ret; }
        for (int i = 0; i < matchList.Count; i++)
        {
            removeIndex = -1;
            CostRes cost = matchList[i];
            for (int j = 0; j < originList.Count; j++)
            {
                ItemModel itemModel = originList[j] as ItemModel;
                if (itemModel != null && cost.id == itemModel.ID && cost.num == itemModel.Count)
                {
                    removeIndex = j;
                    ret.Add(itemModel);
                }
            }
            if (removeIndex >= 0)
            {
                originList.RemoveAt(removeIndex);
            }
        }
        return ret;
    }

    /// <summary>
    /// Same matching and removal as the CostRes overload, for draw results.
    /// </summary>
    public static List<System.Object> GetItemModelList(List<System.Object> originList, List<DrawItem> matchList)
    {
        List<System.Object> ret = new List<System.Object>();
        int removeIndex = -1;
        if (originList == null || matchList == null) { return ret; }
        for (int i = 0; i < matchList.Count; i++)
        {
            removeIndex = -1;
            DrawItem cost = matchList[i];
            for (int j = 0; j < originList.Count; j++)
            {
                ItemModel itemModel = originList[j] as ItemModel;
                if (itemModel != null && cost.id == itemModel.ID && cost.num == itemModel.Count)
                {
                    removeIndex = j;
                    ret.Add(itemModel);
                }
            }
            if (removeIndex >= 0)
            {
                originList.RemoveAt(removeIndex);
            }
        }
        return ret;
    }
    #endregion
    #region ItemModel
    /// <summary>
    /// 在当前等级可用
    /// </summary>
    public static bool IsUsableLvPass(this JDitem itemInfo, UserData userData)
    {
        // Three cases pass. The level is inside [min, max]; both limits are 0, meaning no limit;
        // or max is 0 and the level is at least min, meaning no upper limit. Example: min 10, max
        // 0 at level 50 passes.
        if (userData == null) { userData = GameInfo.UserInfo; }
        if (itemInfo.useMinLv <= userData.Level && itemInfo.useMaxLv >= userData.Level)
        {
            return true;
        }
        if (itemInfo.useMinLv == 0 && itemInfo.useMaxLv == 0)
        {
            return true;
        }
        if (itemInfo.useMinLv <= userData.Level && itemInfo.useMaxLv == 0)
        {
            return true;
        }
        return false;
    }

    public static int MaxUseCount(this JDitem itemInfo, int count)
    {
        // Items that consume a second item are capped by how many whole uses the owned stock
        // covers, then by count. Example: owning 7 of the sub-item, useSubNum 3 and count 5 gives
        // min(2, 5) = 2.
        int useCount = 0;
        if (itemInfo.useSubNum > 0)
        {
            useCount = Mathf.Min(Mathf.FloorToInt(GameInfo.GetCount(int.Parse(itemInfo.useSubItem)) / (float)itemInfo.useSubNum), count);
        }
        else
        {
            useCount = count;
        }
        return useCount;
    }

    public static int MaxUseCount(this ItemModel item)
    {
        // Unknown ids allow the full stack. Known items the global user's level can't use allow 0.
        JDitem itemInfo = (StaticDatar.G.m_item_dic.ContainsKey(item.ID)) ? StaticDatar.G.m_item_dic[item.ID] : null;
        if (itemInfo != null)
        {
            return itemInfo.IsUsableLvPass(null) ? itemInfo.MaxUseCount(item.Count) : 0;
        }
        else
        {
            return item.Count;
        }
    }
  
    #endregion
    #region Regex
    public static string ProcessFormula(string text, int lv)
    {
        string result = text;
        // Each match is the text between a pair of tags, without the tags themselves.
        MatchCollection matches = GetMatches(text, @"\[Formula\]", @"\[/Formula\]");
        foreach (Match item in matches)
        {
            string originFormula = item.Value;
            // Every "LV" is replaced with the level, so "LV*2+5" at level 10 becomes "10*2+5"
            // before it is passed to the Calculator.
            string preCalculateFormula = item.Value.Replace("LV", lv.ToString());
            preCalculateFormula = preCalculateFormula.Trim();
            float caculateResult = mCalculator.Calculate(preCalculateFormula);
            // Replaces the untrimmed original with the surrounding tags, so the exact tagged block
            // in the text is swapped for the result.
            result = result.Replace("[Formula]" + originFormula + "[/Formula]", caculateResult.ToString());
        }
        return result;
    }

    public static MatchCollection GetMatches(string str, string s, string e)
    {
        // s and e are regex patterns, not literal text. The lazy middle pairs each start tag with
        // the nearest end tag, and Singleline lets a match span newlines.
        Regex reg = new Regex("(?<=(" + s + "))[.\\s\\S]*?(?=(" + e + "))", RegexOptions.Multiline | RegexOptions.Singleline);
        return reg.Matches(str);
    }
    #endregion
    #region
    /// <summary>
    /// Eases each axis independently with its own iTween curve, using value as the progress between
    /// start and end.
    /// </summary>
    public static Vector3 EasingFunction(iTween.EaseType xEaseType, iTween.EaseType yEaseType, iTween.EaseType zEaseType, Vector3 start, Vector3 end, float value)
    {
        iTween.EasingFunction xEase = iTween.GetEasingFunctionByMethod(xEaseType);
        iTween.EasingFunction yEase = iTween.GetEasingFunctionByMethod(yEaseType);
        iTween.EasingFunction zEase = iTween.GetEasingFunctionByMethod(zEaseType);

        float x = xEase.Invoke(start.x, end.x, value);
        float y = yEase.Invoke(start.y, end.y, value);
        float z = zEase.Invoke(start.z, end.z, value);

        return new Vector3(x, y, z);
    }
    #endregion
}
