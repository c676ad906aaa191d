/*
 * Shows one shop gift in a list cell and handles its detail and buy buttons. setInfo fills the
 * labels from a GiftDataItem and works out the tag, the countdown, the purchase-limit tip and the
 * discount badge. It defers the button, sold-out and effect state by one TimerMgr wait. Purchase
 * counts come from two dictionaries, GameInfo.UserInfo.record.shop for today and
 * Single<GameInfo>.Instance.shop for the total, which MarketData.UpdateShopInfo increments. A
 * countdown timer is registered under "GiftUnitTimer" plus the gift id, and it is removed on
 * disable and whenever the cell is rebound.
 */
using UnityEngine;
using ResourceLoad;
using GameCore;
using System;
using System.Collections.Generic;

public class GiftUnit : MonoBehaviour
{
    public UILabel tagLabel;
    public GameObject tagObj;
    public UILabel tipLabel;
    public UILabel timeLabel;
    public GameObject SoldOut;
    public UILabel price_labl;
    public UILabel gift_name;
    public UILabel cost_labl;
    /// <summary>
    /// Id of the bound gift, which keys the countdown timer. It stays null until setInfo runs once.
    /// </summary>
    string id = null;
    public UITexture icon;
    public NetworkFrame.GiftDataItem item;
    public UIButton btn;
    public UISprite Quality;
    public GameObject eff;
    public ParticleScaler particleScaler;

    public UILabel DisCountLbl;
    public GameObject DisCounttag;

    void Awake()
    {
        // Also clears the limit tip so a cell that has not been bound yet shows no stale text.
        particleScaler.CheckAndApplyScale();
        tipLabel.text = string.Empty;
    }

    public void OnDetail()
    {
        // A gift with a single item opens the normal item info page. A gift with several items
        // opens the group page, which lists them under the gift's name and quality.
        List<ItemModel> items = Single<DynamicData>.Instance.Parse(item.item);
        if (items.Count == 1)
        {
            Single<InventoryController>.Instance.ShowItemInfoPage(items[0], false, false, string.Empty, GameInfo.UID, null, false);
        }
        else
        {
            Single<UIHandler>.Instance.ShowPage("ItemGroupInfoPage", (go) =>
            {
                go.GetComponent<ItemGroupInfoPage>().SetInfo(items, item.name, Localization.Get("cangetall"), item.quality);
            });
        }
    }

    void OnDisable()
    {
        Single<TimerMgr>.Instance.Remove("GiftUnitTimer" + id);
    }

    public void setInfo(NetworkFrame.GiftDataItem itemInfo)
    {
        // Drops the countdown of the gift this pooled cell showed before, so the old loop stops
        // writing into timeLabel.
        if (!System.String.IsNullOrEmpty(id))
            Single<TimerMgr>.Instance.Remove("GiftUnitTimer" + id);

        Quality.color = SpriteColorDict.ins.GetColor(Quality.spriteName, itemInfo.quality);

        Single<TextureHandler>.Instance.LoadIconByName(itemInfo.icon, (texture) => {
            icon.mainTexture = texture;
            icon.mainTexture = texture;
            icon.MakePixelPerfect();
        });

        id = itemInfo._id;
        this.item = itemInfo;
        gift_name.text = itemInfo.name;
        gift_name.gradientTop = Utility.GetQualityColor((Utility.QualityColor)itemInfo.quality);
       
        cost_labl.text = itemInfo.price.ToString();

        // Picks the tag text by priority: an unmet VIP requirement first, then a time limit, then
        // a purchase limit. If none of these applies, the tag is hidden at the end of setInfo.
        bool showTag = true;
        if (!GameInfo.CheckResourceWithoutDialog(CostResourceType.VIP, item.LVip))
        {
            tagLabel.text = "VIP " + item.LVip;
        }
        else if(itemInfo.ETime>0)
        {
            tagLabel.text = Localization.Get(4879);
        }
        else if (itemInfo.LTot + itemInfo.LDay > 0)
        {
            if (itemInfo.LTot > 0)
            {
                tagLabel.text = Localization.Get(4877);
            }
            else if (itemInfo.LDay > 0)
            {
                tagLabel.text = Localization.Get(4878);
            }
            else
            {
                tagLabel.text = Localization.Get(4466);
            }
        }
        else
        {
            showTag = false;
        }

        if (itemInfo.ETime > 0)
        {
            DateTime endTime = ServerTime.Instance.ConvertFromTimestamp(itemInfo.ETime);
            TimeSpan ts = endTime - ServerTime.Now;

            // Rounds down to whole days or whole hours. For example, 2.7 days left shows 2 plus
            // the day suffix, and 5.5 hours shows 5. When an hour or less is left, a one-second
            // loop redraws the time as digital minutes.
            if (ts.TotalDays > 1)
            {
                timeLabel.text = Mathf.FloorToInt((float)(ts.TotalDays)) + Localization.Get(4476);
            }
            else if (ts.TotalHours > 1)
            {
                timeLabel.text = Mathf.FloorToInt((float)(ts.TotalHours)) + Localization.Get(4451);
            }
            else
            {
                Single<TimerMgr>.Instance.GlobalLoop(("GiftUnitTimer" + itemInfo._id), 1f, delegate
                {
                    TimeSpan count = ServerTime.Instance.ConvertFromTimestamp(itemInfo.ETime) - ServerTime.Now;
                    timeLabel.text = count.ToStringMinute(TimeFormatType.Digital);
                });
            }
        }
        else
        {
            timeLabel.text = string.Empty;
        }

        if (itemInfo.LTot + itemInfo.LDay > 0)
        {
            // Clamps the counts to their limits so the remaining count never goes negative. A
            // limit of 0 clamps the count to 0, but that branch then ignores the limit.
            int _tmpDayCount = Math.Min(GameInfo.UserInfo.record.shop.GetDataElement(item._id), itemInfo.LDay);
            int _tmpTotalCount = Math.Min(Single<GameInfo>.Instance.shop.GetDataElement(item._id), itemInfo.LTot);

            if (itemInfo.LTot > 0 && itemInfo.LDay > 0)
            {
                int _totalLeftCount = itemInfo.LDay - _tmpDayCount;//today
                int _dayLeftCount = itemInfo.LTot - _tmpTotalCount;
                // Shows whichever remaining count is smaller. The variable names are crossed:
                // _totalLeftCount holds today's remainder and _dayLeftCount holds the overall
                // remainder. For example, with LDay=3 and 1 bought today, 2 are left today; with
                // LTot=10 and 9 bought, 1 is left overall. Since 1 < 2, the label reads "1/10".
                if (_dayLeftCount >= _totalLeftCount)
                {
                    tipLabel.text = _totalLeftCount + "/" + itemInfo.LDay + Localization.Get(4470);
                }
                else
                {
                    tipLabel.text = _dayLeftCount + "/" + itemInfo.LTot + Localization.Get(4470);
                }
            }
            else if (itemInfo.LTot > 0)
            {
                tipLabel.text = (itemInfo.LTot - _tmpTotalCount) + "/" + itemInfo.LTot + Localization.Get(4470);
            }
            else
            {
                tipLabel.text = (itemInfo.LDay - _tmpDayCount) + "/" + itemInfo.LDay + Localization.Get(4470);
            }
        }
        else
        {
            tipLabel.text = string.Empty;
        }

        // The badge shows only for values 1 to 9. Outside TW and CN the value becomes a
        // percentage: show=8 gives (10-8)*10 = "20%off".
        if (this.item.show > 0 && this.item.show < 10)
        {
            DisCounttag.SetActive(true);
            if (Config.CurLocal == Local.Local_TW || Config.CurLocal == Local.Local_CN)
            {
                DisCountLbl.text = Localization.Get("discount", this.item.show);
            }
            else
            {
                DisCountLbl.text = (10 - (this.item.show)) * 10 + "%off";
            }
        }
        else
        {
            DisCounttag.SetActive(false);
        }

        tagObj.SetActive(showTag);
        // Runs after a zero wait. An unmet VIP requirement on a gift with CType > 0 greys out the
        // button and turns the effect off. A reached limit swaps the button for the sold-out
        // marker. Otherwise the button is enabled and the effect follows the tag.
        Single<TimerMgr>.Instance.Wait(0, delegate
       {
           bool eff_on = showTag;
           if(item.CType > 0 && !GameInfo.CheckResourceWithoutDialog(CostResourceType.VIP, item.LVip))
           {
               Utility.SetBtnState(btn, false, default(Color), LABELCOLOR.NORMAL);
               btn.gameObject.SetActive(true);
               SoldOut.SetActive(false);
               eff_on = false;
           }
           else if (!CountLimit)
           {
               Utility.SetBtnState(btn, true, default(Color), LABELCOLOR.NORMAL);
               btn.gameObject.SetActive(true);
               SoldOut.SetActive(false);
           }
           else
           {
               btn.gameObject.SetActive(false);
               SoldOut.SetActive(true);
           }
           eff.SetActive(eff_on);
       });
    }

    /// <summary>
    /// True once either active limit is reached, total purchases against LTot or today's purchases
    /// against LDay. A limit of 0 or less never blocks.
    /// </summary>
    private bool CountLimit
    {
        get
        {
            int _tmpDayCount = Math.Min(GameInfo.UserInfo.record.shop.GetDataElement(this.item._id), this.item.LDay);
            int _tmpTotalCount = Math.Min(Single<GameInfo>.Instance.shop.GetDataElement(this.item._id), this.item.LTot);

            return ((this.item.LTot > 0 && _tmpTotalCount >= this.item.LTot) || (this.item.LDay > 0 && _tmpDayCount >= this.item.LDay));
        }
    }

    /// <summary>
    /// Returns the smaller remainder when both limits are set, the single remainder when one is
    /// set, and -1 when the gift has no limit.
    /// </summary>
    public int RemainCount
    {
        get
        {
            int _tmpDayCount = Math.Min(GameInfo.UserInfo.record.shop.GetDataElement(this.item._id), this.item.LDay);
            int _tmpTotalCount = Math.Min(Single<GameInfo>.Instance.shop.GetDataElement(this.item._id), this.item.LTot);
            int _median = this.item.LTot - _tmpTotalCount;
            int _day = this.item.LDay - _tmpDayCount;

            if (this.item.LTot > 0 && this.item.LDay > 0)
            {
                return Math.Min(_median, _day);
            }
            else if (this.item.LTot > 0)
            {
                return _median;
            }
            else if (this.item.LDay > 0)
            {
                return _day;
            }
            else
            {
                return -1;
            }
        }
    }

    public void OnBtnClick()
    {
        // The checks run in order: level, VIP, purchase limit, then diamonds for the price. The
        // first one that fails stops the purchase before BuyPage opens.
        if (!GameInfo.CheckResource(CostResourceType.Level, item.LLv))
        {
            return;
        }
        if (!GameInfo.CheckResource(CostResourceType.VIP, item.LVip))
        {
            return;
        }

        if (CountLimit)
        {
            Single<UIHandler>.Instance.ShowPopView(4474);
            return;
        }

        if (!GameInfo.CheckResource(CostResourceType.Diamond, item.price))
        {
            return;
        }

        Single<UIHandler>.Instance.ShowPage("BuyPage", (go) =>
        {
            // Passes the current remaining count to BuyPage. BuyDel is the callback that receives
            // the purchase result.
            BuyDataModel st = new BuyDataModel(id, item.icon, item.name, item.quality, RemainCount, 10001, item.price, BuyDel);
            go.GetComponent<BuyPage>().SetInfo(st);
        });
    }

    void BuyDel(string info)
    {
        // Rebroadcasts the BuyPage result as a "GiftClick" event for whichever listener handles
        // the actual purchase.
        Single<EventManager>.Instance.SendEvent("GiftClick", info);
    }
}
