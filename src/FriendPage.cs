/*
 * Drives the friend window, which has three tabs held in m_state: the friend list, an add tab
 * showing recommendations or a name search, and incoming applications. RefreshView is the hub. The
 * friend and application tabs ask FriendData to fetch missing detail rows and rebuild their pool
 * list in the callback, while the add tab requests a recommendation list. Row buttons call MainB,
 * SubB and OnDetail with a player id, which is stored in m_current_op_id so the response handlers
 * know whom to update in FriendData. The UIHandler page flag pop decides whether rebuilt lists
 * keep their scroll position, and it is cleared after each rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using System.Linq;
using NetworkFrame;
public class FriendPage : View
{
    /// <summary>
    /// The selected tab. Each value pairs with one root object and one pool list.
    /// </summary>
    enum STATE
    {
        MY_FRIEND = 0,
        ADD_FRIEND,
        APLLY_FRIEND,
    }
    private STATE m_state = STATE.MY_FRIEND;
    public UILabel NoFriendTip;
    public GameObject FriendUnitPref;
    public UIButton m_friend_sprite;
    public UIButton m_add_sprite;
    public UIButton m_apply_sprite;
    public GameObject m_friend_root;
    public GameObject m_add_root;
    public GameObject m_apply_root;
    public UIInput m_inputer;
    public UILabel m_tip;
    /// <summary>
    /// Row models for whichever list was built last. All three tabs reuse this one list, and
    /// OnAddRep edits it in place.
    /// </summary>
    private List<FriendUniInfo> m_current_unit_list = new List<FriendUniInfo>();
    /// <summary>
    /// Id of the row last acted on. Response handlers read it, so when a reply arrives it refers to
    /// the most recent click.
    /// </summary>
    private string m_current_op_id;
    public UIPoolList m_friend_pool_list;
    public UIPoolList m_serach_pool_list;
    public UIPoolList m_apply_pool_list;
    public UILabel m_num_label;
    public TipNumer m_tiper;
    public UIButton oneKeyBtn;
    public GameObject tagUnit;
    /// <summary>
    /// Starts on the friend tab with only its root active, matching the default m_state. Submitting
    /// the input runs OnComplete.
    /// </summary>
    public void Awake()
    {
        Single<Utility>.Instance.InitUIInput(m_inputer, StaticDataMgr.GetStr("SearchFriendDefault"), 0);
        FriendUnitPref.SetActive(false);
        EventDelegate.Set(m_inputer.onSubmit, OnComplete);
        m_friend_root.SetActive(true);
        m_add_root.SetActive(false);
        m_apply_root.SetActive(false);
    }
    /// <summary>
    /// Badge rule for the page tab. It sends "!" when applications are pending, or when tagged ids
    /// exist and showNotification is still set; otherwise it sends an empty string to clear the
    /// badge.
    /// </summary>
    public static void ShowNotification()
    {
        if (Single<FriendData>.Instance.HasApply || (Single<FriendData>.Instance.tags.Count > 0 && Single<FriendData>.Instance.showNotification))
        {
            Single<EventManager>.Instance.SendEvent<string>("TAG_FriendPage", "!");
        }
        else
        {
            Single<EventManager>.Instance.SendEvent<string>("TAG_FriendPage" , string.Empty);
        }
    }
    public override bool FullScreen { get { return false; } }
    /// <summary>
    /// Lists only applicants whose detail row is cached. The FriendData sync has already pruned ids
    /// the server did not return before this callback runs.
    /// </summary>
    private void RefreshApplyList()
    {
        Debug.Log("RefreshApplyList");
        m_current_unit_list.Clear();
        for (int i = 0; i < Single<FriendData>.Instance.FriendApplyList.Count; ++i)
        {
            if (Single<FriendData>.Instance.RoleDtailInfoDic.ContainsKey(Single<FriendData>.Instance.FriendApplyList[i]))
            {
                m_current_unit_list.Add(new FriendUniInfo(this, m_apply_pool_list.GetComponent<UIScrollView>(), FriendUniInfo.MODE.APPLY, Single<FriendData>.Instance.GetFriendDetail(Single<FriendData>.Instance.FriendApplyList[i])));
            }
        }
        // Scroll position is kept only when returning to the page (pop) with more than three rows.
        // For example, pop with 3 rows still resets to the top.
        if (!Single<UIHandler>.Instance.GetPageInfo("FriendPage").pop || m_current_unit_list.Count <= 3)
		{
	        m_apply_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.ResetToZero);
		}
		else
		{
			m_apply_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.KeepCurrentPosition);
		}
        // Clearing pop means later rebuilds reset to the top until the page is returned to again.
        Single<UIHandler>.Instance.GetPageInfo("FriendPage").pop = false;
    }
    private void RefreshRecommendList()
    {
        NetworkArgument argument = new NetworkArgument();
        argument.AddParam("$id", (string)GameInfo.Cookie);
        // The count is passed as the string "50".
        argument.AddParam("num", "50");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GET_RECOMMEND_LIST , argument , OnCommendListResponse);
    }

    /// <summary>
    /// Rows appear in FriendList order, which SyncFriendDetail sorts just before calling this.
    /// </summary>
    private void RefreshFriendList()
    {
        m_current_unit_list.Clear();
        for (int i = 0; i < Single<FriendData>.Instance.FriendList.Count; ++i)
        {
            if (Single<FriendData>.Instance.RoleDtailInfoDic.ContainsKey(Single<FriendData>.Instance.FriendList[i]))
            {
                m_current_unit_list.Add(new FriendUniInfo(this, m_friend_pool_list.GetComponent<UIScrollView>(), FriendUniInfo.MODE.FRIEND, Single<FriendData>.Instance.GetFriendDetail(Single<FriendData>.Instance.FriendList[i])));
            }
        }

        if (!Single<UIHandler>.Instance.GetPageInfo("FriendPage").pop )
		{
	        m_friend_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.ResetToZero);
		}
		else
		{
			m_friend_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.KeepCurrentPosition);
		}
        Single<UIHandler>.Instance.GetPageInfo("FriendPage").pop = false;
    }
    /// <summary>
    /// Dispatches on the current tab. A sync call may run its callback immediately when nothing is
    /// missing, or later after one or more requests. Either way, RefreshFriendCount and the tag
    /// marker update right away from the current lists.
    /// </summary>
    public override void RefreshView()
    {
        switch (m_state)
        {
            case STATE.APLLY_FRIEND:
                Single<FriendData>.Instance.SyncApplyFriendDetail(RefreshApplyList);
                break;
            case STATE.ADD_FRIEND:
                // When returning to the page, the add tab keeps the rows it already shows instead
                // of fetching new recommendations.
                if (!Single<UIHandler>.Instance.GetPageInfo("FriendPage").pop)
                {
                    RefreshRecommendList();
                }
                break;
            case STATE.MY_FRIEND:
                Single<FriendData>.Instance.SyncFriendDetail(RefreshFriendList);
                break;
        }
        RefreshFriendCount();
        tagUnit.SetActive(Single<FriendData>.Instance.tags.Count > 0);
    }
    /// <summary>
    /// Checks run in order: no match, already a friend, already applied to, then the player's own
    /// id. Each shows a message and leaves the list unchanged. Only a result that passes all four
    /// replaces the search list, as a single row.
    /// </summary>
    private void OnSearchResponse(uint id, object msg)
    {
        SearchFriendMsg rep = (SearchFriendMsg)msg;
        if (rep.data == null)
        {
            Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("FriendNotSearch"));
            return;
        }
		if(Single<FriendData>.Instance.FriendList.Contains( rep.data._id ))
		{
			Single<UIHandler>.Instance.ShowPopView(Localization.Get(4913));
			return ;
		}
		
		if(Single<FriendData>.Instance.HasApplyList.Contains( rep.data._id ))
		{
			Single<UIHandler>.Instance.ShowPopView(Localization.Get(4915));
			return ;
		}
		if(rep.data._id == GameInfo.UID)
		{
			Single<UIHandler>.Instance.ShowPopView(Localization.Get(4914));
			return ;
		}

        m_current_unit_list.Clear();
        m_current_unit_list.Add(new FriendUniInfo(this, m_serach_pool_list.GetComponent<UIScrollView>(), FriendUniInfo.MODE.SERACH, rep.data));
        if (m_current_unit_list.Count == 0)
        {
            Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("NoFriendCanAdd"));
        }
        //先清除自己
        foreach (FriendUniInfo i in m_current_unit_list)
        {
            if (i.UID == GameInfo.UID)
            {
                m_current_unit_list.Remove(i);
                break;
            }
        }
        // Search results always start at the top.
        m_serach_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.ResetToZero);
    }
    /// <summary>
    /// Builds the add-tab list from the recommendations, skipping null entries, current friends,
    /// players already applied to and the player's own id. rep.data must be non-null, since its
    /// Count is read directly.
    /// </summary>
    private void OnCommendListResponse(uint id, object msg)
    {
        RecommendListMsg rep = (RecommendListMsg)msg;
        m_current_unit_list.Clear();
        for (int i = 0; i < rep.data.Count; ++i)
        {
            if (rep.data[i] == null
                || Single<FriendData>.Instance.FriendList.Contains(rep.data[i]._id)
                || Single<FriendData>.Instance.HasApplyList.Contains(rep.data[i]._id)
                || rep.data[i]._id == GameInfo.UID)
                continue;
            m_current_unit_list.Add(new FriendUniInfo(this, m_serach_pool_list.GetComponent<UIScrollView>(), FriendUniInfo.MODE.SERACH, rep.data[i]));
        }
        if (!Single<UIHandler>.Instance.GetPageInfo("FriendPage").pop)
        {
            m_serach_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.ResetToZero);
        }
        else
        {
            m_serach_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        }
        Single<UIHandler>.Instance.GetPageInfo("FriendPage").pop = false;
    }

    public void RefreshFriendCount()
    {
		// Shows count/cap, with the count clamped to the level's friendMax. For example, 23
		// friends with a cap of 20 shows "20/20".
		int AllMyFriendsCnt = System.Math.Min(Single<FriendData>.Instance.FriendList.Count , StaticDatar.G.m_level_dic[GameInfo.UserInfo.Level].friendMax);
        m_num_label.text = AllMyFriendsCnt + "/" + StaticDatar.G.m_level_dic[GameInfo.UserInfo.Level].friendMax;
        m_tiper.Show(Single<FriendData>.Instance.HasApply ? "!" : string.Empty);
        NoFriendTip.enabled = Single<FriendData>.Instance.FriendList.Count == 0;
        // m_tip shows when there are no applications, and the one-key button is enabled only when
        // some are pending.
        m_tip.enabled = Single<FriendData>.Instance.FriendApplyList.Count == 0;
        Utility.SetBtnState(oneKeyBtn, Single<FriendData>.Instance.FriendApplyList.Count > 0, new Color(), LABELCOLOR.NORMAL);
    }
    /// <summary>
    /// Tab switch. It returns early on the current tab, so clicking that tab again does not
    /// refetch. Otherwise it swaps button textures, activates only this tab's root and refreshes.
    /// </summary>
    public void MyFriendB()
    {
        if (m_state == STATE.MY_FRIEND)
            return;
        m_state = STATE.MY_FRIEND;
        Utility.QuickSetButtonTexture(m_friend_sprite, "login_select");
        Utility.QuickSetButtonTexture(m_add_sprite, "common_select_bg");
        Utility.QuickSetButtonTexture(m_apply_sprite, "common_select_bg");
        m_friend_root.SetActive(true);
        m_add_root.SetActive(false);
        m_apply_root.SetActive(false);
        RefreshView();
    }
    /// <summary>
    /// Submitting an empty input restores the recommendation list. A non-empty submit does nothing
    /// here, because searching goes through SearchB.
    /// </summary>
    private void OnComplete()
    {
        if(string.IsNullOrEmpty(m_inputer.value))
        {
            RefreshView();
        }
    }
    public void AddFriendB()
    {
        if (m_state == STATE.ADD_FRIEND)
            return;
        // Clears old search text so the tab opens on recommendations and OnAddRep can refetch when
        // the list empties.
        m_inputer.value = string.Empty;
        m_state = STATE.ADD_FRIEND;
        Utility.QuickSetButtonTexture(m_friend_sprite, "common_select_bg");
        Utility.QuickSetButtonTexture(m_add_sprite, "login_select");
        Utility.QuickSetButtonTexture(m_apply_sprite, "common_select_bg");
        m_friend_root.SetActive(false);
        m_add_root.SetActive(true);
        m_apply_root.SetActive(false);
        RefreshView();
    }

    public void ApplyFriendB()
    {
        if (m_state == STATE.APLLY_FRIEND)
            return;
        m_state = STATE.APLLY_FRIEND;
        Utility.QuickSetButtonTexture(m_friend_sprite, "common_select_bg");
        Utility.QuickSetButtonTexture(m_add_sprite, "common_select_bg");
        Utility.QuickSetButtonTexture(m_apply_sprite, "login_select");
        m_friend_root.SetActive(false);
        m_add_root.SetActive(false);
        m_apply_root.SetActive(true);
        RefreshView();
    }
    /// <summary>
    /// Stops tagged ids alone from raising the badge after the page closes; pending applications
    /// can still raise it.
    /// </summary>
    private void OnDisable()
    {
        arg = string.Empty;
        Single<FriendData>.Instance.showNotification = false;
    }
    /// <summary>
    /// True while the friend count is below the level's cap. For example, 19 of 20 allows one more
    /// friend, and 20 of 20 does not.
    /// </summary>
    public bool CanAddNewFriend
    {
        get
        {
            return (Single<FriendData>.Instance.FriendList.Count < StaticDatar.G.m_level_dic[GameInfo.UserInfo.Level].friendMax);
        }
    }
    /// <summary>
    /// After confirmation, sends one apply-handle request with an empty fid and favor 0. Any other
    /// dialog result does nothing. The local list is cleared only in OnRefusedAll.
    /// </summary>
    public void OneKeyRefused()
    {
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel
            , string.Empty ,
            Localization.Get(4933), (m) => {
                if (m.Equals("confirm"))
                {
                    NetworkArgument argument = new NetworkArgument();
                    argument.AddParam("$id", (string)GameInfo.Cookie);
                    argument.AddParam("fid",string.Empty);
                    argument.AddParam("favor", "0");
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_FRIEND_APPLY_HANDLE, argument, OnRefusedAll);
                }
            }, string.Empty);
    }
    public void CloseB()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
    /// <summary>
    /// An empty name returns to the current tab's normal content instead of searching.
    /// </summary>
    public void SearchB()
    {
        if (string.IsNullOrEmpty(m_inputer.value))
        {
            RefreshView();
            return;
        }
        NetworkArgument argument = new NetworkArgument();
        argument.AddParam("$id", (string)GameInfo.Cookie);
        argument.AddParam("name", m_inputer.value);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SEARCH_FRIEND_BY_NAME, argument, OnSearchResponse);
    }
    /// <summary>
    /// Secondary row button. It acts only on the application tab, where it refuses the request with
    /// favor 0.
    /// </summary>
    public void SubB(string uid)
    {
        m_current_op_id = uid;
        switch (m_state)
        {
            case STATE.APLLY_FRIEND:
                {
                    NetworkArgument argument = new NetworkArgument();
                    argument.AddParam("$id", (string)GameInfo.Cookie);
                    argument.AddParam("fid", uid);
                    argument.AddParam("favor", "0");
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_FRIEND_APPLY_HANDLE, argument, OnRefuseApply);
                }
                break;
        }
    }
    /// <summary>
    /// The detail page name carries the id after "&amp;".
    /// </summary>
    public void OnDetail(string uid)
    {
        m_current_op_id = uid;
        Single<UIHandler>.Instance.ShowPage("CharacterInfoPage&" + uid);
    }
    /// <summary>
    /// Primary row button, with a meaning that depends on the tab: accept an application (favor 1),
    /// send a friend request, or open a private chat.
    /// </summary>
    public void MainB(string uid)
    {
        m_current_op_id = uid;
        Debug.Log(">>>>>>>>>>:::UID" + uid);
        switch (m_state)
        {
            case STATE.APLLY_FRIEND:
				// The cap is checked before accepting, because an accepted applicant is added to
				// FriendList.
				if( !CanAddNewFriend )
				{
					Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("FriendMaxLimit"));
					return ;
				}
                {
                    // The braces scope each argument, so the same name can be declared again in
                    // the next case.
                    NetworkArgument argument = new NetworkArgument();
                    argument.AddParam("$id", (string)GameInfo.Cookie);
                    argument.AddParam("fid", uid);
                    argument.AddParam("favor", "1");
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_FRIEND_APPLY_HANDLE, argument, OnSubmbitApply);
                }
                break;
            case STATE.ADD_FRIEND:
               // The player's own id is rejected before the cap check and before any request is
               // sent.
               if (uid == GameInfo.UID)
                {
					Single<UIHandler>.Instance.ShowPopView(Localization.Get( 4914));
					return ;
                }
				
				if( !CanAddNewFriend )
				{
					Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("FriendMaxLimit"));
					return ;
				}
               {
                    NetworkArgument argument = new NetworkArgument();
                    argument.AddParam("$id", (string)GameInfo.Cookie);
                    argument.AddParam("fid", uid);
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_APLLY_BY_ID, argument, OnAddRep);
                }
                break;
            case STATE.MY_FRIEND:
                {
                    Single<UIHandler>.Instance.ShowPage("PrivateChatPage&" + uid);
                }
                break;

        }
    }
    /// <summary>
    /// Request sent. The row leaves the list, and the id is recorded in HasApplyList so that search
    /// and recommendations filter it out.
    /// </summary>
    private void OnAddRep(uint id, object msg)
    {
        Single<UIHandler>.Instance.ShowPopView(Localization.Get( 4317)); 
        for (int i = 0; i < m_current_unit_list.Count; ++i)
        { 
            if (m_current_unit_list[i].UID == m_current_op_id)
            {
                m_current_unit_list.Remove(m_current_unit_list[i]);
                break;
            }
        }
        Single<FriendData>.Instance.HasApplyList.Add(m_current_op_id);
        //没用数据就刷新
        if (m_current_unit_list.Count == 0 && string.IsNullOrEmpty(m_inputer.value))
        {
            RefreshRecommendList();
        }
        //检查是否不现实第一个，如果不显示第一个就返回第一个
        else if (m_serach_pool_list.isScrollFirst)
        {
            m_serach_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.ResetToZero);
        }
        else if (m_serach_pool_list.isScrollLast)
        {
            Debug.Log("m_serach_pool_list.isScrollLast");
            // Near the end of the list, it is rebuilt from its tail and then aimed at the row
            // after the first visible one. Elsewhere the current position is kept.
            m_serach_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.ResetToTail);
            m_serach_pool_list.AimItem(m_serach_pool_list.GetFirstVisibleIndex() + 1);
        }
        else
        {
            m_serach_pool_list.Initialize(m_current_unit_list, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        }
    }
    /// <summary>
    /// Accept reply. User data is synced from the reply cache, the applicant moves into FriendList,
    /// and RefreshView rebuilds the application tab.
    /// </summary>
    private void OnSubmbitApply(uint id, object msg)
    {
        NetMsg data = msg as NetMsg;
        GameInfo.SyncUserDataAndGetResult(data.cache, false, false, true);
        Single<FriendData>.Instance.ReceiveApply(m_current_op_id);
        RefreshView();
    }
    /// <summary>
    /// Refuse reply. The applicant and its cached row are dropped before the tab is rebuilt.
    /// </summary>
    private void OnRefuseApply(uint id , object msg)
    {
        NetMsg data = msg as NetMsg;
        GameInfo.SyncUserDataAndGetResult(data.cache, false, false, true);
        Single<FriendData>.Instance.Refuse(m_current_op_id);
        RefreshView();
    }

    /// <summary>
    /// One-key refuse reply. After syncing user data, it clears every local application, shows a
    /// message and rebuilds the tab.
    /// </summary>
    private void OnRefusedAll(uint id, object msg)
    {
        NetMsg data = msg as NetMsg;
        GameInfo.SyncUserDataAndGetResult(data.cache, false, false, true);
        Single<FriendData>.Instance.RefusedAll();
        Single<UIHandler>.Instance.ShowPopView(4881);
        RefreshView();
    }
}
