/*
 * Shows one month card: its price, reward, remaining term and buy or claim button. setInfo reads
 * the isBuy getter first. Besides answering whether the card is active, that getter also sets
 * isTodayBuy and remainDays, and CanReceive and the term label depend on both. Clicks do not act
 * here; they send the card id as a "MonthClick" or "MonthReceiveClick" event to MonthCardPage.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using System;

public class MonthCardUnit : MonoBehaviour {
    public UISprite icon;
    public UILabel add_label;
    public GameObject AddTag;
    public UILabel info1;
    public UILabel info2;
    public UILabel cost_value;
    public UILabel receive_diamond;
    public GameObject tag;
    public UIButton receive_btn;
    public UIButton buy_btn;
    public UILabel name;
    public int id;
    JDpayweal item;
    public GameObject notification;
    
    bool isTodayBuy;
    public UISprite Quality;

    public GameObject ReceivedObj;
    public UILabel receivedTip;
   
    /// <summary>
    /// The card counts as active when it has a purchase timestamp and one of these holds: it is
    /// permanent (ttl 0), the current day is before the end day, or it is the end day and today's
    /// reward is unclaimed.
    /// </summary>
    bool isBuy
    {
        get
        {
            long buyTimestamp = GameInfo.UserInfo.payweal.GetDataElement(item.id.ToString());
            if(buyTimestamp == 0)
            {
                return false;
            }
            else
            {
                DateTime buyDate = Single<ServerTime>.Instance.FromMillSecond(buyTimestamp);
                DateTime endDate = buyDate.AddDays(item.ttl);
                UnityEngine.Debug.Log("id" + item.id + "buyDate:" + buyDate);
                UnityEngine.Debug.Log("id" + item.id + "endDate:" + endDate);
                int buyDay = Single<ServerTime>.Instance.GetDayIndex(buyDate);
                int endDay = Single<ServerTime>.Instance.GetDayIndex(endDate);
                int currDay = Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now);

                isTodayBuy = currDay == buyDay;

                // Counts the whole days from now to the midnight after endDate. For example, 5.7
                // days gives 5.
                remainDays = Mathf.FloorToInt((float)(Single<ServerTime>.Instance.GetNextDayZeroPoint(endDate) - ServerTime.Now).TotalDays);
                
                if (item.ttl == 0||currDay<endDay||(currDay == endDay && GameInfo.UserInfo.record.payweal.GetDataElement(item.id.ToString()) == 0))
                {
                    return true;
                }
            }
            return false;
        }
    }

    bool CanReceive
    {
        get
        {
            // Relies on isTodayBuy having just been set by isBuy. A card bought today cannot be
            // claimed until a later day.
            return !isTodayBuy && GameInfo.UserInfo.record.payweal.GetDataElement(item.id.ToString()) == 0;
        }
    }
    /// <summary>
    /// 剩余天数
    /// </summary>
    int remainDays;

    public List<UISprite> frames; 
    
    public void setInfo(JDpayweal itemInfo)
    {
        item = itemInfo;
        info2.text = string.Empty;
        if (isBuy)
        {
            AddTag.SetActive(false);
            tag.SetActive(true);
            buy_btn.gameObject.SetActive(false);

            // The claim state is set after a zero wait. When the reward cannot be claimed, the tip
            // explains why. For a card bought today, the choice depends on whether the current
            // hour is before the configured "timeReset" hour.
            Single<TimerMgr>.Instance.Wait(0, delegate
            {
                if (CanReceive)
                {
                    notification.SetActive(true);
                    receive_btn.gameObject.SetActive(true);
                    ReceivedObj.SetActive(false);
                }
                else
                {
                    notification.SetActive(false);
                    ReceivedObj.SetActive(true);
                    receive_btn.gameObject.SetActive(false);
                    if (isTodayBuy)
                    {
                        bool localbl = ServerTime.Now.Hour < int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("timeReset").val);
                        if (localbl)
                        {
                            receivedTip.text = Localization.Get(4948, StaticDatar.GetSingle().m_base_dic.GetElement("timeReset").val);
                        }
                        else
                        {
                            receivedTip.text = Localization.Get(4473, StaticDatar.GetSingle().m_base_dic.GetElement("timeReset").val);
                        }

                    }
                    else
                    {
                        receivedTip.text = Localization.Get(4472);
                    }
                }
            });
            // An active card shows the days it has left. An unbought card shows its full term
            // instead.
            if (itemInfo.ttl > 0)
            {
                info2.text = Utility.YellowColor(Localization.Get(4058, remainDays));
            }
            else
            {
                info2.text = Utility.YellowColor(Localization.Get(4049));
            }
        }
        else
        {
            ReceivedObj.SetActive(false);
            if (itemInfo.PItem.num > 0)
            {
                add_label.text = itemInfo.PItem.num.ToString();
                AddTag.SetActive(true);
            }
            else
            {
                AddTag.SetActive(false);
            }
            tag.SetActive(false);
            receive_btn.gameObject.SetActive(false);
            buy_btn.gameObject.SetActive(true);
            if (itemInfo.ttl > 0)
            {
                info2.text = Utility.YellowColor(Localization.Get(4058, itemInfo.ttl));
            }
            else
            {
                info2.text = Utility.YellowColor(Localization.Get(4049));
            }
        }
        Quality.color = Utility.GetQualityColor((Utility.QualityColor)itemInfo.q);

        // Permanent cards use the second set of artwork and effect. frames must hold at least five
        // sprites, because indices 0 to 4 are written.
        if (itemInfo.ttl == 0)
        {
            for (int i = 0; i < 4; i++)
                frames[i].spriteName = "common_-decoration2";
            frames[4].spriteName = "common_item-zs2";
            icon.spriteName = "card2";
            eff2.SetActive(true);
            eff1.SetActive(false);
        }
        else
        {
            icon.spriteName = "card1";
            for (int i = 0; i < 4; i++)
                frames[i].spriteName = "common_-decoration";
            frames[4].spriteName = "common_item-zs";
            eff2.SetActive(false);
            eff1.SetActive(true);
        }

        cost_value.text = Localization.Get("currency", itemInfo.rmb.ToString());
        name.text = itemInfo.name;
        receive_diamond.text = itemInfo.DItem.num.ToString();

        name.gradientTop = Utility.GetQualityColor((Utility.QualityColor)item.q);
    }

    public void OnReceiveClick()
    {
        Single<EventManager>.Instance.SendEvent("MonthReceiveClick", item.id);
    }

    public void OnBtnClick()
    {
        Single<EventManager>.Instance.SendEvent("MonthClick", item.id);
    }

    public GameObject eff1;
    public GameObject eff2;
}
