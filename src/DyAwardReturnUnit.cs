/*
 * Recharge rebate panel. RefreshView fills one node per tier, gathers the rewards due from
 * GameInfo.returnData into a pooled row of item views, and enables the claim button only while
 * something is due. OnReceive sends the claim request and rebuilds the panel from the reply.
 * returnData and m_AwardReturn_list are read as parallel lists sharing one index.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class DyAwardReturnUnit : View
{

    public UILabel bottomTip;
    public Transform root;

    public GameObject tipNumber;

    public List<DyAwardReturnNode> nodes;
    public UIButton btn;
    public UIGrid grid;

    /// <summary>
    /// Item views are created on demand and never destroyed; unused ones are hidden.
    /// </summary>
    List<ItemView> items = new List<ItemView>();

    public override void RefreshView()
    {
        bottomTip.text = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(Single<DynamicData>.Instance.current_id).botton_desc;
     
        for (int i = 0; i < StaticDatar.GetSingle().m_AwardReturn_list.Count; i++)
        {
            nodes[i].SetInfo(StaticDatar.GetSingle().m_AwardReturn_list[i]);
        }

        List<ItemModel> result = new List<ItemModel>();
        for (int i = 0; i < Single<GameInfo>.Instance.returnData.Count; i++)
        {
            // A value of 1 grants the tier's first item (when its key is positive) and its title
            // item. A value above 1 grants item 10001 at twice that value. For example, returnData
            // [1, 0, 50] gives tier 0's item and title, nothing for tier 1, and 100 of item 10001.
            if (Single<GameInfo>.Instance.returnData[i] == 1)
            {
                if (StaticDatar.GetSingle().m_AwardReturn_list[i].item.Count > 0 &&
                    StaticDatar.GetSingle().m_AwardReturn_list[i].item[0].key > 0)
                {
                    ItemModel item = new ItemModel();
                    item.SetInfo(StaticDatar.GetSingle().m_AwardReturn_list[i].item[0]);
                    result.Add(item);
                }

                if (StaticDatar.GetSingle().m_AwardReturn_list[i].title > 0)
                {
                    result.Add(GameInfo.GetItemModeById(StaticDatar.GetSingle().m_AwardReturn_list[i].title));
                }
            }
            else if (Single<GameInfo>.Instance.returnData[i] > 1)
            {
                result.Add(GameInfo.GetItemModeById(10001, Single<GameInfo>.Instance.returnData[i] * 2));
            }
        }

        // The sum of all values decides whether anything is claimable.
        int hasCount = 0;
        for (int i = 0; i < Single<GameInfo>.Instance.returnData.Count; i++)
        {
            hasCount += Single<GameInfo>.Instance.returnData[i];
        }

        // The button and the tipNumber marker both need something due and UserInfo.cbt equal to 0.
        if (hasCount > 0 && GameInfo.UserInfo.cbt == 0)
        {
            Utility.SetBtnState(btn, true);
            tipNumber.SetActive(true);
        }
        else
        {
            Utility.SetBtnState(btn, false);
            tipNumber.SetActive(false);
        }


        int iter = 0;
        for (; iter < result.Count; ++iter)
        {
            if (iter >= items.Count)
            {
                GameObject pre = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit", root, Vector3.one);
                ItemView item = pre.GetComponent<ItemView>();
                items.Add(item);
            }
            items[iter].Initialize(result[iter]);
            items[iter].CanOperate = false;
            items[iter].SetDepth(20);
            items[iter].gameObject.SetActive(true);
        }

        // Views beyond the current reward count are hidden, not destroyed, so a later refresh can
        // reuse them.
        for (; iter < items.Count; ++iter)
        {
            items[iter].gameObject.SetActive(false);
        }
        grid.Reposition();
    }

    public void OnReceive()
    {
        int hasCount = 0;
        if (Single<GameInfo>.Instance.returnData != null)
        {
            for (int i = 0; i < Single<GameInfo>.Instance.returnData.Count; i++)
            {
                hasCount += Single<GameInfo>.Instance.returnData[i];
            }
        }

        // Same condition as the button state in RefreshView, so the request is sent only when
        // something is due.
        if (hasCount > 0 && GameInfo.UserInfo.cbt == 0)
        {
            NetworkFrame.NetworkArgument _arg = new NetworkFrame.NetworkArgument();
            _arg.AddParam("$id", GameInfo.Cookie);
            _arg.AddParam("id", Single<DynamicData>.Instance.current_id);

            // Request 334001 carries the session cookie and the current event id. The reply's
            // cache is synced and shown before the panel is rebuilt.
            NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_CBTAWARD_SUBMIT, _arg, (msgId, msg) =>
            {
                NetworkFrame.NetMsg message = msg as NetworkFrame.NetMsg;
                GameInfo.SyncUserDataAndShow(message.cache, true);
                RefreshView();
            });
        }
    }
}
