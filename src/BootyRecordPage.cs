/*
 * Shows the club raid loot log, one server page at a time, stored in the shared UnionInfo lists
 * and counters. RefreshView asks for the page after the last one loaded, or only redraws once
 * every page is in. Each response appends its rows and updates the page counters before redrawing.
 * Update asks for the next page when the scroll view reaches its last item and no request is
 * pending.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;

public class BootyRecordPage : View
{
    public GameObject node;
    public UIScrollBar bar;
    public Transform parent;
    public UILabel tip;
    public ScrollViewHelper viewHelper;

    /// <summary>
    /// Cleared when a request goes out and set again by Refresh, so Update cannot send a second
    /// page request while one is in flight.
    /// </summary>
    bool reqady = false;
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
    }

    public override void RefreshView()
    {
        if (Single<UnionInfo>.Instance.reidsLogPage < Single<UnionInfo>.Instance.reidsLogMaxPage)
        {
            reqady = false;
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", (string)GameInfo.Cookie);
            arg.AddParam("page", Single<UnionInfo>.Instance.reidsLogPage + 1);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTLOG, arg, OnResponse);
        }
        else
            Refresh();
    }

    void OnResponse(uint id, object msg)
    {
        LootLogMsg netMsg = msg as LootLogMsg;
        // Null data swaps in a new, empty log list; the page counters stay as they were.
        if (netMsg.data == null)
            Single<UnionInfo>.Instance.raidsLog = new System.Collections.Generic.List<NetworkFrame.RaidItem>();
        else
        {
            Single<UnionInfo>.Instance.reidsLogMaxPage = netMsg.data.pages;
            Single<UnionInfo>.Instance.reidsLogPage = netMsg.data.page;
            // Rows are appended, so the log grows page by page; Refresh then rebuilds the view
            // from the whole list.
            Single<UnionInfo>.Instance.raidsLog.AddRange(netMsg.data.rows);
        }

        Refresh();
    }

    void Update()
    {
        if (viewHelper.isLastOne && reqady && Single<UnionInfo>.Instance.reidsLogPage < Single<UnionInfo>.Instance.reidsLogMaxPage)
        {
            RefreshView();
        }
    }

    public void Refresh()
    {
        viewHelper.Data.Clear();
        for (int i = 0; i < Single<UnionInfo>.Instance.raidsLog.Count; i++)
        {
            viewHelper.Data.Add(Single<UnionInfo>.Instance.raidsLog[i]);
        }
        // When Pop is set, the scroll keeps its position; otherwise it jumps to the first row.
        if (Pop)
            viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        else
            viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
        reqady = true;
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public void OnAuction()
    {

    }
}
