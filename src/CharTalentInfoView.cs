/*
 * Lists the bound player's chosen talents from Data.talent as pooled TalentNode rows and shows a
 * no-talent label when the resulting list is empty. Refresh converts the talents with
 * TalentModelConverter, filtered by ModelFilter, and reuses mTalentModelList between calls.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;


public class CharTalentInfoView : UIPoolListNode
{
    #region ui

    [UIComponent("NoTalentLabel")]
    private GameObject mNoTalentLabelObj;
    [UIComponent("TalentList")]
    private UIPoolList mTalentPoolList;
    [UIComponent("TalentNode")]
    private GameObject mTalentNodeObj;

    #endregion

    private List<TalentNodeModel> mTalentModelList = new List<TalentNodeModel>();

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

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);

        // The template node is hidden; rows come from the pool list.
        mTalentNodeObj.SetActive(false);
    }

    public override void Refresh()
    {
        base.Refresh();

        Data.talent.ConvertToListWithIndex(
            ref mTalentModelList,
            TalentModelConverter,
            ModelFilter);

        mTalentPoolList.Initialize(mTalentModelList, UIPoolList.E_ScrollOption.ResetToZero);
        // The count is checked on the filtered list, so a player whose talents are all filtered
        // out also sees the label.
        mNoTalentLabelObj.SetActive(mTalentModelList.Count==0);
    }

    /// <summary>
    /// data is the talent id at this index. Ids missing from TalentHelper.Table still produce a
    /// row, styled NoTalent with icon "-" and the no-talent name.
    /// </summary>
    private void TalentModelConverter(int data, TalentNodeModel target, int index)
    {
        JsonDic<JDNTalent> talentJson = TalentHelper.Table;
        JDNTalent talentInfo = talentJson.ContainsKey(data) ? talentJson.GetElement(data) : null;

        target.Style = talentInfo != null ? TalentNodeStyle.Player : TalentNodeStyle.NoTalent;
        target.ID = index;
        target.TalentId = Data.talent[index];
        target.Icon = talentInfo != null ? talentInfo.icon.ToString() : "-";
        target.IsLocked = false;
        target.IsSelected = false;
        target.UnlockedLv = TalentHelper.UnlockedLv(Data.Occupation, index);
        target.Name = talentInfo != null ? talentInfo.name : Localization.Get("TalentNoTalent");
        target.MapPos = Vector3.one;
    }

    /// <summary>
    /// 只展示已解锁的
    /// </summary>
    private bool ModelFilter(int data, int index)
    {
        //第0个数据为空
        return index == 0 || index > TalentHelper.TalentCount(Data.Occupation);
    }
    #endregion

}
