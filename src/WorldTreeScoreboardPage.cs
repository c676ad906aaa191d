/*
 * Shows the player's own world-tree record beside a ranking list that switches between an overall
 * tab and one tab per occupation. Awake builds the tab models. RefreshView fills the header and
 * re-requests the ranking for the current tab. Each tab switch sends a new ranking request, and
 * its reply is converted, sorted and shown.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using NetworkFrame;
using System;

public class WorldTreeScoreboardPage : View
{
    [UIComponent("FloorLabel")]
    UILabel mFloorLabel;
    [UIComponent("TimeRecordLabel")]
    UILabel mTimeRecordLabel;
    [UIComponent("CloseButton")]
    UIButton mCloseButton;
    [UIComponent("PlayerInfoUnit")]
    PlayerInfoUnit mPlayerInfo;
    [UIComponent("ClubLabel")]
    UILabel mClubLabel;
    [UIComponent("TypePoolList")]
    GameObject mTypePoolListObject;
    /// <summary>
    /// Taken from the same object as mTypeSelector, so both work on mTypeTabModels.
    /// </summary>
    UIPoolList mTypePoolList;
    SelectableContainer mTypeSelector;
    [UIComponent("TypeTab")]
    GameObject mTypeTabObject;
    TypeTabView mTypeTab;
    [UIComponent("RankListPool")]
    UIPoolList mRankListPool;
    [UIComponent("RankNode")]
    GameObject mRankNodeObejct;

    public override bool FullScreen { get { return false; } }

    private List<TabModel> mTypeTabModels = new List<TabModel>();
    List<WorldTreeRankModel> mRankModelList = new List<WorldTreeRankModel>();
    /// <summary>
    /// Starts at 0, so the first refresh loads the overall tab.
    /// </summary>
    int mCurTabId;

    /// <summary>
    /// Rows per ranking query; start 0 and end mPageSize - 1 ask for rows 0 to 19.
    /// </summary>
    int mPageSize = 20;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mTypeTab = mTypeTabObject.AddComponent<TypeTabView>();
        mTypeTab.gameObject.SetActive(false);
        mTypePoolList = mTypePoolListObject.GetComponent<UIPoolList>();
        mTypeSelector = mTypePoolListObject.GetComponent<SelectableContainer>();
        mRankNodeObejct.AddComponent<WorldTreeRankNode>();
        mRankNodeObejct.SetActive(false);

        // Tab 0 is the overall ranking and starts selected; its ranking key is wtree0.
        TabModel defaultModel = new TabModel();
        defaultModel.ID = 0;
        defaultModel.IsSelected = true;
        defaultModel.TabName = Localization.Get("OfflinePvpTotalRankType");
        mTypeTabModels.Add(defaultModel);

        var ncDic = StaticDatar.G.m_NClass_dic;
        var occs = Enum.GetValues(typeof(OccType));
        // One tab per OccType value, taking its id and name from the class config entry for that
        // value.
        for (int i = 0; i < occs.Length; i++)
        {
            TabModel targetModel = new TabModel();
            targetModel.IsSelected = false;
            targetModel.ID = ncDic[(int)occs.GetValue(i)].id;
            targetModel.TabName = ncDic[(int)occs.GetValue(i)].name + Localization.Get("OfflinePvpScoreboardTypePostfix");
            mTypeTabModels.Add(targetModel);
        }
        mTypePoolList.Initialize(mTypeTabModels, UIPoolList.E_ScrollOption.ResetToZero);
        mTypeSelector.SelecableList = mTypeTabModels;
        mTypeSelector.SelectCallback = OnTabSelect;
        EventDelegate.Set(mCloseButton.onClick, () =>
        {
            Single<UIHandler>.Instance.ShowLastPage();
        });
    }

    public override void RefreshView()
    {
        base.RefreshView();
        mPlayerInfo.SetInfo(GameInfo.UserInfo.Name,
                                   (int)GameInfo.UserInfo.Occupation,
                                   GameInfo.UserInfo.Level,
                                   GameInfo.UserInfo.Vip,
                                   -1,
                                   0);
        if (GameInfo.UserInfo.club != null && GameInfo.UserInfo.club.id > 0)
        {
            mClubLabel.text = "<" + GameInfo.UserInfo.club.name + ">";
        }
        else
        {
            mClubLabel.text = string.Empty;
        }
        mFloorLabel.text = WorldTreeHelper.PassedStageId.ToString();
        mTimeRecordLabel.text = WorldTreeHelper.PassedTime;

        OnSwitachTab(mCurTabId);
    }

    void OnSwitachTab(int tabId)
    {
        mCurTabId = tabId;
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        // The ranking key is the tab id appended to wtree, e.g. wtree3 for the tab with id 3.
        arg.AddParam("key", "wtree" + tabId);
        arg.AddParam("start", "0");
        arg.AddParam("end", (mPageSize - 1).ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_RANK, arg, OnRankListResponse);
    }

    void OnRankListResponse(uint id, object msg)
    {
        var respond = msg as ChallengersMsg;
        // ConvertToList refills mRankModelList from the reply rows through RankModelConvertor.
        respond.data.rows.ConvertToList(ref mRankModelList, RankModelConvertor);
        // Rows are shown in ascending order of their sort field, whatever order the reply used.
        mRankModelList.Sort((a, b) => { return a.sort - b.sort; });
        mRankListPool.Initialize(mRankModelList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    void RankModelConvertor(ChallengerInfo data, WorldTreeRankModel target)
    {
        target.uid = data.uid;
        target.ap = data.ap;
        target.lv = data.lv;
        target.name = data.name;
        target.sort = data.sort;
        target.val = data.val;
        target.vip = data.vip;
        target.zhiye = data.zhiye;
        target.club = data.club;
    }

    /// <summary>
    /// Called by the selector with the chosen TabModel; the switched tab is also the one
    /// RefreshView reloads.
    /// </summary>
    void OnTabSelect(object data)
    {
        var model = data as TabModel;
        OnSwitachTab(model.ID);
    }
}
