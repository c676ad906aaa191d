/*
 * Shows the price and energy gained by the next energy purchase, the purchases left under the
 * player's tier cap, and a countdown to the next energy restore. The purchase count indexes the
 * price table, clamped to its last row, so buys past the table's end keep the final price.
 * OnConfirm either runs the tier-upgrade check when the cap is reached, or checks diamonds, asks
 * for confirmation and sends a BUY request for one power. The reply syncs user data and refreshes.
 * The one-second PowerTimer is removed before each refresh and on disable, so at most one runs.
 */
using UnityEngine;
using System.Collections;
using System;
using GameCore;
using NetworkFrame;

public class BuyEnergyPage : View {
    public GameObject countInfo;
    public UILabel diamondLbl;
    public UILabel energyLbl;
    public UILabel countLbl;
    public GameObject vipInfo;
    public GameObject remainTime;
    public Transform offset;
    public UILabel timeInfo;
    public UILabel vipLbl;
    public UIButton btn;
    public UITable table;
    public UIWidget content;
    public UITable table_remaintime;

    public override bool FullScreen
    {
        get {
            return false;
        }
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override void RefreshView()
    {
        // Example: with 5 price rows and 7 purchases made, index = min(7, 4) = 4. power[0] is the
        // diamond price that OnConfirm also charges, and power[1] is the energy shown.
        int index = Mathf.Min(GameInfo.UserInfo.record.buypower, StaticDatar.GetSingle().m_marketMoney_list.Count - 1);
        diamondLbl.text = StaticDatar.GetSingle().m_marketMoney_list[index].power[0].ToString();
        energyLbl.text = StaticDatar.GetSingle().m_marketMoney_list[index].power[1].ToString();
        // The tier's purchase cap; while below it, the remaining count is max minus purchases
        // already made.
        int max = StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).power;
        if(GameInfo.UserInfo.record.buypower < max)
        {
            countInfo.SetActive(true);
            countLbl.text = (max - GameInfo.UserInfo.record.buypower).ToString();
            vipInfo.SetActive(false);
            Utility.SetBtnState(btn, true, default(Color), LABELCOLOR.NORMAL);
        }
        else
        {
            countInfo.SetActive(false);
            vipInfo.SetActive(true);
            if (VipHelper.ReachTopVipLevel)
            {
                vipLbl.text = Localization.Get(4868);
                Utility.SetBtnState(btn, false, default(Color), LABELCOLOR.NORMAL);
            }
            else
            {
                // Looks for the lowest tier, from the current one up to the top, whose cap is
                // higher than the current cap. The current tier never qualifies because its cap
                // equals itself, and if none is higher, nextVip stays the current tier.
                int power = StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).power;
                int nextVip = GameInfo.UserInfo.Vip;
                for (int i = GameInfo.UserInfo.Vip; i <= VipHelper.TopVipLevel; i++)
                {
                    if (StaticDatar.GetSingle().m_vip_dic.GetElement(i).power > power)
                    {
                        nextVip = i;
                        break;
                    }
                }
                vipLbl.text = Localization.Get("nextvip", nextVip);
                Utility.SetBtnState(btn, true, default(Color), LABELCOLOR.NORMAL);
            }
        }
        // The countdown runs only when energy is under the cap and the restore reference time has
        // already passed.
        DateTime restorePK = Single<ServerTime>.Instance.ConvertFromTimestamp(GameInfo.UserInfo.PowerResource.ValueTime);
        DateTime now = ServerTime.Now;
        Debug.Log("GameInfo.Power:" + GameInfo.Power);
        // Removed before it may be started again, so repeated refreshes never leave two timers
        // ticking.
        Single<TimerMgr>.Instance.Remove("PowerTimer");

        if (GameInfo.Power < GameInfo.PowerMax && restorePK <= now)
        {
            Debug.Log("GameInfo.Power:" + GameInfo.Power);
            offset.localPosition = Vector3.up * 12;
            remainTime.SetActive(true);
            Single<TimerMgr>.Instance.Loop("PowerTimer", 1, UpdateTime);
        }
        else
        {
            offset.localPosition = Vector3.zero;
            remainTime.SetActive(false);
        }
        
        StartCoroutine(Task());
    }

    IEnumerator Task()
    {
        // The page is hidden by alpha and waits one frame after the SetActive changes before the
        // tables are repositioned. It then fades in over 0.2 seconds, so the layout is not seen
        // half done.
        SetAlpha(0);
        yield return null;
        table.Reposition();
        countInfo.GetComponent<UITable>().Reposition();
        table_remaintime.Reposition();
        TweenAlpha.Begin(gameObject, 0.2f, 1);
    }

    void Update()
    {
    }


    void OnDisable()
    {
        Single<TimerMgr>.Instance.Remove("PowerTimer");
    }

    private void UpdateTime()
    {
        DateTime restorePK = Single<ServerTime>.Instance.ConvertFromTimestamp(GameInfo.UserInfo.PowerResource.ValueTime);
        DateTime now = ServerTime.Now;
        // Whole seconds since the restore reference. The time left is PowerRestoreTime minus
        // elapsed modulo PowerRestoreTime. Example: restore time 360 and 1000 seconds elapsed
        // gives 1000 % 360 = 280, so 80 seconds are shown.
        int newRestoreCount = Mathf.FloorToInt((float)(now - restorePK).TotalSeconds);
        if (newRestoreCount % Single<GameInfo>.Instance.PowerRestoreTime == 0)
        {
            // On an exact multiple the timer stops. After one second, UserInfoChanged is sent and
            // RefreshView runs, which restarts the timer only if energy is still under the cap.
            timeInfo.text = "00:00";
            Single<TimerMgr>.Instance.Remove("PowerTimer");
            Single<TimerMgr>.Instance.Wait(1, () =>
                {
                    Single<EventManager>.Instance.SendEvent("UserInfoChanged");
                    if (this != null && gameObject.activeInHierarchy)
                    {
                        RefreshView();
                    }
                });
        }
        else
        {
            int time = Single<GameInfo>.Instance.PowerRestoreTime - (newRestoreCount%Single<GameInfo>.Instance.PowerRestoreTime);
            timeInfo.text = TimeSpan.FromSeconds(time).ToStringMinute(TimeFormatType.Digital);
        }
    }

    public void OnConfirm()
    {
        int index = Mathf.Min(GameInfo.UserInfo.record.buypower, StaticDatar.GetSingle().m_marketMoney_list.Count - 1);
        int cost = StaticDatar.GetSingle().m_marketMoney_list[index].power[0];
        // At or over the cap only the tier check runs, with the next tier as its argument; no
        // purchase is sent.
        if (GameInfo.UserInfo.record.buypower >= StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).power)
        {
            GameInfo.CheckResource(CostResourceType.VIP, GameInfo.UserInfo.Vip + 1);
        }
        else
        {
            if (!GameInfo.CheckResource(CostResourceType.Diamond, cost))
            {
                return;
            }
            // The request is sent only from the confirmation callback, after the diamond check has
            // already passed.
            UserCheckControl.Check(Localization.Get("useDiamondBuyPower", (object)Utility.YellowColor(cost.ToString())), "BuyPowerCheck" + Utility.UIDTag, () =>
            {
                NetworkArgument arg = new NetworkArgument();
                arg.AddParam("$id", GameInfo.Cookie);
                arg.AddParam("id", "power");
                arg.AddParam("num", 1);
                NetworkHandler.Instance.Request((uint)PacketType.BUY, arg, OnBuySucces);
            });

        }
    }



    void OnBuySucces(uint id, object msg)
    {
        // The returned cache is synced and shown, and the refresh moves the labels to the next
        // price row and the reduced count.
        BuyResult result = msg as BuyResult;
        GameInfo.SyncUserDataAndShow(result.cache, true);
        RefreshView();
    }

    void Start()
    {


    }


}
