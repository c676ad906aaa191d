/*
 * Lists the month cards and handles buying them and claiming their daily reward. Each
 * MonthCardUnit raises "MonthClick" or "MonthReceiveClick" events, and this page subscribes to
 * them in Awake and unsubscribes in OnDestroy. A purchase runs as a coroutine around the SDK
 * payment. A claim sends a server request, raises the local claim count, syncs user data and
 * redraws the page. The static ShowNotification recomputes the red-dot flag from the same purchase
 * and claim records and broadcasts it.
 */
using GameCore;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkFrame;

public class MonthCardPage : View 
{
    public GameObject monthUnit;
    public UIGrid grid;
    public UIScrollBar scrollBar;
    public UIPanel panel;
    public Transform parent;
    List<GameObject> items = new List<GameObject>();
	void Awake ()
	{
        Single<EventManager>.Instance.AddListener<int>("MonthClick", MonthClick);
        Single<EventManager>.Instance.AddListener<int>("MonthReceiveClick", MonthReceiveClick);
        monthUnit.SetActive(false);
        Single<UIHandler>.Instance.AddControl("MonthCardPage", "VipUnit", 6, null);
        Single<UIHandler>.Instance.AddControl("MonthCardPage", "TopBar", 4, null);
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components);
        Single<UIHandler>.Instance.AddControl("MonthCardPage", "MarketMenu", 4, (go) =>
        {
            go.GetComponent<MarketMenu>().SetIndex((int)MarketMenuItemType.Month);
        });
	}

    public void OnEnable()
    {
       
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("MonthClick", MonthClick);
        Single<EventManager>.Instance.RemoveListener<int>("MonthReceiveClick", MonthReceiveClick);
    }

    void MonthReceiveClick(int id)
    {
        // Sends the claim request for card id. After the reply, the local claim count is raised so
        // that units and the red dot treat today's reward as taken.
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", id);
        NetworkHandler.Instance.Request((uint)MSG_ID.MSG_ID_TEMPLATE_GIFT_RECEIVEPAYWEAL, arg, (msgId, msg) => 
        { 
            NetMsg data = msg as NetMsg;
            if (GameInfo.UserInfo.record.payweal.ContainsKey(id.ToString()))
            {
                GameInfo.UserInfo.record.payweal[id.ToString()]++;
            }
            else 
            {
                GameInfo.UserInfo.record.payweal[id.ToString()] = 1;
            }

            GameInfo.SyncUserDataAndShow(data.cache, true, string.Empty);
            this.RefreshView();
            ShowNotification();
        });
    }

    /// <summary>
    /// 显示月卡购买界面
    /// </summary>
    /// <param name="id"></param>
    public void MonthClick(int id)
    {
        CoroutineService.Start(Pay(id));
    }

    IEnumerator Pay(int id)
    {
        // Stores the RMB balance before paying, so that on success the order amount is the
        // difference the payment added.
        float rmbBefore = GameInfo.UserInfo.RMB;
        SDKManager.PayResult result = SDKManager.PayResult.Unkonw;
        yield return SDKManager.PayTask(id, (_result) => { result = _result; });

        switch (result)
        {
            case SDKManager.PayResult.Succes:
                string _id = id.ToString();
                Single<OrderData>.Instance.GenOrder(GameInfo.UserInfo.RMB - rmbBefore, 0, _id);
                Single<MarketData>.Instance.UpdateMonthCardInfo(_id);
                this.RefreshView();
                break;
            case SDKManager.PayResult.Fail:
                string payResult = null;
                yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, "pay_fail_msg",_payResult=> { payResult = _payResult; });
                break;
            case SDKManager.PayResult.Cancel:
                (Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower).Hide();
                break;
            case SDKManager.PayResult.Unkonw:
                break;
        }
    }

    void OnDisable()
    {
        ShowNotification();
    }

    /// <summary>
    /// The red dot is due when the card was bought, was not bought today, and is permanent (ttl 0)
    /// or still within its day range, and when the claim count is still 0.
    /// </summary>
    private static bool ShowNotification(JDpayweal item)
    {
        bool result = false;
        long buyTimestamp = GameInfo.UserInfo.payweal.GetDataElement(item.id.ToString());
        if (buyTimestamp > 0)
        {
            DateTime buyDate = Single<ServerTime>.Instance.FromMillSecond(buyTimestamp);
            DateTime endDate = buyDate.AddDays(item.ttl);
            int buyDay = Single<ServerTime>.Instance.GetDayIndex(buyDate, false);
            int endDay = Single<ServerTime>.Instance.GetDayIndex(endDate, false);
            int currDay = Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false);
            bool isTodayBuy = currDay == buyDay;
            if (!isTodayBuy)
            {
                if (item.ttl == 0 || currDay <= endDay)
                {
                    int val = GameInfo.UserInfo.record.payweal.GetDataElement(item.id.ToString());
                    result = (val == 0);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 显示领取红点
    /// </summary>
    public static void ShowNotification()
    {
        // Stops at the first card that needs attention and sends "!" on "TAG_MonthCardPage", or an
        // empty string when no card does.
        bool notification = false;
        foreach (JDpayweal item in StaticDatar.GetSingle().m_payweal_list)
        {
            if (ShowNotification(item))
            {
                notification = true;
                break;
            }
        }
        Single<EventManager>.Instance.SendEvent("TAG_MonthCardPage", notification ? "!" : string.Empty);
    }

    public override void RefreshView()
    {
        // Reloads the hall scene, removes the gift and charge pages from the page stack, switches
        // the camera to mall mode and loads the guide effect before the list is rebuilt.
        GameInfo.LoadHall(true, () =>
        {
            World.GetSingle().SetMainCity(true);
            World.GetSingle().SetWorld(false);
        });

        Single<UIHandler>.Instance.RemovePageInStack("GiftPage");
        Single<UIHandler>.Instance.RemovePageInStack("ChargePage");
        
        MainCamera.GetSingle().SetInfo(null, CameraMode.MALL, null, false, 1f);

        UIScene.LoadUIModel("Prefab_Skill_Effects/UI_Effect/UI_Guide_jinling", this.parent, true);

        // Reuses pooled unit objects and creates new ones only when there are more cards than
        // objects. For example, with 3 cards and 5 pooled objects, the first 3 are rebound and the
        // other 2 are hidden.
        int i = 0;
        int count = 0;
        foreach (JDpayweal item in StaticDatar.GetSingle().m_payweal_list)
        {
            if (i >= items.Count)
            {
                GameObject go = Single<UIHandler>.Instance.Instantiate(monthUnit, grid.transform);
                items.Add(go);
            }
            items[i].SetActive(true);
            items[i].GetComponent<MonthCardUnit>().setInfo(item);
            i++;
        }
        count = i;
        for (; i < items.Count; i++)
        {
            items[i].SetActive(false);
        }
        this.grid.Reposition();
        // The scroll bar is reset after a zero wait, once the grid has been repositioned.
        Single<TimerMgr>.Instance.Wait(0, delegate { scrollBar.value = 0; });
    }

    void OnApplicationPause(bool paused)
    {
        // On resume, once static data has loaded, lifts the input blocker that may have been
        // raised while an external payment was running.
        if (StaticDatar.IsLoaded && !paused)
        {
            Blocker.Instance.Block = false;
        }
    }
}
