/*
 * Lists club raid auction lots under two tabs: lots whose day matches today's day index, and lots
 * for the next day. RefreshView starts two named timers. A one-second countdown shows time to the
 * end or start of the daily auction hours and updates each lot node. A ten-second poll fetches lot
 * data, stores it in UnionInfo.raids and redraws. OnDisable removes both timers and marks them
 * stopped, so OnEnable starts them again. Tab changes come through the SwitchGroupBtn event.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;
using System.Collections.Generic;
using System;

public class ClubAuctionPage : View
{
    public GameObject node;
    public UILabel time;
    public UILabel dkp_val;
    public UILabel timeTip;
    public Transform parent;

    public UIScrollBar bar;

    bool myAuction = false;

    int curTab = 0;
    public GroupBtns groupBtns;
    /// <summary>
    /// Pool of row nodes that grows as needed; extra nodes are hidden, not destroyed.
    /// </summary>
    List<AuctionNode> nodes = new List<AuctionNode>();
    public UILabel tip;

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }
    public void Awake()
    {
        node.SetActive(false);
        tip.enabled = false;
        groupBtns.Init(0, "common_frame_bg", "login_select");
    }

    bool timersStopped = false;

    void OnEnable()
    {
        Single<EventManager>.Instance.AddListener<int>("SwitchGroupBtn", SwitchTab);
        if (timersStopped)
        {
            timersStopped = false;
            RefreshView();
        }
    }

    void OnDisable()
    {
        Single<EventManager>.Instance.RemoveListener<int>("SwitchGroupBtn", SwitchTab);
        Single<TimerMgr>.Instance.Remove("CountDown");
        Single<TimerMgr>.Instance.Remove("AuctionRefresh");
        timersStopped = true;
    }

    void SwitchTab(int tabIndex)
    {
        curTab = tabIndex;
        Refresh(true);
    }

    /// <summary>
    /// Maps an item's model type to an index: Equip 3, Item 2, Resource 1, anything else 0.
    /// </summary>
    int GetTypeIndexById(int id)
    {
        ItemModelType type = GameInfo.GetItemModelType(id);
        if (type == ItemModelType.Equip)
            return 3;
        else if (type == ItemModelType.Item)
            return 2;
        else if (type == ItemModelType.Resource)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Starts true so the first closed tick after the page opens triggers exactly one extra
    /// RefreshView.
    /// </summary>
    bool open = true;
    public override void RefreshView()
    {
        // Each timer is removed before it is looped, so repeated RefreshView calls do not stack
        // duplicate timers.
        Single<TimerMgr>.Instance.Remove("CountDown");
        Single<TimerMgr>.Instance.Loop("CountDown", 1, () =>
        {
            DateTime now = ServerTime.Now;
            // Open hours are start inclusive and end exclusive. With start 20 and end 22, 21:30 is
            // open and 22:00 is closed.
            if (now.Hour >= Single<UnionInfo>.Instance.AuctionStartTime && now.Hour < Single<UnionInfo>.Instance.AuctionEndTime)
            {
                open = true;
                timeTip.text = Localization.Get(4375);
                TimeSpan timeSpan = Single<ServerTime>.Instance.Countdown(Single<UnionInfo>.Instance.AuctionEndTime);
                time.text = timeSpan.ToStringHour(TimeFormatType.Digital);
            }
            else
            {
                timeTip.text = Localization.Get(4357);
                TimeSpan timeSpan = Single<ServerTime>.Instance.Countdown(Single<UnionInfo>.Instance.AuctionStartTime);
                time.text = timeSpan.ToStringHour(TimeFormatType.Digital);
                // On the move from open to closed, RefreshView runs once more, which restarts the
                // timers and fetches lots at once. Setting open to false first stops this from
                // repeating every second.
                if (open)
                {
                    open = false;
                    RefreshView();
                }
            }
            foreach (AuctionNode lot in nodes)
                lot.RefreshTime();
        });

        Single<UnionInfo>.Instance.SyncDKP(RefreshDKP);

        Single<TimerMgr>.Instance.Remove("AuctionRefresh");
        Single<TimerMgr>.Instance.Loop("AuctionRefresh", 10, () =>
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", (string)GameInfo.Cookie);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTDATA, arg, OnResponse);
        });
    }

    void RefreshDKP()
    {
        dkp_val.text = Single<UnionInfo>.Instance.DKP.ToString();
    }

    void OnResponse(uint id, object msg)
    {
        LootMsg netMsg = msg as LootMsg;
        Single<UnionInfo>.Instance.raids = netMsg.data;
        Refresh();
    }

    public void OnRecord()
    {
        Single<UIHandler>.Instance.ShowPage("BootyRecordPage");
    }

    public bool isValid(RaidItem raid)
    {
        if (curTab == 0)
        {
            // A raid's day is compared as a string with today's day index for tab 0, and with
            // tomorrow's (now plus 24 hours) for tab 1.
            if (Single<ServerTime>.Instance.GetLongDayIndex(ServerTime.Now, true).ToString() == raid.day)
                return true;
        }
        else if (curTab == 1)
        {
            if (Single<ServerTime>.Instance.GetLongDayIndex(ServerTime.Now.AddHours(24), true).ToString() == raid.day)
                return true;
       
        }
        return false;
    }

    /// <summary>
    /// Lots the player has bid on come first, then newer times, and finally lots are ordered by id
    /// so the order stays stable.
    /// </summary>
    int sort(RaidItem _l, RaidItem _r)
    {
        if (_l.auction.my > 0 && _r.auction.my == 0)
            return -1;
        if (_l.auction.my == 0 && _r.auction.my > 0)
            return 1;
        if (_l.time > _r.time)
            return -1;
        if (_l.time < _r.time)
            return 1;
        return string.Compare(_l._id, _r._id);
    }

    public void Refresh(bool scrollToZero = false)
    {
        int index = 0;
        // Sorts the shared UnionInfo list in place, not a copy.
        Single<UnionInfo>.Instance.raids.Sort(sort);
        for (int i = 0; i < Single<UnionInfo>.Instance.raids.Count; i++)
        {
            if (isValid(Single<UnionInfo>.Instance.raids[i]))
            {
                if (index >= nodes.Count)
                {
                    GameObject go = Single<UIHandler>.Instance.Instantiate(node, parent);
                    nodes.Add(go.GetComponent<AuctionNode>());
                }
                nodes[index].Go.SetActive(true);
                nodes[index].SetInfo(Single<UnionInfo>.Instance.raids[i]);
                index++;
            }
        }
        tip.enabled = index == 0;
        // The empty-list tip uses text 4553 on tab 0 while the auction is closed, and text 4494 in
        // every other case.
        if (curTab == 0 && !open)
        {
            tip.text = Localization.Get(4553);
        }
        else
            tip.text = Localization.Get(4494);
        for (; index < nodes.Count; index++)
        {
            nodes[index].Go.SetActive(false);
        }
        parent.GetComponent<UIGrid>().Reposition();
        // Used by tab switches to reset the scroll bar to its start.
        if (scrollToZero)
            bar.value = 0;
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
