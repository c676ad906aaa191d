/*
 * Shows the growth fund screen and buys the fund with diamonds. RefreshView fills the scroll list
 * from the static reward-fund table, shows the VIP requirement, reads the price and sets the buy
 * button's state from DynamicData's canBuyFund and isBuyFund flags. OnBuy uses the price that
 * RefreshView stored, so RefreshView must run first. After the user confirms, OnBuy sends request
 * 310010 and then refreshes the whole DynamicPage, which redraws this unit.
 */
using System;
using UnityEngine;
using NetworkFrame;
using Utils = GameCore.Utility;
using GameCore;

public class DyFundUnit : View
{
    public UILabel tip;
    public UILabel cost;
    public UIButton BuyBtn;
    /// <summary>
    /// Price in diamonds, parsed from the base table's "FundPrice" entry on each refresh; OnBuy
    /// reads it for both the resource check and the confirmation text.
    /// </summary>
    private int cost_val;
    public GameObject TipNumber;
    public ScrollViewHelper viewHelper;
    public UILabel btnLabel;

    private void Awake()
    {
    }

    public override void RefreshView()
    {
        viewHelper.Data.Clear();
        foreach (JDrewardFund v in StaticDatar.GetSingle().m_rewardFund_list)
        {
            viewHelper.Data.Add(v);
        }
        // KeepCurrentOffset keeps the list where the user scrolled, because a successful purchase
        // refreshes this view again.
        viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        int buy_vip = Single<DynamicData>.Instance.FundBuyVIP;
        tip.text = Localization.Get(4821, buy_vip) + " " + Utility.YellowColor(Localization.Get(4822, GameInfo.UserInfo.Vip));

        cost_val = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("FundPrice").val);
        cost.text = cost_val.ToString();

        // The button is enabled only while the fund is buyable and not yet bought. After purchase
        // it stays disabled and shows the bought label set below.
        bool canBuy = Single<DynamicData>.Instance.canBuyFund && !Single<DynamicData>.Instance.isBuyFund;

        Utility.SetBtnState(BuyBtn, canBuy, new Color(), LABELCOLOR.NORMAL);
        if (Single<DynamicData>.Instance.isBuyFund)
        {
            btnLabel.text = Localization.Get(4922);
            // Each label text has its own letter spacing, so both lines must change together.
            btnLabel.spacingX = 2;
        }
        else
        {
            btnLabel.text = Localization.Get(4595);
            btnLabel.spacingX = 10;
        }
    }

    public void OnBuy()
    {
        // If the player lacks the diamonds, GameInfo.CheckResource decides the outcome and no
        // confirmation or request follows.
        if (GameInfo.CheckResource(CostResourceType.Diamond, cost_val))
        {
            UserCheckControl.Check(Localization.Get("useDiamondBuyFound", Utility.YellowColor(cost_val.ToString())), "CheckBuyFound" + Utility.UIDTag,
                    new GameCore.CallBack(() =>
                    {
                        Debug.Log("OnBuy");
                        NetworkArgument args = new NetworkArgument();
                        // The request carries only the session cookie. The server decides which
                        // fund is bought.
                        args.AddParam("$id", GameCore.GameInfo.Cookie);
                        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_FUND, args, (uint msgId, object msg) =>
                            {
                                NetMsg recvMsg = msg as NetMsg;
                                GameInfo.SyncUserDataAndShow(recvMsg.cache);

                                Single<UIHandler>.Instance.ShowPopView(4823);

                                Single<UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
                            });
                    }));
        }
    }
}
