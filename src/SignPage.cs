/*
 * Runs the sign-in page, which has two tabs: continuous-login rewards (tab 0) and online
 * time-window rewards (tab 1). RefreshView picks the tab from arg, styles the tab buttons and
 * calls Refresh. Refresh rebuilds the matching list of pooled row nodes and updates the button and
 * tag state. Claims go to the server through OnReceive for the continuous-login reward, and
 * through ReceiveGift, triggered by the rows' "OnLineGift" event, for an online reward. After a
 * continuous-login claim, PlayAnim animates each row, saves each awarded id per slot, groups slots
 * by item id in niudan, and after a delay shows either split awards or the combined result, with
 * Blocker holding input meanwhile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class SignPage : View
{
    public UILabel Title;
    public UILabel tip;
    public List<UISprite> btns;
    public List<UILabel> labels;
    public List<GameObject> tabs;
    int curTab;//0 continue 1 one signin
    public GameObject onLineNode;
    public UIScrollBar scrollBar;
    public Transform parent;

    void Awake()
    {
        onLineNode.SetActive(false);
        signNode.SetActive(false);
        // Paired with the removal in OnDestroy so the listener lives only as long as the page.
        Single<EventManager>.Instance.AddListener<int>("OnLineGift", ReceiveGift);
        continueBtnTag.SetActive(false);
        continueTag.SetActive(false);
        SignTag.SetActive(false);
        tip.gradientBottom = Utility.TipGradientBottompColor;
        tip.text = String.Empty;
        info.text = String.Empty;
        tipInfo.enabled = false;
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("OnLineGift", ReceiveGift);
    }


    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override bool FullScreen
    {
        get { return false; }
    }

    void ReceiveGift(int id)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("id", id + "");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_ONLINE, arg, delegate (uint msgId, object msg)
        {
            NetMsg info = msg as NetMsg;
            GameInfo.SyncUserDataAndShow(info.cache);
            // Records the claimed id locally so the redrawn rows mark it as received.
            GameInfo.UserInfo.record.dayOnlineAward = id;
            Refresh();
        });
    }
    
    public static void ShowNotification()
    {
        // Static so the "!" tag can be updated without the page open; the tag is cleared when
        // neither reward type is claimable.
        bool showTag = ShowContinueLoginTag || ShowOnLineTag;
        Single<EventManager>.Instance.SendEvent<string>("TAG_SignPage", showTag ? "!" : String.Empty);
    }

    void OnEnable()
    {
        // Drops leftover niudan groups each time the page is enabled, so Refresh builds rows
        // normally unless a claim has just run.
        niudan.Clear();
    }

    public override void RefreshView()
    {
        // "1" selects the online tab; any other value, including "0" from OnDailySign, selects
        // continuous login.
        if (arg.Equals("1"))
        {
            //在线签到
            curTab = 1;
            tip.text = Localization.Get(4094);
            Title.text = Localization.Get(4088);
        }
        else
        {
            //连续登陆
            curTab = 0;
            Title.text = Localization.Get(4089);
            tip.text = Localization.Get(4095);
        }
        // btns, labels and tabs are indexed by tab number and are read in parallel.
        for (int i = 0; i < btns.Count; i++)
        {
            if (i == curTab)
            {
                btns[i].spriteName = "login_select";
                labels[i].color = Color.white;
                tabs[i].SetActive(true);
            }
            else
            {
                btns[i].spriteName = "common_frame_bg";
                tabs[i].SetActive(false);
                labels[i].color = Single<GameInfo>.Instance.FontBlueColor;
            }
        }
        Refresh();
    }

    private static bool ShowOnLineTag
    {
        get
        {
            bool retValue = false;
            foreach (JDrewardOnline online in StaticDatar.GetSingle().m_rewardOnline_list)
            {
                // Windows that ended before the current hour are skipped; the range check below
                // also excludes the end hour itself.
                if (online.time[1] < ServerTime.Now.Hour)
                {
                    continue;
                }
                bool can = ServerTime.Now.Hour >= online.time[0] && ServerTime.Now.Hour < online.time[1];
                bool recived = online.id == GameInfo.UserInfo.record.dayOnlineAward;
                if(can && !recived)
                {
                    retValue = true;
                    break;
                }
            }
            return retValue;
        }
    }

    private static bool ShowContinueLoginTag
    {
        get
        {
            int count = GameInfo.UserInfo.CLOGIN;

            int pastDay = SignInfo.GetSingle().RewardData.CLogin;
            int nowDay = Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false);
            // Claimable when the user has at least one continuous login and the stored claim day
            // is not today's day index.
            return count > 0 && pastDay != nowDay;
        }
    }

    void PlayNiuDanAnim(List<int> niudanInfo, int index)
    {
        // Groups start 1.5 s apart, the first at 0.5 s, so the group at index 2 starts at 3.5 s.
        float delay = index * 1.5f + 0.5f;
        Single<TimerMgr>.Instance.Wait(delay, () =>
        {
            for (int i = 0; i < awardCount; i++)
            {
                SoundMgr.GetSingle().play_se("ui_skilltab", false, 0f, false);
                // The sound plays once for every slot, but only slots in this group restart their
                // effect by toggling it off and on.
                if (niudanInfo.Contains(i))
                {
                    effects[i].SetActive(false);
                    effects[i].SetActive(true);
                }
            }
        });
    }

    public UILabel info;
    public UIButton receiveBtn;
    public UILabel btnLabel;
    public UILabel tipInfo;


    int awardCount;

    public GameObject continueTag;
    public GameObject continueBtnTag;
    public GameObject SignTag;
    public GameObject signNode;
    public Transform signParent;
    public List<GameObject> effs;
    public List<GameObject> effects;

    List<OnLineSignNode> items = new List<OnLineSignNode>();
    List<ContinueSignNode> signItems = new List<ContinueSignNode>();
    void Refresh()
    {
        #region tRefresh

        SignTag.SetActive(ShowOnLineTag);
        int count = GameInfo.UserInfo.CLOGIN;
        // Rows reached so far, capped by the table size: a CLOGIN of 9 with 7 table rows gives 7.
        awardCount = Math.Min(count, StaticDatar.GetSingle().m_rewardCLogin_list.Count);

        int pastDay = SignInfo.GetSingle().RewardData.CLogin;
        int nowDay = Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false);
        // Same rule as ShowContinueLoginTag.
        bool show = count > 0 && pastDay != nowDay;
        continueBtnTag.SetActive(show);
        continueTag.SetActive(show);
        if (curTab == 0)
        {
            Utility.SetBtnState(receiveBtn, show);
            // One label for already claimed today and another otherwise.
            if (count > 0 && pastDay == nowDay)
            {
                btnLabel.text = Localization.Get(4092);
            }
            else
            {
                btnLabel.text = Localization.Get(4096);
            }

            info.text = Localization.Get(4097, Utility.YellowColor(count.ToString()), Utility.YellowColor(awardCount.ToString()));
            // Fewer distinct ids than reached rows means some id came up in more than one slot;
            // those groups replay their effects before the combined result shows.
            if(niudan.Count > 0 && niudan.Count < awardCount)
            {
                Blocker.Instance.Block = true;
                int index = 0;
                foreach(List<int> list in niudan.Values)
                {
                    if(list.Count > 1)
                    {
                        PlayNiuDanAnim(list, index);
                        index++;
                    }
                }
                // Fires 1 s after the last group starts: two groups start at 0.5 and 2.0, and the
                // result appears at 3.0.
                Single<TimerMgr>.Instance.Wait(index * 1.5f,delegate {
                    ShowNiuDanAward();
                });
            }
            else
            {
                int o = 0;
                foreach(JDrewardCLogin data in StaticDatar.GetSingle().m_rewardCLogin_list)
                {
                    // At most seven rows are built, which matches effs indices 0 to 6.
                    if(o >= 7)
                        break;
                    if(o >= signItems.Count){
                    
                        // New rows are cloned from the hidden signNode template and kept in
                        // signItems for reuse.
                        GameObject item = Single<UIHandler>.Instance.Instantiate(signNode, signParent);
                        
                        signItems.Add(item.GetComponent<ContinueSignNode>());
                    }
                    
                    signItems[o].Go.SetActive(true);
                    signItems[o].SetInfo(data,o,effs[o]);
                    o++;
                }
                for (; o < signItems.Count; o++)
                {
                    signItems[o].Go.SetActive(false);
                }     
                
                signParent.GetComponent<UIGrid>().Reposition();
                
            }
        }
        else
        {
            int o = 0;
            foreach(JDrewardOnline online in StaticDatar.GetSingle().m_rewardOnline_list)
            {
                if(o >= items.Count){
                    GameObject item = Single<UIHandler>.Instance.Instantiate(onLineNode, parent);
                    items.Add(item.GetComponent<OnLineSignNode>());
                    
                }
                items[o].Go.SetActive(true);
                items[o].SetInfo(online);
                o++;
            }
            // The empty-list notice appears only when there are no online rewards.
            tipInfo.enabled = o == 0;
            for (; o < items.Count; o++)
            {
                items[o].Go.SetActive(false);
            }     
            parent.GetComponent<UIGrid>().Reposition();
            scrollBar.value = 0f;
        }
        #endregion
    }

    void OnDisable()
    {
        // Leaving the page during an animation releases the input block.
        scrollBar.value = 0f;
        Blocker.Instance.Block = false;
    }

    public void OnReceive()
    {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", (string)GameInfo.Cookie);
            // The current CLOGIN count is sent as the reward id.
            arg.AddParam("id", GameInfo.UserInfo.CLOGIN + "");
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_CLOGIN, arg, delegate(uint msgId, object msg)
            {
                SignMsg signMsg = msg as SignMsg;
                GameInfo.SyncUserDataAndGetResult(signMsg.cache,false,false);

                cacheTransactions = signMsg.cache;
                // Stores today's day index so the tag and button then treat today as claimed.
                SignInfo.GetSingle().RewardData.CLogin = Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false);
                    Debug.Log("SignInfo.Instance.RewardData.CLogin:"+SignInfo.Instance.RewardData.CLogin);

                // With no items returned there is nothing to animate, and input is not blocked.
                if (cacheTransactions == null || cacheTransactions.modelList.Count == 0)
                    return;

                Blocker.Instance.Block = true;
                PlayAnim(signMsg.data);
            });
    }

    void PlayAnim(AwardItem award,int index)
    {
        // Rows animate 0.2 s apart by slot; signItems[index] must already have been built by
        // Refresh.
        Single<TimerMgr>.Instance.Wait(0.2f * index, ()=>{
            ItemModel item = new ItemModel(award.id,string.Empty);
            item.Count = award.num;
            item.CountMsg = award.num + string.Empty;
            signItems[index].Anim(item);
        });
    }

    /// <summary>
    /// Maps each item id to the slot indices where it came up.
    /// </summary>
    Dictionary<int,List<int>> niudan = new Dictionary<int, List<int>>();

    public void PlayAnim(List<AwardItem> awards)
    {
        niudan.Clear();
        int index = 0;
        foreach(AwardItem award in awards)
        {
            
            if(!niudan.ContainsKey(award.id))
            {
                niudan[award.id] = new List<int>();
            }
            // Awards [A, B, A] give A -> [0, 2] and B -> [1].
            niudan[award.id].Add(index);
            PlayAnim(award,index);
            // Saved per slot and per user tag; ContinueSignNode.SetInfo reads it back to show this
            // item first.
            PlayerPrefs.SetInt("CLoginAward_" + index + Utility.UIDTag,award.id);
            Debug.Log("save key>>>:" + ("CLoginAward_" + index + Utility.UIDTag)+ ">>>>id:" + award.id);
            index++;
        }

        // Waits 3.8 s after the start of the stagger plus 0.2 s per slot, which covers each row's
        // scroll and its 3.2 s effect.
        Single<TimerMgr>.Instance.Wait(3.8f + index * 0.2f, ()=>{
            if(niudan.Count > 0 && niudan.Count < awardCount){
                ShowAward();
            }else{
                ShowNiuDanAward();
            }
        });
    }

    //获得奖励
    List<ItemModel> commonAwards = new List<ItemModel>();
    List<object> giftAwards = new List<object>();
    NetworkFrame.Transactions cacheTransactions;

    public void ShowAward()
    {
        Debug.Log("ShowAward");
        Blocker.Instance.Block = false;
        
        commonAwards.Clear();
        giftAwards.Clear();
        foreach(object obj in cacheTransactions.modelList)
        {
            ItemModel im = obj as ItemModel;
            List<int> myNiu =  niudan.GetElement(im.ID);
            int niuCount= myNiu.Count;
            
            // The table row at niuCount - 1 supplies the gift share for an item that came up
            // niuCount times.
            int giftParam = StaticDatar.GetSingle().m_rewardCLogin_list[niuCount - 1].gift;

            // Splits the total in the ratio niuCount:giftParam using integer division: a count of
            // 30 with niuCount 2 and gift 1 gives 20 common and 10 gift.
            ItemModel commomIM = GameInfo.GetItemModeById(im.ID,im.Count * niuCount / (niuCount + giftParam));
            commonAwards.Add(commomIM);

            if(giftParam > 0)
            {
                ItemModel giftIM = GameInfo.GetItemModeById(im.ID,im.Count * giftParam / (niuCount + giftParam));
                giftAwards.Add(giftIM);
            }
        }
        
        // The transaction now holds only the gift part, so a later ShowNiuDanAward reports just
        // that part.
        cacheTransactions.modelList = giftAwards;
        
        Single<UIHandler>.Instance.ShowPage("GetPage", delegate(GameObject go)
        {
            go.GetComponent<GetPage>().SetInfo(commonAwards);
        });
        
        
    }

    public void ShowNiuDanAward()
    {
        
        Debug.Log("ShowNiuDanAward");
        // Turns off every slot effect before showing the result.
        for(int i = 0 ; i < awardCount ; ++i)
        {
            effects[i].SetActive(false);
        }
        if(niudan.Count > 0 && niudan.Count < awardCount){
           // The repeat case adds an extra localized suffix to the result text.
           GameInfo.ShowResult(cacheTransactions,true,"&" +  Localization.Get(4866));
        }else{
           GameInfo.ShowResult(cacheTransactions,true,string.Empty);
        }
        
        
        // Clearing niudan ends the repeat state so the next Refresh builds rows normally.
        niudan.Clear();
        Blocker.Instance.Block = false;
    }

/// <summary>
/// 点击每日签到
/// </summary>
    public void OnDailySign()
    {
        // Sets arg before redrawing, because RefreshView chooses the tab from it.
        arg = "0";
        RefreshView();
    }

    public void OnLineSign()
    {
        arg = "1";
        RefreshView();
    }
}
