/*
 * Shows the offline PVP ranking page: the player's own summary and a tabbed leaderboard fetched
 * from the server. Awake binds the UI fields and builds a total tab with ID 0, plus one tab for
 * each OccType value using ids from the class table, and routes tab selection to OnTabSelect.
 * RefreshView fills the player card. Once the controller's LastState is loaded, it also fills the
 * reward and rank labels and requests the current tab; on the first visit it asks the controller
 * to load that state and calls itself again when the state arrives. Each tab request uses the key
 * "ladder" plus the tab id, and the reply is converted, sorted by rank and handed to the pooled
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class OfflinePvpScoreboardPage : View
{
    [UIComponent("CloseButton")]
    private UIButton mCloseButton;
    [UIComponent("PlayerInfoUnit")]
    private PlayerInfoUnit mPlayerInfo;
    [UIComponent("ClubLabel")]
    private UILabel mClubLabel;
    [UIComponent("RewardCountLabel")]
    private UILabel mRewardCountLabel;
    [UIComponent("MyRankLabel")]
    private UILabel mMyRankLabel;
    [UIComponent("OccRankLabel")]
    private UILabel mOccRankLabel;
    [UIComponent("TypePoolList")]
    private GameObject mTypePoolListObject;

    /// <summary>
    /// Index 0 is the total ranking tab; the rest are one per class, in OccType order.
    /// </summary>
    private List<TabModel> mTypeTabModels = new List<TabModel>();
    private UIPoolList mTypePoolList;
    private SelectableContainer mTypeSelector;

    [UIComponent("TypeTab")]
    private GameObject mTypeTabObject;
    private TypeTabView mTypeTab;

    [UIComponent("RankListPool")]
    private UIPoolList mRankListPool;

    private List<OfflinePvpRankNodeModel> mRankModelList = new List<OfflinePvpRankNodeModel>();

    [UIComponent("RankNode")]
    private GameObject mRankNodeObejct;
    
    public override bool FullScreen
    {
        get { return false; }
    }

    /// <summary>
    /// -1 means no ranking has been requested yet; OnSwitachTab turns it into tab 0.
    /// </summary>
    private int mCurTabId = -1;
    /// <summary>
    /// Rows requested per query; with 20 the request asks for positions 0 through 19.
    /// </summary>
    private int mPageSize = 20;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mTypeTab = mTypeTabObject.AddComponent<TypeTabView>();
        mTypeTab.gameObject.SetActive(false);
        mTypePoolList = mTypePoolListObject.GetComponent<UIPoolList>();
        mTypeSelector = mTypePoolListObject.GetComponent<SelectableContainer>();
        // The row template gets its node behaviour and is then hidden, as the tab template is
        // above.
        mRankNodeObejct.AddComponent<OfflinePvpRankNode>();
        mRankNodeObejct.SetActive(false);

        TabModel total = new TabModel();
        total.ID = 0;
        total.IsSelected = true;
        total.TabName = Localization.Get("OfflinePvpTotalRankType");
        mTypeTabModels.Add(total);

        JsonDic<JDNClass> occTypeTable = StaticDatar.G.m_NClass_dic;
        Array emumArray = Enum.GetValues(typeof(OccType));
        for(int index=0; index<emumArray.Length; ++index)
        {
            TabModel occIndex = new TabModel();
            occIndex.IsSelected = false;
            // Each OccType value is used as a key into the class table, and that entry's id
            // becomes the tab ID and later part of the "ladder" request key.
            occIndex.ID = occTypeTable[(int)emumArray.GetValue(index)].id;
            occIndex.TabName = occTypeTable[(int)emumArray.GetValue(index)].name + Localization.Get("OfflinePvpScoreboardTypePostfix");
            mTypeTabModels.Add(occIndex);
        }

        mTypePoolList.Initialize(mTypeTabModels, UIPoolList.E_ScrollOption.ResetToZero);
        mTypeSelector.SelecableList = mTypeTabModels;
        mTypeSelector.SelectCallback = OnTabSelect;
        
        EventDelegate.Set(mCloseButton.onClick, delegate { UIHandler.Instance.ShowLastPage(); });
    }

    public override void RefreshView()
    {
        base.RefreshView();

        mPlayerInfo.SetInfo(GameInfo.UserInfo.Name, (int)GameInfo.UserInfo.Occupation, GameInfo.UserInfo.Level, GameInfo.UserInfo.Vip, -1, BasicHelper.GetHeadFrameId(GameInfo.UserInfo));

        // A club id of 0 or less counts as no club, so the label is blanked.
        if (GameInfo.UserInfo.club != null && GameInfo.UserInfo.club.id > 0)
        {
            mClubLabel.text = "<" + GameInfo.UserInfo.club.name + ">";
        }
        else
        {
            mClubLabel.text = string.Empty;
        }

        // 首次进入，一定为空
        if (OfflinePvpController.Instance.LastState.IsEmpty)
        {
            // Passing RefreshView as the callback redraws the page with real values once the state
            // arrives; until then all three labels show 0.
            OfflinePvpController.Instance.QueryLastState(RefreshView);
            mRewardCountLabel.text = "0";
            mMyRankLabel.text = "0";
            mOccRankLabel.text = "0";
        }
        else
        {
            // Server ranks are zero-based, so 1 is added: a baseSort of 0 shows rank 1, and that
            // shown rank is what CoreReward receives.
            int baseSort = OfflinePvpController.Instance.LastState.baseSort + 1;
            mRewardCountLabel.text = OfflinePvpController.Instance.CoreReward(baseSort).ToString();
            mMyRankLabel.text = (baseSort).ToString();
            mOccRankLabel.text = (OfflinePvpController.Instance.LastState.zhiyeSort + 1).ToString();

            // On the first call mCurTabId is -1, so this requests tab 0; on later refreshes the
            // guard in OnSwitachTab skips the already loaded tab.
            OnSwitachTab(mCurTabId);
        }
    }

    private void OnSwitachTab(int tabId)
    {
        // Skips a repeat request for the tab already loaded; a negative current id never blocks,
        // so the first request always goes out.
        if (mCurTabId == tabId && mCurTabId >= 0)
            return;
        
        if (tabId < 0)
            tabId = 0;
        mCurTabId = tabId;

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("key", "ladder" + tabId);
        arg.AddParam("start", "0");
        arg.AddParam("end", (mPageSize - 1).ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_RANK, arg, OnRankListResponse);
    }

    private void OnRankListResponse(uint id, object msg)
    {
        ChallengersMsg rankInfo = msg as ChallengersMsg;
        // Rows are converted into the reused model list, then sorted by ascending sort so rank 0
        // comes first.
        rankInfo.data.rows.ConvertToList(ref mRankModelList, RankModelConvertor);
        mRankModelList.Sort((a, b) => { return a.sort - b.sort; });
        mRankListPool.Initialize(mRankModelList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    private void RankModelConvertor(ChallengerInfo data, OfflinePvpRankNodeModel target)
    {
        target.uid = data.uid;
        target.ap = data.ap;
        target.lv = data.lv;
        target.name = data.name;
        target.sort = data.sort;
        target.val = data.val;
        target.vip = data.vip;
        target.zhiye = data.zhiye;
        target.skin = data.skin;
        // Rewards are shown only on the total tab; mCurTabId was set before the request was sent,
        // so it matches the tab this reply belongs to.
        target.ShowReward = mCurTabId == 0;
    }

    private void OnTabSelect(object data)
    {
        TabModel check = data as TabModel;
        // The tab's ID is either 0 or a class id, and that value goes straight into the "ladder"
        // key.
        OnSwitachTab(check.ID);
    }
}
