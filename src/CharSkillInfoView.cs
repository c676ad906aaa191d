/*
 * Lists the bound player's skill positions with level and equipped rune name, one pooled row per
 * entry of Data.SPos that the filter passes. Refresh converts SPos into reused
 * CharInfoSkillItemModel objects and hands them to the pool list, scrolled back to the top.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;


public class CharSkillInfoView : UIPoolListNode
{
    #region ui

    [UIComponent("SkillList")]
    private UIPoolList mSkillPoolList;
    [UIComponent("CharInfoSkillItem")]
    private GameObject mCharInfoSkillItemObj;

    #endregion

    private List<CharInfoSkillItemModel> mSkillNodeModelList = new List<CharInfoSkillItemModel>();

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);

        // The template row gets its CharInfoSkillItem component once and is hidden, so only pooled
        // copies appear.
        mCharInfoSkillItemObj.AddComponent<CharInfoSkillItem>();
        mCharInfoSkillItemObj.SetActive(false);
    }


    #region properties

    public UserData Data
    {
        get
        {
            return m_data as UserData;
        }
    }

    #endregion

    #region 生命周期

    public override void Refresh()
    {
        base.Refresh();

        Data.SPos.ConvertToListWithIndex(
            ref mSkillNodeModelList,
            SkillModelConvertor,
            Filter);

        mSkillPoolList.Initialize(mSkillNodeModelList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    private void SkillModelConvertor(int data, CharInfoSkillItemModel target, int index)
    {
        // The skill id comes from the occupation's position map at the same index as the SPos
        // entry. The rune name is the RuneSkillMap entry whose id matches the equipped rune, or a
        // no-rune label when none matches.
        int skillId = SkillHelper.SkillPosMap[Data.Occupation][index].id;
        target.Initialize(Data, skillId);

        int runeId = Data.GetEquipedRuneId(skillId);
        JDNSkillFw runeSkill = SkillHelper.RuneSkillMap.ContainsKey(skillId)
            ? SkillHelper.RuneSkillMap[skillId].Find(
                rune =>
                {
                    return rune.id == runeId;
                })
            : null;

        target.SkillHeadName = string.Format(
            Localization.Get("CharacterInfoSkillHead"),
            index);
        target.RuneName = runeSkill != null ? runeSkill.name : Localization.Get("CharacterInfoNoRune");
        target.Level = Data.GetSkillLevel(skillId).ToString();
    }

    /// <summary>
    /// Returns true for index 0 and for positions that SkillHelper.IsLocked reports.
    /// </summary>
    private bool Filter(int data, int index)
    {
        return index == 0 || SkillHelper.IsLocked(Data.Occupation, index, Data);
    }
    #endregion
}
