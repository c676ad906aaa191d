/*
 * Shows a title detail popup for a title id parsed from the first '&'-separated field of the page
 * argument. It styles the title label through TitleHelper and colours the heading and sprites by
 * the title's quality. It also fills a node list with the title's attribute effects.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class TitleInfoPage : View
{
    [UIComponent("NameLabel")]public UILabel NameLabel;
    [UIComponent("NameQualitySprite")]public UISprite NameQualitySprite;
    [UIComponent("QualitySprite2")] public UISprite QualitySprite2;
    [UIComponent("QualitySprite3")] public UISprite QualitySprite3;
    [UIComponent("TitleLabel")] private UILabel mTitleLabel;
    [UIComponent("AttrRoot")] private UINodeList mAttrGridList;
    private List<EffectNodeModel> mAttrModelList = new List<EffectNodeModel>();

    public override bool FullScreen
    {
        get { return false; }
    }

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        
    }

    public override void RefreshView()
    {
        base.RefreshView();
        var splits = Single<UIHandler>.Instance.GetPageInfo("TitleInfoPage").arg.Split('&');
        var titleId = 0;
        if (splits.Length > 0)
        {
            int.TryParse(splits[0], out titleId);
        }
        // GetElement is used here without a null check, yet data.q is read below.
        JDNTitle data = StaticDatar.G.m_NTitle_dic.GetElement(titleId);
        BasicHelper.SyncLabel(mTitleLabel, TitleHelper.GetTitleLabelStyle(titleId));
        NameLabel.text = Localization.Get("TitleTitle").QualityColorFonts(data.q);
        NameQualitySprite.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", data.q);
        QualitySprite2.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality3", data.q);
        QualitySprite3.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality1", data.q);
        int titleID = titleId;
        int occID = (int)GameInfo.UserInfo.Occupation;
        int key = titleID;
        // Attributes are keyed by the title id alone.
        JDNTitleAttr attrs = StaticDatar.G.m_NTitleAttr_dic.ContainsKey(key) ? StaticDatar.G.m_NTitleAttr_dic[key] : null;
        // Clearing when there is no entry stops the rows of a previously shown title from staying
        // on screen.
        if (attrs == null) mAttrModelList.Clear();
        else attrs.attr.ConvertToList(ref mAttrModelList, EffectModelConvertor, Filter);
        // The node list is initialised after the model list is cleared or rebuilt.
        mAttrGridList.Initialize(mAttrModelList);
    }

    public static void EffectModelConvertor(AttrEffect attrEffect, EffectNodeModel effectModel)
    {
        // Only the description text is shown, and the value column is always blank.
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect = attrEffect.desc;
        effectModel.Value = string.Empty;
    }

    private bool Filter(AttrEffect attrEffect)
    {
        // The filter returns true only for effects whose id is 0, and ConvertToList receives it as
        // its third argument.
        return attrEffect.id == 0;
    }
}
