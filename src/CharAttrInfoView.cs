/*
 * Builds the character attribute panel. It computes the final attribute values for the user's
 * occupation, turns each configured attribute into a display model, inserts category headers and
 * spacer rows, numbers the rows into two alternating columns, and hands the list to the pooled
 * scroll list. Refresh drives all of this. AttrModelConvertor runs inside Refresh and reads
 * mCharacterAttrs, so the final values must be computed before the conversion starts.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class CharAttrInfoView : UIPoolListNode
{
    [UIComponent("AttributesPanel")]
    private UIPoolList mAttributePoolList;

    [UIComponent("AttrNode")]
    private GameObject mAttrNodeObject;
    private CharacterEffectNode mAttrNodeView;

    /// <summary>
    /// Final attribute values indexed directly by attribute id. Refresh fills this list and
    /// AttrModelConvertor reads it, so it must hold an entry for every configured attribute id.
    /// </summary>
    private List<ObscuredInt> mCharacterAttrs;
    private List<CharacterEffectModel> mAttributeModelList = new List<CharacterEffectModel>();

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        mAttrNodeView = mAttrNodeObject.AddComponent<CharacterEffectNode>();
        mAttrNodeObject.SetActive(false);
    }

    public UserData UserInfo
    {
        get { return m_data as UserData; }
    }

    public override void Refresh()
    {
        List<JDNCharacterAttrSub> allAttrs = StaticDatar.G.m_NCharacterAttr_dic[(int)UserInfo.Occupation].Coll;
        mCharacterAttrs = AttHelper.GetFinalAtt(StaticDatar.G.m_NClass_dic[(int)UserInfo.Occupation].main_att_id
            , UserInfo.attr
            , UserInfo.Level);

        // Reuses mAttributeModelList in place. The Index the convertor sets is overwritten by the
        // column pass further down.
        allAttrs.ConvertToListWithIndex(ref mAttributeModelList, AttrModelConvertor);
        
        // For each category threshold from 0 to 3, a header goes before the first row whose
        // CategoryId exceeds it. From the second threshold on, a blank spacer row also goes before
        // that header. The break allows one insertion per threshold, and no header is added when
        // no row exceeds the threshold. For example, rows with categories 1,1,2 gain header 1 at
        // the start, and a spacer plus header 2 before the category-2 row.
        for (int cateId = 0; cateId <= 3; cateId++)
        {
            for (int i = 0; i < mAttributeModelList.Count; i++)
            {
                if (mAttributeModelList[i].CategoryId > cateId)
                {
                    mAttributeModelList.Insert(i, new CharacterEffectModel
                    {
                        Category = Localization.Get("CharacterAttrCategory" + (cateId + 1))
                    });
                    if (cateId != 0)
                        mAttributeModelList.Insert(i, new CharacterEffectModel());
                    break;
                }
            }
        }

        // Column pass: the counter restarts at the first row of each new positive category. That
        // row gets Index 1, the next gets 2, then 1 again, so every category starts in the first
        // column.
        int lastCateId = 0;
        int indexInDoubleColumnList = 0;
        for (int i = 0; i < mAttributeModelList.Count; i++)
        {
            if (mAttributeModelList[i].CategoryId > 0 && mAttributeModelList[i].CategoryId != lastCateId)
            {
                indexInDoubleColumnList = 0;
                lastCateId = mAttributeModelList[i].CategoryId;
            }

            mAttributeModelList[i].Index = (indexInDoubleColumnList % 2) + 1;
            indexInDoubleColumnList++;
        }

        mAttributePoolList.Initialize(mAttributeModelList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    private void AttrModelConvertor(JDNCharacterAttrSub attrData, CharacterEffectModel target, int index)
    {
        target.Index = (index % 2) + 1;
        target.EffecetId = attrData.attrId;
        target.CategoryId = attrData.category;
        target.Category = string.Empty;
        target.Effect = BasicHelper.AttrName(attrData.attrId);

        JDNAttrDesc desc = StaticDatar.G.m_NAttrDesc_dic.GetElement(attrData.attrId);
        // Percentage attributes are stored scaled by 100. A stored 1234 becomes 12.34 and is shown
        // as "12.34%", while a non-percentage 57 stays "57".
        float attrValue = desc.showPercentage == 1 ? (int)mCharacterAttrs[attrData.attrId] * 0.01f : (int)mCharacterAttrs[attrData.attrId];
        // Floors to two decimals rather than rounding, so 12.345 shows as 12.34.
        attrValue = Mathf.Floor((attrValue * 100)) / 100;
        target.Value = attrValue.ToString();
        target.Value += desc.showPercentage == 1 ? "%" : string.Empty;
        target.ShowAttr = true;
    }
}
