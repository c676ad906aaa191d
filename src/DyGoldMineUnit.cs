/*
 * Runs the VIP-gated mining draw: it finds the current draw item, shows its cost and how many
 * draws are left, and on confirmation sends request 310009. The reply's "zb" value is counted up
 * on valLbl over about a second by Update. The full result is shown, and input unblocked, once 1.5
 * seconds have passed. Refresh sets curDynItem, costModel and vip_limit, and OnWaKuang depends on
 * them. The animation shares t, tarVal and cache between the network callback and Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;
using Utils = GameCore.Utility;
using GameCore;

public class DyGoldMineUnit : View
{
    public UILabel valLbl;
    public UILabel costLbl;
    public UIButton btn;
    public UILabel dialogMsg;
    public UILabel diamondNumLbl;
    public UISprite cost_icon;
    private int Diamond;
    private Transactions cache;
    public GameObject notification;
    public UILabel viplimit;
    private int vip_limit;
    public GameObject man;

    /// <summary>
    /// Animation clock in seconds; -1 means idle, and any value of 0 or more makes Update advance
    /// the count-up.
    /// </summary>
    private float t = -1;
    private int tarVal;

    private int val = 0;
    private ItemModel costModel;
    private DynItem curDynItem;

    public void OnWaKuang()
    {
        // Below the draw's VIP requirement, the player gets GameInfo.CheckResource's handling for
        // the VIP limit instead of a draw request.
        if (GameInfo.UserInfo.Vip < vip_limit)
        {
            GameInfo.CheckResource(1000002, vip_limit);
        }
        else
        {
            if (!GameInfo.CheckResource(costModel.ID, costModel.Count))
            {
                return;
            }

            UserCheckControl.Check(Localization.Get("useDiamondMiner", Utility.YellowColor(costModel.Count.ToString())), "CheckMine" + Utility.UIDTag,
                new GameCore.CallBack(() =>
                {
                    NetworkArgument args = new NetworkArgument();
                    args.AddParam("$id", GameInfo.Cookie);
                    args.AddParam("id", Single<DynamicData>.Instance.current_id);
                    args.AddParam("k", curDynItem.id);
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_FETCH, args, (uint msgId, object msg) =>
                        {
                            NetMsg recvMsg = msg as NetMsg;
                            GameInfo.SyncUserDataAndGetResult(recvMsg.cache, false, false, true);

                            DynamicInfo curDynInfo = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
                            // Marks this item's entry in the tab's _val as 1 locally, so the next
                            // Refresh moves on to the following item.
                            curDynInfo._val[curDynItem.id] = 1;

                            // Input stays blocked from here until Update finishes the animation
                            // and clears the block.
                            Blocker.Instance.Block = true;
                            cache = recvMsg.cache;
                            // The reply's info_add must be a dictionary with a "zb" entry. That
                            // value becomes the count-up target.
                            PlayAnim(Convert.ToInt32(((Dictionary<string, object>)cache.info_add).GetElement("zb")));
                        });
                }));
        }
    }

    void PlayAnim(int tar)
    {
        t = 0;
        tarVal = tar;
    }

    private void Update()
    {
        if (t >= 0)
        {
            t += Time.deltaTime;
            // Mathf.Lerp clamps its factor to 1, so the shown value reaches the target after one
            // second. With tarVal 500 and t 0.5 it shows 250. It then holds until 1.5 s.
            val = (int)Mathf.Lerp(0, tarVal, t);
            if (t >= 1.5f)
            {
                val = tarVal;
                t = -1;
                // The reward result is shown only after the count-up ends, using the reply stored
                // in cache.
                GameInfo.ShowResult(cache);
                Blocker.Instance.Block = false;
            }
            valLbl.text = Utility.FormatIndex6(val);
        }
    }

    private void Refresh()
    {
        diamondNumLbl.text = GameInfo.UserInfo.Diamond.ToString();

        DynamicInfo dynInfo = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
        curDynItem = null;
        // The current draw is the first item, in the dictionary's enumeration order, that has not
        // been received yet.
        foreach (DynItem info in dynInfo.item.Values)
        {
            if (!Single<DynamicData>.Instance.isReceived(Single<DynamicData>.Instance.current_id, info))
            {
                curDynItem = info;
                break;
            }
        }

        if (curDynItem == null)
        {
            // When every item is received, Refresh stops here. The labels keep their earlier text
            // and costModel keeps the last draw's cost.
            return;
        }

        string[] awards_str = curDynItem.add.Split(',');

        List<ItemModel> ims = new List<ItemModel>();
        ims = Single<DynamicData>.Instance.Parse(curDynItem.add);
        if (ims.Count == 0)
        {
            return;
        }
        // The last parsed reward supplies the amount shown in the dialog message, and the first
        // parsed cost is what the draw charges.
        ItemModel curAwardsModel = ims[ims.Count - 1];

        ims = Single<DynamicData>.Instance.Parse(curDynItem.sub);
        if (ims.Count == 0)
        {
            return;
        }
        costModel = ims[0];
        vip_limit = int.Parse(curDynItem.val);
        valLbl.text = Utility.FormatIndex6(0);

        bool valid = Single<DynamicData>.Instance.isValidNow(Single<DynamicData>.Instance.current_id);
        Utility.SetBtnState(btn, valid);

        // The notification dot needs all three conditions: the VIP requirement is met, the cost is
        // affordable (checked without a dialog), and the tab is currently valid.
        if (GameInfo.UserInfo.Vip >= vip_limit && GameInfo.CheckResourceWithoutDialog((CostResourceType)costModel.ID, costModel.Count) && valid)
        {
            notification.SetActive(true);
        }
        else
        {
            notification.SetActive(false);
        }

        int allCount = 0;
        int curCount = 0;
        foreach (DynItem info in dynInfo.item.Values)
        {
            // Only draws whose VIP requirement the player meets count toward the total. With VIP 5
            // and items needing 0, 3 and 6, allCount is 2. If one of those is received, the label
            // shows 1/2.
            if (int.Parse(info.val) <= GameInfo.UserInfo.Vip)
            {
                allCount++;
                if (Single<DynamicData>.Instance.isReceived(Single<DynamicData>.Instance.current_id, info))
                {
                    curCount++;
                }
            }
        }
        if (curCount >= allCount)
        {
            // When no draws remain, the zero is shown in red.
            viplimit.text = Localization.Get("minecount") + Utility.RedColor("0") + "/" + allCount;
        }
        else
        {
            viplimit.text = Localization.Get("minecount") + (allCount - curCount) + "/" + allCount;
        }

        costLbl.text = costModel.Count.ToString();
        cost_icon.spriteName = costModel.IconName;
        dialogMsg.text = Localization.Get("minemsg", curAwardsModel.Count);
    }

    public override void RefreshView()
    {
        Refresh();
    }
}
