/*
 * Lists the discounted shop's items in rows of three and performs the purchases that DyMarketNode
 * requests. Purchases arrive through the "Receive_DyMarketNode" event, which is registered in
 * Awake and removed in OnDestroy. DyReceive checks that the event is still open, sends request
 * 310009 and adds the bought quantity to the tab's local _val count. RefreshView sorts the items
 * so that ones still for sale come before limited-out ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;
using Utils = GameCore.Utility;
using GameCore;

public class DyMarketUnit : View
{
    public ScrollViewHelper viewHelper;
    private bool toZero;

    private List<DynItem> dyItems = new List<DynItem>();

    public void Awake()
    {
        Single<EventManager>.Instance.AddListener<string>("Receive_DyMarketNode", DyReceive);
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<string>("Receive_DyMarketNode", DyReceive);
    }

    int compare(DynItem _l, DynItem _r)
    {
        // Items that have hit their purchase limit sort after items still for sale. Within each
        // group, order follows string.Compare on the ids, so "10" comes before "9".
        if (Single<DynamicData>.Instance.CountLimit(_l) && !Single<DynamicData>.Instance.CountLimit(_r))
        {
            return 1;
        }
        else if (!Single<DynamicData>.Instance.CountLimit(_l) && Single<DynamicData>.Instance.CountLimit(_r))
        {
            return -1;
        }
        return string.Compare(_l.id, _r.id);
    }

    protected bool isReceived(DynItem item)
    {
        if (Single<DynamicData>.Instance.isReceived(Single<DynamicData>.Instance.current_id, item))
        {
            return true;
        }
        return false;
    }

    void DyReceive(string info)
    {
        string id = info;
        int num = 1;
        // The payload is either "id" (quantity 1) or "id,num". For "12,3", the item is "12" and
        // the quantity is 3.
        if (info.Contains(","))
        {
            string[] tmp = info.Split(',');
            id = tmp[0];
            num = int.Parse(tmp[1]);
        }

        // If the event has closed, no request is sent. The dialog's callback refreshes the page so
        // it shows the closed state.
        if (!Single<DynamicData>.Instance.IsOpen(Single<DynamicData>.Instance.current_id))
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4574), delegate(string msg)
            {
                Single<UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
            });
            return;
        }
        NetworkArgument args = new NetworkArgument();
        args.AddParam("$id", GameInfo.Cookie);
        args.AddParam("id", Single<DynamicData>.Instance.current_id);
        args.AddParam("k", id);
        args.AddParam("num", num);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_FETCH, args, (uint msgId, object msg) => 
            {
                NetMsg recvMsg = msg as NetMsg;
                GameInfo.SyncUserDataAndShow(recvMsg.cache);

                DynamicInfo curDynInfo = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
                // Adds the bought quantity to the local count, so CountLimit and the limit labels
                // reflect the purchase. A missing key starts at num.
                if (!curDynInfo._val.ContainsKey(id))
                {
                    curDynInfo._val[id] = num;
                }
                else
                {
                    curDynInfo._val[id] += num;
                }
                viewHelper.RefreshView(true);
            });
    }

    public override void RefreshView()
    {
        DynamicInfo info = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);

        viewHelper.Data.Clear();

        dyItems.Clear();
        foreach (DynItem v in info.item.Values)
        {
            dyItems.Add(v);
        }
        dyItems.Sort(compare);
        // Each scroll row holds three items, and the last row holds the remainder. Seven items
        // give rows of 3, 3 and 1.
        for (int i = 0; i < dyItems.Count; i += 3)
        {
            List<DynItem> item = new List<DynItem>();
            for (int j = i; j < Mathf.Min(i + 3, dyItems.Count); ++j)
            {
                item.Add(dyItems[j]);
            }
            viewHelper.Data.Add(item);
        }
        // A non-pop page scrolls to the first row; a pop page keeps its scroll position.
        if (!Single<UIHandler>.Instance.GetPageInfo("DynamicPage").pop)
        {
            viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
        }
        else
        {
            viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        }
    }
}
