/*
 * Shows a medal detail popup driven by a medal id taken from the page argument. Awake creates a
 * MedalUnit under MedalPos, attaches components to two template objects and hides them.
 * RefreshView fills the unit, the quality-tinted name and a combined list of attribute bonuses for
 * the player's occupation. AttrModelConvertor reads mAttrEffects back while converting, so that
 * list must already hold the combined effects before ConvertToList runs.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class MedalInfoPage : View
{
    [UIComponent("NameLabel")] public UILabel NameLabel;
    [UIComponent("NameQualitySprite")] public UISprite NameQualitySprite;
    [UIComponent("QualitySprite2")] public UISprite QualitySprite2;
    [UIComponent("QualitySprite3")] public UISprite QualitySprite3;
    [UIComponent("MedalPos")] private Transform mMedalPos;
    private int mCurMedalId;
    private MedalUnit mCurMedalUnit;
    [UIComponent("RewardPoolList")] private UIPoolList mRewardPoolList;
    [UIComponent("ScaleItemUnit")] private GameObject mScaleItemUnitObj;
    [UIComponent("RewardsRoot")] private RestrictionLayout mRewardsRepositioner;
    [UIComponent("AttrEffectNode")] private GameObject mAttrEffectNodeObj;
    [UIComponent("AttrPoolList")] private UIPoolList mAttrPoolList;
    private List<ItemModel> mRewardModelList = new List<ItemModel>();
    private List<AttrEffect> mAttrEffects = new List<AttrEffect>();
    private List<EffectNodeModel> mAttrModelList = new List<EffectNodeModel>();
    public override bool FullScreen { get { return false; } }
    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // CreateUnit is asked for a MedalUnit parented under mMedalPos, and its result is cast
        // with as. A result of another type would leave mCurMedalUnit null.
        mCurMedalUnit =
            Single<UIHandler>.Instance.CreateUnit("MedalUnit", typeof (MedalUnit), mMedalPos, 8, Components) as MedalUnit;
        // The scale item view is created unable to operate, and then its object is hidden, like
        // the effect node below.
        var pair = mScaleItemUnitObj.AddComponent<ScaleItemView>();
        pair.ItemUnit.CanOperate = false;
        mScaleItemUnitObj.SetActive(false);

        mAttrEffectNodeObj.AddComponent<EffectNode>();
        mAttrEffectNodeObj.SetActive(false);
    }

    public override void RefreshView()
    {
        base.RefreshView();
        // The argument is split on '&', and only the first field is read. Split always returns at
        // least one element, so the length check always passes. A text that does not parse leaves
        // medalId at 0.
        var splits = Single<UIHandler>.Instance.GetPageInfo("MedalInfoPage").arg.Split('&');
        var medalId = 0;
        var quality = 1;
        if (splits.Length >= 1)
        {
            int.TryParse(splits[0], out medalId);
        }
        mCurMedalId = medalId;
        // The default quality of 1 is always overwritten here by the value derived from the medal
        // id.
        quality = MedalHelper.MedalQuality(medalId);

        JDmedal data = StaticDatar.G.m_medal_dic.GetElement(mCurMedalId);
        mCurMedalUnit.Initialize(mCurMedalId);
        NameLabel.text = data.name.QualityColorFonts(quality);
        NameQualitySprite.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", quality);
        QualitySprite2.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality3", quality);
        QualitySprite3.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality1", quality);

        //明细
        mAttrEffects.Clear();
        // Attribute rows are keyed by the player's occupation. With no entry for that occupation,
        // no effects are gathered and the pool list shows nothing.
        var attrsPage =
            StaticDatar.G.m_medalAttr_dic.ContainsKey((int) GameInfo.UserInfo.Occupation)
                ? StaticDatar.G.m_medalAttr_dic[(int) GameInfo.UserInfo.Occupation]
                : null;
        if (attrsPage != null)
        {
            for (int i = 0; i < attrsPage.Coll.Count; i++)
            {
                // Rows add up: each row whose medal threshold is at or below the current id
                // contributes its attributes. With thresholds 1, 3 and 5 and medalId 4, the rows
                // for 1 and 3 are added.
                if (medalId >= attrsPage.Coll[i].medal)
                {
                    mAttrEffects.AddRange(attrsPage.Coll[i].attr);
                }
            }
        }
        // The gathered effects go through BasicHelper.TotalEffects, and its result replaces the
        // list that the converter searches.
        mAttrEffects = BasicHelper.TotalEffects(mAttrEffects);

        mAttrEffects.ConvertToList(ref mAttrModelList, AttrModelConvertor);
        mAttrPoolList.Initialize(mAttrModelList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    private void AttrModelConvertor(AttrEffect data, EffectNodeModel target)
    {
        target.EffecetId = data.id;
        target.Effect = BasicHelper.AttrName(data, null) + ":";
        string value = "0";
        // The value is searched for by id in mAttrEffects rather than taken from data, and the
        // last match wins. Any "+" sign is removed, and "0" remains when no id matches.
        for (int i = 0; i < mAttrEffects.Count; i++)
        {
            if (mAttrEffects[i].id == data.id)
            {
                value = BasicHelper.EffectValue(mAttrEffects[i]).Replace("+", string.Empty);
            }
        }
        target.Value = value;
    }
}
