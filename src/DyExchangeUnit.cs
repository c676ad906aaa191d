/*
 * Exchange panel. RefreshView lists every DynItem of the current event in the scroll view, and the
 * unit handles the "Exchange_DyNode" event raised by row buttons. For a closed event it shows a
 * notice and refreshes the dynamic page. For an open event it asks for confirmation, then sends
 * exchange request 310009 with the offer key. The listener added in Awake is removed in OnDestroy,
 * so a destroyed unit gets no callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;



public class DyExchangeUnit : View
{

    public ScrollViewHelper viewHelper;
    private List<DynItem> dyItems = new List<DynItem>();

    static StringCallBack agi;

    public void Awake()
    {
        Single<EventManager>.Instance.AddListener<string>("Exchange_DyNode", DyReceive);
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<string>("Exchange_DyNode", DyReceive);
    }

    protected bool isReceived(DynItem item)
    {
        if (Single<DynamicData>.Instance.isReceived(Single<DynamicData>.Instance.current_id, item))
        {
            return true;
        }
        return false;
    }

    void DyReceive(string key)
    {
        if (Single<DynamicData>.Instance.IsOpen(Single<DynamicData>.Instance.current_id) == false)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4574), (msg) =>
            {
                Single<UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
            });
        }
        else
        {
            UserCheckControl.Check(Localization.Get("exchageConfirm"), "DyExchangeCheck" + Utility.UIDTag, () =>
            {
                ReveiveAward(key);
            });
        }

    }

    void ReveiveAward(string key)
    {
        NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", Single<DynamicData>.Instance.current_id);
        arg.AddParam("k", key);

        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_FETCH, arg, (_msgId, msg) =>
        {
            NetMsg message = msg as NetMsg;
            GameInfo.SyncUserDataAndShow(message.cache, true);
            DynamicInfo dy = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
            // After the reply, the event's local counter for this key starts at 1 or is
            // incremented, then the rows are redrawn in place.
            if (!dy._val.ContainsKey(key))
                dy._val[key] = 1;
            else
                dy._val[key]++;
            viewHelper.RefreshView(true);
        });
    }

    public override void RefreshView()
    {
        DynamicInfo beh = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
        viewHelper.Data.Clear();
        dyItems.Clear();
        foreach (var item in beh.item.Values)
        {
            dyItems.Add(item);
        }


        foreach (DynItem b in dyItems)
        {
            viewHelper.Data.Add(b);
        }
        // Without the DynamicPage pop flag the list scrolls to its first entry; with the flag the
        // current offset is kept.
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
