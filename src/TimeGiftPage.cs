/*
 * Page for a limited-time gift that expires at the next server midnight. RefreshView requests the
 * gift and starts a one-second loop that updates the countdown. OnActiveLog stores the reply in
 * GameInfo, builds the reward list and prices, and enables the buy button only while the gift is
 * unused. ChargeClick starts the Task_Pay coroutine, which records the order and refreshes the
 * page on success. OnDisable stops the countdown loop.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using UnityEngine;
using System;

public class TimeGiftPage : View
{
    public ScrollViewHelper scrollViewHelper;
    public UIButton btn;
    public UILabel curPrice;
    public UILabel oldprice;
    public UILabel superPrice;
    public UISprite time_progress;
    public UILabel time_lbl;
    public UISprite title;
    public UIButton oldPriceBtn;
	public void OnClose()
	{
        UIHandler.Instance.ShowLastPage();
	}
    public override bool FullScreen { get { return false; } }
    void Awake()
    {
        title.MakePixelPerfect();
    }

    void RefreshTime()
    {
        DateTime target = ServerTime.Instance.GetNextDayZeroPoint(ServerTime.Tickets);
        TimeSpan leftTs = target - ServerTime.Now;
        time_lbl.text = Localization.Get("disappearaffter",Utility.GetShortRemainTime(ServerTime.Instance.GetNextDayZeroPoint(ServerTime.Tickets)));
        // The bar shows the fraction of a day left. For example, 6 hours left gives 21600 / 86400
        // = 0.25.
        float hy = 86400;
        time_progress.fillAmount = (float)leftTs.TotalSeconds / hy;
    }

    override public void RefreshView()
    {
        var arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_LIMIT_GIFT, arg, OnActiveLog);
        TimerMgr.Instance.GlobalLoop("TimeGiftRefreshTime", 1, RefreshTime);
        // The old-price button is always shown disabled.
        Utility.SetBtnState(oldPriceBtn, false);
    }

    void OnDisable()
    {
        TimerMgr.Instance.Remove("TimeGiftRefreshTime");
    }
    void OnActiveLog(uint id, object msg)
    {
        GameInfo.Instance.timeGift = msg as TimeGiftMsg;
        JDLimitGift g = StaticDatar.GetSingle().m_LimitGift_dic.GetElement(GameInfo.Instance.timeGift.data.id);
        JDpayment p = StaticDatar.GetSingle().m_payment_dic.GetElement(g.val);
        int num = 0;
        // The first reward's amount depends on whether this payment id was paid before. Repeat
        // buyers get val + gift. First-time buyers get val * first / 100, so val 60 with first 200
        // gives 120.
        bool s = GameInfo.UserInfo.payment.ContainsKey(g.val.ToString());
        if (s)
        {
            num = p.val + p.gift;
        }
        else
        {
            num = (int)((float)p.val * (float)p.first / 100.0f);
        }
        // The store resource entry is always first, followed by the gift's listed items.
        ItemModel itemZs = GameInfo.GetItemModeById(ResourceItemId.Store, num);
        List<ItemModel> items = new List<ItemModel>();
        items.Add(itemZs);
        for (int i = 0; i < GameInfo.Instance.timeGift.data.item.Count; i++)
        {
            ItemModel item = GameInfo.GetItemModeById(GameInfo.Instance.timeGift.data.item[i].id, GameInfo.Instance.timeGift.data.item[i].num);
            items.Add(item);
        }
        scrollViewHelper.Init<ItemModel>(items);
        oldprice.text = "[s]" + Localization.Get("price", g.price) + "[s]";
        curPrice.text = Localization.Get("price", g.rmb);
        superPrice.text = g.sale.ToString();
        // use 0 marks the gift as not yet bought; ChargeClick checks the same flag.
        if (GameInfo.Instance.timeGift.data.use == 0)
        {
            Utility.SetBtnState(btn,true);
        }
        else
        {
            Utility.SetBtnState(btn, false);
        }
    }

    public void ChargeClick()
    {        
        if (GameInfo.Instance.timeGift.data.use == 0)
        {
            JDLimitGift g = StaticDatar.GetSingle().m_LimitGift_dic.GetElement(GameInfo.Instance.timeGift.data.id);
            CoroutineService.Start(Task_Pay(g.val));
            return;
        }
        else
        {
            UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly,string.Empty,Localization.Get("TimeGiftEnd"), (s) =>
                {
                    UIHandler.Instance.ShowPage("MainPage");
                });
        }
    }

    IEnumerator Task_Pay(int id)
    {
        // The order amount is the RMB gained during payment, so the balance is captured before the
        // SDK call.
        var rmbBefore = GameInfo.UserInfo.RMB;
        // The result stays Unkonw if the SDK callback never sets it, and nothing happens then.
        SDKManager.PayResult result = SDKManager.PayResult.Unkonw;
        yield return SDKManager.PayTask(id, (_result) => {
            result = _result;
        });
        switch (result)
        {
            case SDKManager.PayResult.Succes:
                {
                    string itemIdString = id.ToString();
                    Single<OrderData>.Instance.GenOrder(GameInfo.UserInfo.RMB - rmbBefore, 1, itemIdString);
                    Single<MarketData>.Instance.UpdateShopInfo(itemIdString,1);
                    // Marking the payment id as paid makes the next OnActiveLog use the
                    // repeat-buyer amount.
                    GameInfo.UserInfo.payment[itemIdString] = 1;
                    EventManager.Instance.SendEvent("RMB_CHARGE_EVENT");
                    RefreshView();
                }
                break;
            case SDKManager.PayResult.Fail:
                {
                    string payResult = null;
                    yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, "pay_fail_msg", (_payResult) => {
                        payResult = _payResult;
                    });
                }
                break;
            case SDKManager.PayResult.Cancel:
                {
                    (UIHandler.Instance.GetControlInfo("Flower").view as Flower).Hide();
                }
                break;
            case SDKManager.PayResult.Unkonw:
                break;
        }
    }
}
