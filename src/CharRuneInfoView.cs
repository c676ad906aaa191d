/*
 * Shows the equipped runes of the UserData bound to this list node as seven slot icons plus four
 * attribute sections summed across all runes. Awake builds the slot views once. Each Refresh
 * rebuilds the skill, main, special and random models from Data.RPos, hides sections with no rows
 * and lays out the table and scroll view again. It then updates each slot and caches its rune in
 * GameInfo.UserInfo.TempRuneDataList. Every section is recomputed from scratch, so nothing carries
 * over between players, and Data must be a UserData before Refresh because every step reads
 * Data.RPos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using GameCore;


public class CharRuneInfoView : UIPoolListNode
{
    #region ui

    [UIComponent("AttrCatergoryTable")]
    public UITable mAttrCatergoryTable;
    [UIComponent("SkillAttribute")]
    public GameObject mSkillAttributeObject;
    /// <summary>
    /// Created in Awake on mSkillAttributeObject; the other three section views follow the same
    /// pattern.
    /// </summary>
    private EquipAttributesView mSkillAttribute;
    [UIComponent("MainAttribute")]
    public GameObject mMainAttributeObject;
    private EquipAttributesView mMainAttribute;
    [UIComponent("SpecialAttribute")]
    public GameObject mSpecialAttributeObject;
    private EquipAttributesView mSpecialAttribute;
    [UIComponent("RandomAttribute")]
    public GameObject mRandomAttributeObject;
    private EquipAttributesView mRandomAttribute;
    [UIComponent("ScrollView")]
    public UIScrollView mScrollView;

    #endregion

    /// <summary>
    /// Slot anchors in slot order; a slot's position in this list is the rune position index passed
    /// to RuneSlotView.SetInfo.
    /// </summary>
    private List<Transform> mRunePosList = new List<Transform>();

    #region 龙珠槽

    [UIComponent("SlotSmallUnit1")]
    public Transform SlotPos1;

    [UIComponent("SlotSmallUnit2")]
    public Transform SlotPos2;

    [UIComponent("SlotSmallUnit3")]
    public Transform SlotPos3;

    [UIComponent("SlotSmallUnit4")]
    public Transform SlotPos4;

    [UIComponent("SlotSmallUnit5")]
    public Transform SlotPos5;

    [UIComponent("SlotSmallUnit6")]
    public Transform SlotPos6;

    [UIComponent("SlotSmallUnit7")]
    public Transform SlotPos7;

    /// <summary>
    /// One RuneSlotView per anchor, in the same order as mRunePosList.
    /// </summary>
    private List<RuneSlotView> mSlotViewList = new List<RuneSlotView>();

    #endregion

    [UIComponent("EmptyHintLabel")]
    public UILabel mOverviewEmptyHintLabel;

    /// <summary>
    /// Section models are reused across refreshes; each Update method clears and refills its
    /// model's Attributes.
    /// </summary>
    private EquipAttributesModel mSkillAttributeModel = new EquipAttributesModel();

    private EquipAttributesModel mMainAttributeModel = new EquipAttributesModel();

    private EquipAttributesModel mSpecialAttributeModel = new EquipAttributesModel();

    private EquipAttributesModel mRandomAttributeModel = new EquipAttributesModel();


    void Awake()
    {
        // Binds the UIComponent fields first, because everything below dereferences them.
        UIComponentAttribute.InitComponents(this.gameObject, this);

        mSkillAttribute = mSkillAttributeObject.AddComponent<EquipAttributesView>();
        mMainAttribute = mMainAttributeObject.AddComponent<EquipAttributesView>();
        mSpecialAttribute = mSpecialAttributeObject.AddComponent<EquipAttributesView>();
        mRandomAttribute = mRandomAttributeObject.AddComponent<EquipAttributesView>();

        mRunePosList.Add(SlotPos1);
        mRunePosList.Add(SlotPos2);
        mRunePosList.Add(SlotPos3);
        mRunePosList.Add(SlotPos4);
        mRunePosList.Add(SlotPos5);
        mRunePosList.Add(SlotPos6);
        mRunePosList.Add(SlotPos7);

        // Each slot gets its own unit instance parented under its anchor, with scale and position
        // reset so it sits exactly on the anchor.
        for (int i=0;i<mRunePosList.Count;i++)
        {
            GameObject slotUnit = Single<UIHandler>.Instance.GetUnitInstance("RuneSlotUnit");
            slotUnit.transform.parent = mRunePosList[i];
            slotUnit.transform.localScale = Vector3.one;
            slotUnit.transform.localPosition = Vector3.zero;
            RuneSlotView slotView = slotUnit.AddComponent<RuneSlotView>();
            // Refresh reassigns UserInfo and calls SetInfo again for every slot it shows, so the
            // values set here are only the starting state.
            slotView.UserInfo = Data;
            // CanOperate is off for the rune item, yet its collider is enabled, while the slot's
            // own collider is disabled below.
            slotView.ItemView.CanOperate = false;
            slotView.ItemView.GetComponent<Collider>().enabled = true;
            slotView.SetDepth(3);
            slotView.SetInfo(i);

            slotView.GetComponent<Collider>().enabled = false;
            mSlotViewList.Add(slotView);
        }
    }

    public UserData Data
    {
        get
        {
            return (m_data as UserData);
        }
    }

    #region 生命周期

    public override void Refresh()
    {
        // Models are rebuilt before any section view is touched, so the visibility checks below
        // reflect the current player.
        UpdateSkillAttributes(mSkillAttributeModel);
        UpdateMainAttributes(mMainAttributeModel);
        UpdateSpecialAttributes(mSpecialAttributeModel);
        UpdateRandomAttributes(mRandomAttributeModel);

        //技能
        mSkillAttributeObject.SetActive(mSkillAttributeModel.Attributes.Count > 0);
        mSkillAttribute.Initialize(mSkillAttributeModel);
        //主属性
        mMainAttributeObject.SetActive(mMainAttributeModel.Attributes.Count > 0);
        mMainAttribute.Initialize(mMainAttributeModel);
        //随机属性
        mRandomAttributeObject.SetActive(mRandomAttributeModel.Attributes.Count > 0);
        mRandomAttribute.Initialize(mRandomAttributeModel);
        //特殊属性
        mSpecialAttributeObject.SetActive(mSpecialAttributeModel.Attributes.Count > 0);
        mSpecialAttribute.Initialize(mSpecialAttributeModel);

        // Reposition runs after the SetActive calls so hidden sections take no space, then the
        // scroll view goes back to its start.
        mAttrCatergoryTable.Reposition();
        mScrollView.ResetPosition();

        #region 1.刷新龙珠槽

        // Slots past the number of rune positions are hidden; for example, with 5 entries in RPos,
        // slots 0-4 show and 5-6 hide.
        for (int i = 0; i < mSlotViewList.Count; ++i)
        {
            int pos = i;

            if (Data.RPos.Count > pos)
            {
                // Only runes with loaded static Data are cached; an empty position still shows its
                // slot.
                if (Data.RPos[pos] != null && Data.RPos[pos].Data != null)
                {
                    // Insert-then-assign keeps one entry per rune key and overwrites it with the
                    // latest RuneData, so a repeated key never throws.
                    if (!GameInfo.UserInfo.TempRuneDataList.ContainsKey(Data.RPos[pos].key))
                    {
                        GameInfo.UserInfo.TempRuneDataList.Add(Data.RPos[pos].key, null);
                    }

                    GameInfo.UserInfo.TempRuneDataList[Data.RPos[pos].key] = Data.RPos[pos];
                }

                mSlotViewList[i].gameObject.SetActive(true);
                mSlotViewList[i].UserInfo = Data;
                mSlotViewList[i].SetInfo(pos);
                // The glow effect is always turned off for the viewed profile.
                mSlotViewList[i].mGlowEffectObj.SetActive(false);
            }
            else
            {
                mSlotViewList[i].gameObject.SetActive(false);
            }
        }

        #endregion

        #region 2.刷新总览页

        // The hint appears only when all four sections produced no rows.
        bool showEmptyHint = mSkillAttributeModel.Attributes.Count == 0 &&
            mMainAttributeModel.Attributes.Count == 0 &&
            mRandomAttributeModel.Attributes.Count == 0 &&
            mSpecialAttributeModel.Attributes.Count == 0;

        mOverviewEmptyHintLabel.gameObject.SetActive(showEmptyHint);

        #endregion 
    }

    #endregion

    #region 私有方法

    /// <summary>
    /// Skill section: for each rune of type 1 with at least one rand entry, looks up rand[0] in the
    /// random-attribute table and lists the description of the skill that entry grants the player's
    /// occupation. Runes whose rand key or skill id is missing from the tables add nothing. Rows
    /// carry only the Effect text, and the value and right-column fields stay empty.
    /// </summary>
    private void UpdateSkillAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("BigRuneSkillHead");
        attributesModel.Attributes.Clear();
        
        for (int i = 0; i < Data.RPos.Count; ++i)
        {
            RuneData runeData = Data.RPos[i];

            if (runeData != null && runeData.Data != null && runeData.rand != null && runeData.rand.Count > 0 && runeData.Data.type == 1)
            {

                JDruneRandAttr runeRandAttr = StaticDatar.G.m_runeRandAttr_dic.ContainsKey(runeData.rand[0]) ? StaticDatar.G.m_runeRandAttr_dic[runeData.rand[0]] : null;

                if (runeRandAttr != null)
                {
                    // skill_list is indexed by occupation minus one, so Occupation 1 reads index
                    // 0; the occupation must fall within the list's length.
                    int nSkillId = runeRandAttr.skill_list[(int)Data.Occupation-1];
                    if (StaticDatar.G.m_NSkill_dic.ContainsKey(nSkillId))
                    {
                        // Only the first entry of the skill's Coll is shown.
                        string str = StaticDatar.G.m_NSkill_dic[nSkillId].Coll[0].d;
                        EquipEffectNodeModel equipEffectNodeModel= new EquipEffectNodeModel();
                        equipEffectNodeModel.Effect = str;
                        equipEffectNodeModel.Value = string.Empty;
                        equipEffectNodeModel.MaxHead = string.Empty;
                        equipEffectNodeModel.MaxValue = string.Empty;
                        attributesModel.Attributes.Add(equipEffectNodeModel);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Main section: gathers MainEffects of every rune whose static data has a non-empty mainAttr,
    /// merges them with BasicHelper.TotalEffects, then lays them out two per row.
    /// </summary>
    private void UpdateMainAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("RuneBasicEffectHead");
        attributesModel.Attributes.Clear();

        List<AttrEffect> totalEffects = new List<AttrEffect>();
        
        for (int i = 0; i < Data.RPos.Count; ++i)
        {
            RuneData runeData = Data.RPos[i];

            if (runeData != null && runeData.Data != null && runeData.Data.mainAttr != null && runeData.Data.mainAttr.Count>0)
            {
                totalEffects.AddRange(runeData.MainEffects);
            }
        }

        totalEffects = BasicHelper.TotalEffects(totalEffects);

        // This instance is replaced at j = 0 and never added; it only keeps model non-null.
        EquipEffectNodeModel model = new EquipEffectNodeModel();
        for (int j = 0; j < totalEffects.Count; ++j)
        {
            // Even indices start a new row in the left column, and odd indices fill the right
            // column of the row just added. With five totals the rows are (0,1), (2,3) and (4),
            // the last with an empty right column.
            if (j % 2 == 0)
            {
                model = new EquipEffectNodeModel();

                model.Effect = BasicHelper.AttrName(totalEffects[j],Data,true);
                model.Value = BasicHelper.EffectValue(totalEffects[j]);
                model.MaxHead = string.Empty;
                model.MaxValue = string.Empty;
               
                attributesModel.Attributes.Add(model);
            }
            else
            {
                model.MaxHead = BasicHelper.AttrName(totalEffects[j],Data,true);
                model.MaxValue = BasicHelper.EffectValue(totalEffects[j]);
            }
        }
    }

    /// <summary>
    /// Special section: for runes whose type is not 1, adds all attr effects of the rand[0] table
    /// entry, merges them and lists one per row. Unlike the main section, EffectValue is called
    /// with its second argument set to true.
    /// </summary>
    private void UpdateSpecialAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("SmallRuneEffectHead");
        attributesModel.Attributes.Clear();

        List<AttrEffect> totalEffects = new List<AttrEffect>();

        for (int i = 0; i < Data.RPos.Count; ++i)
        {
            RuneData runeData = Data.RPos[i];

            if (runeData != null && runeData.Data != null && runeData.rand != null && runeData.rand.Count > 0 && runeData.Data.type != 1)
            {
                JDruneRandAttr runeRandAttr = StaticDatar.G.m_runeRandAttr_dic.ContainsKey(runeData.rand[0]) ? StaticDatar.G.m_runeRandAttr_dic[runeData.rand[0]] : null;

                if (runeRandAttr != null)
                {
                    totalEffects.AddRange(runeRandAttr.attr);
                }
            }
        }

        totalEffects = BasicHelper.TotalEffects(totalEffects);

        for (int j = 0; j < totalEffects.Count; ++j)
        {
            EquipEffectNodeModel model = new EquipEffectNodeModel();

            model.Effect = BasicHelper.AttrName(totalEffects[j],Data,true);
            model.Value = BasicHelper.EffectValue(totalEffects[j],true);
            model.MaxHead = string.Empty;
            model.MaxValue = string.Empty;

            attributesModel.Attributes.Add(model);
        }
    }

    /// <summary>
    /// Random section: every rolled attr pair on every rune becomes a table key, and its effects
    /// are collected, merged and listed one per row.
    /// </summary>
    private void UpdateRandomAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("RuneRandHead");
        attributesModel.Attributes.Clear();

        List<AttrEffect> totalEffects = new List<AttrEffect>();

        for (int i = 0; i < Data.RPos.Count; ++i)
        {
            RuneData runeData = Data.RPos[i];

            if (runeData != null && runeData.Data != null && runeData.attr != null && runeData.attr.Count > 0)
            {
                for (int j = 0; j < runeData.attr.Count; ++j)
                {
                    // The key is the first element times 1000 plus the second, so [3, 12] gives
                    // 3012. A null pair gives 0, which is looked up like any other key, and each
                    // non-null pair needs at least two elements.
                    int nKey = runeData.attr[j] != null ? runeData.attr[j][0] * 1000 + runeData.attr[j][1] : 0;
                    JDruneAttr runeAttr = StaticDatar.G.m_runeAttr_dic.ContainsKey(nKey) ? StaticDatar.G.m_runeAttr_dic[nKey] : null;

                    if (runeAttr != null)
                    {
                        totalEffects.AddRange(runeAttr.attr);
                    }
                }
            }
        }

        totalEffects = BasicHelper.TotalEffects(totalEffects);
        for (int j = 0; j < totalEffects.Count; ++j)
        {
            EquipEffectNodeModel model = new EquipEffectNodeModel();

            model.Effect = BasicHelper.AttrName(totalEffects[j],Data,true);
            model.Value = BasicHelper.EffectValue(totalEffects[j],true);
            model.MaxHead = string.Empty;
            model.MaxValue = string.Empty;

            attributesModel.Attributes.Add(model);
        }
    }
    #endregion
}
