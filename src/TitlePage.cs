/*
 * Builds the title screen: a scrollable list of title nodes plus, for the selected title, its
 * acquisition text, its expiry line and two detail regions. TitlePage turns the title table into
 * TitleListNodeModel entries through TitleNodeConvertor and puts available titles first. Each
 * selection runs SwitchTitle, which fills the labels and calls SetInfo on TitlePresentationRegion
 * and TitleAttributeRegion. mTitleId is the shared selection. A "TitleUpdate" listener, added in
 * Awake and removed in OnDestroy, rebuilds everything through RefreshView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCore;
using UnityEngine;
using NetworkFrame;

/// <summary>
/// Row view for one title; every Refresh redraws the row from its TitleListNodeModel alone.
/// </summary>
public class TitleListNodeView: SelectableView
{
    [UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mBgSprite;
    [UIComponent("TitleLabel")]
    private UILabel mTitleLabel;
    [UIComponent("Presentation")]
    private GameObject mPresentation;
    [UIComponent("Attribute")]
    private GameObject mAttribute;
    [UIComponent("SelectSprite")]
    private GameObject mSelectSprite;
    [UIComponent("Notification")]
    private GameObject mNotificationObj;

    public TitleListNodeModel Data { get { return m_data as TitleListNodeModel; } }

    public override void Refresh()
    {
        base.Refresh();
        //父类只会handle命中事件，不会handle响应状态(模型里面数据表达响应状态)
        if (Data.IsAvalible)
        {
            // Available titles get the select background and white text; unavailable ones get the
            // unselect background and gray text.
            mBgSprite.color = Utility.ListSelectColor;
            mTitleLabel.color = Color.white;
        }
        else
        {
            mBgSprite.color = Utility.ListUnselectColor;
            mTitleLabel.color = Color.gray;
        }
        // SelectSprite is null-checked, so a row without that child still refreshes; the other
        // bindings are used unchecked.
        if (mSelectSprite != null)
        {
            mSelectSprite.SetActive(Data.IsSelected);
        }
        mTitleLabel.text = Data.TitleName;
        mNotificationObj.SetActive(Data.IsNotification);
        // Both shows both badges and shifts the presentation badge aside; Presenation shows only
        // that badge at its own spot; Attribute and None leave its position as it was. The default
        // branch keeps the badges in their last state.
        switch (Data.Type)
        {
            case TitleType.Both:
                mPresentation.SetActive(true);
                //titlepage中一个节点有2标签时，需要调整坐标
                mPresentation.transform.localPosition = new Vector3(49.1f, 1.79f, 0);
                mAttribute.SetActive(true);
                break;
            case TitleType.Presenation:
                mPresentation.SetActive(true);
                mPresentation.transform.localPosition = new Vector3(86.3f, 1.79f, 0);
                mAttribute.SetActive(false);
                break;
            case TitleType.Attribute:
                mPresentation.SetActive(false);
                mAttribute.SetActive(true);
                break;
            case TitleType.None:
                mPresentation.SetActive(false);
                mAttribute.SetActive(false);
                break;
            default:
                break;
        }
    }
}

public class TitlePage : View
{
    [UIComponent("TitleNode")]
    private GameObject mTitleNodeObject;
    private TitleListNodeView mTitleNodeView;
    [UIComponent("ScrollView")]
    private UIPoolList mTitlePoolList;
    private SelectableContainer mListSelectableContainer;
    [UIComponent("GetConditionLabel")]
    private UILabel mGetConditionLabel;
    [UIComponent("ExDescLabel")]
    private UILabel mExpireTimteLabel;
    [UIComponent("StarLabel")]
    private GameObject mStarLabelObj;
    [UIComponent("PresentationInfo")]
    private GameObject mPresentationInfoObject;
    private TitlePresentationRegion mPresentationInfo;
    [UIComponent("AttributeInfo")]
    private GameObject mAttributeInfoObject;
    private TitleAttributeRegion mAttributeInfo;
    [UIComponent("CloseButton")]
    private GameObject mCloseBtn;
    [UIComponent("DetailsButton")]
    private BtnView mDetailsButton;
    private BtnModel mDetailsButtonModel = new BtnModel();
    List<TitleListNodeModel> mListModel = new List<TitleListNodeModel>();
    /// <summary>
    /// Selected title id, set in Awake to the first entry (0 when the list is empty) and updated by
    /// SwitchTitle, so RefreshView reselects the same title after a rebuild.
    /// </summary>
    private int mTitleId;

    public override bool FullScreen { get { return false; } }

    void Awake()
    {

        UIComponentAttribute.InitComponents(gameObject, this);
        mTitleNodeView = mTitleNodeObject.AddComponent<TitleListNodeView>();
        mTitleNodeView.gameObject.SetActive(false);

        mListSelectableContainer = mTitlePoolList.GetComponent<SelectableContainer>();
        mListSelectableContainer.SelectCallback = OnNodeSelect;

        mPresentationInfo = mPresentationInfoObject.AddComponent<TitlePresentationRegion>();
        mAttributeInfo = mAttributeInfoObject.AddComponent<TitleAttributeRegion>();
        // Same converter and predicate as RefreshView, so the preselection below comes from the
        // same ordering.
        StaticDatar.G.m_NTitle_list.ConvertToList(ref mListModel, (data, target) =>
        {
            TitleNodeConvertor(data, target);
        }, data => Filter(data));
        //reorder
        mListModel = (from item in mListModel orderby item.IsAvalible ? 0 : 1 select item).ToList();

        // After the sort, the first entry is an available title whenever one exists; for example,
        // [A unavailable, B available] becomes [B, A] and B is preselected.
        mTitleId = mListModel.Count > 0 ? mListModel[0].ID : 0;

        mDetailsButtonModel.LabelMsg = Localization.Get(4923);
        mDetailsButtonModel.EventHandler = new EventDelegate(ShowTitleInfo);
        mDetailsButton.Initialize(mDetailsButtonModel);

        UIEventListener.Get(mCloseBtn).onClick = go =>
        {
            Single<UIHandler>.Instance.ShowLastPage();
        };

        // Sent, for example, after TitlePresentationRegion gets its server reply, so the list and
        // details pick up the changed titles.
        Single<EventManager>.Instance.AddListener("TitleUpdate", RefreshView);
    }

    public override void RefreshView()
    {
        base.RefreshView();
        StaticDatar.G.m_NTitle_list.ConvertToList(ref mListModel, (data, target) =>
       {
           TitleNodeConvertor(data, target);
       }, data => Filter(data));
        //reorder
        mListModel = (from item in mListModel orderby item.IsAvalible ? 0 : 1 select item).ToList();

        // OrderBy is stable, so table order is kept inside the available group and inside the
        // unavailable group; KeepCurrentPosition keeps the scroll offset across refreshes.
        mTitlePoolList.Initialize(mListModel, UIPoolList.E_ScrollOption.KeepCurrentPosition);

        mListSelectableContainer.SelecableList = mListModel;
        mListSelectableContainer.Select(mTitleId);
        SwitchTitle(mTitleId);
    }

    private void SwitchTitle(int titleId)
    {
        mTitleId = titleId;

        JDNTitle dbItem = StaticDatar.G.m_NTitle_dic.GetElement(titleId);
        mGetConditionLabel.text = dbItem.getDesc;

        mPresentationInfo.SetInfo(titleId);
        mAttributeInfo.SetInfo(titleId);

        // The details button is active only while the selected title is not yet available.
        mDetailsButtonModel.IsActived = !TitleHelper.TitleAvalible(mTitleId);
        mDetailsButton.Initialize(mDetailsButtonModel);
        //show effect time

        DateTime expireDate = TitleHelper.TitleExpire(mTitleId);
        // The TitleExpire result picks the line: MaxValue shows the persistent text with the star;
        // a real date shows that date followed by the expire text, without the star; MinValue
        // hides both.
        if (expireDate == DateTime.MaxValue)
        {
            mExpireTimteLabel.text = Localization.Get("TitlePersist");
            mExpireTimteLabel.gameObject.SetActive(true);
            mStarLabelObj.SetActive(true);
        }
        else if (expireDate > DateTime.MinValue)
        {
            mExpireTimteLabel.text = string.Format(Localization.Get("DayFormat"), expireDate.Year, expireDate.Month, expireDate.Day) + Localization.Get("TitleExpire");
            mExpireTimteLabel.gameObject.SetActive(true);
            mStarLabelObj.SetActive(false);
        }
        else
        {
            mExpireTimteLabel.gameObject.SetActive(false);
            mStarLabelObj.SetActive(false);

        }
    }

    void TitleNodeConvertor(JDNTitle data, TitleListNodeModel target)
    {
        target.ID = data.id;
        target.TitleName = data.name;
        // Both applies only when this title is the user's presentation title and attribute title
        // at once; otherwise the first matching role is used.
        if ((target.ID == GameInfo.UserInfo.PresentTitle
            && target.ID == GameInfo.UserInfo.AttributeTitle))
        {
            target.Type = TitleType.Both;
        }
        else if (target.ID == GameInfo.UserInfo.PresentTitle)
        {
            target.Type = TitleType.Presenation;
        }
        else if (target.ID == GameInfo.UserInfo.AttributeTitle)
        {
            target.Type = TitleType.Attribute;
        }
        else
        {
            target.Type = TitleType.None;
        }
        target.IsApply = (target.ID == GameInfo.UserInfo.PresentTitle ||
                          target.ID == GameInfo.UserInfo.AttributeTitle);
        target.IsAvalible = TitleHelper.TitleAvalible(target.ID);
        // The flag comes from CharacterPage.NewTitleReceived, which CloseView clears through
        // CharacterPage.ClearTitleCache.
        target.IsNotification = CharacterPage.NewTitleReceived.Contains(target.ID);
    }

    /// <summary>
    /// Predicate passed to ConvertToList. It is true for titles tied to another occupation (zhiye
    /// is neither 0 nor the user's occupation) and false for zhiye 0 and for the user's own
    /// occupation.
    /// </summary>
    private bool Filter(JDNTitle data)
    {
        return data.zhiye != 0 && data.zhiye != (int)GameInfo.UserInfo.Occupation;
    }

    private void OnNodeSelect(object data)
    {
        TitleListNodeModel titleModel = data as TitleListNodeModel;
        SwitchTitle(titleModel.ID);
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("TitleUpdate", RefreshView);
    }

    void ShowTitleInfo()
    {
        // Scans every achievement task. The last task whose title matches sets the group, and 0
        // remains when none match.
        int Labor = 0;
        foreach (var achieveTaskItem in StaticDatar.G.m_achieveTask_list)
        {
            if (achieveTaskItem.title == mTitleId)
            {
                Labor = achieveTaskItem.group;
            }
        }
        // Group 0 opens the arena page and any other group opens the achievement page, with the
        // group after '&'. For example, a match in group 12 opens "AchievementPage&12", and no
        // match opens "ArenaPage&0".
        if (Labor == 0)
        {
            Single<UIHandler>.Instance.ShowPage("ArenaPage&" + Labor);
        }
        else
        {
            Single<UIHandler>.Instance.ShowPage("AchievementPage&" + Labor);
        }
    }

    public override void CloseView()
    {
        //消去character中称号的小红点
        CharacterPage.ClearTitleCache();
    }
}
