/*
 * Shows one item in the discounted shop: the reward, its price, any discount with the original
 * price, and the remaining purchase limit. SetInfo takes a DynItem, parses its first reward and
 * first cost, and builds or reuses an ItemView under root. OnBtnClick checks the limit and the
 * player's resources, and asks for confirmation when the cost is diamonds. It then broadcasts
 * "Receive_DyMarketNode" with "id,1"; DyMarketUnit listens for that event and sends the purchase
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;
using Utils = GameCore.Utility;
using GameCore;

public class DyMarketNode : Node
{
    public UILabel tagLabel;
    public GameObject tagObj;
    public UILabel tipLabel;
    public GameObject SoldOut;
    public UILabel price_labl;
    public UILabel gift_name;
    public UILabel cost_labl;
    private string id;
    public DynItem item;
    public UIButton btn;
    public GameObject eff;

    public ParticleScaler particleScaler;

    public ItemModel buy;
    public ItemModel cost;

    public UISprite costIcon;
    public Transform root;
    private ItemView itemView;

    public UILabel oldVal;
    public GameObject DisObj;
    public UILabel line;
    private void Awake()
    {
        particleScaler.CheckAndApplyScale();
        tipLabel.text = string.Empty;
    }

    private void OnDisable()
    {
        // Removes the timer registered under this node's id when the node is disabled.
        Single<TimerMgr>.Instance.Remove("GiftUnitTimer" + id);
    }

    public override void SetInfo(object o)
    {
        DynItem di = o as DynItem;
        id = di.id;
        item = di;

        List<ItemModel> ims = new List<ItemModel>();
        ims = Single<DynamicData>.Instance.Parse(di.add);
        // If the reward or cost string parses to nothing, SetInfo stops early. The node then keeps
        // whatever its labels and button showed before.
        if (ims.Count == 0)
        {
            return;
        }
        buy = ims[0];

        ims = Single<DynamicData>.Instance.Parse(di.sub);
        if (ims.Count == 0)
        {
            return;
        }
        cost = ims[0];

        int limitCount = int.Parse(item.num);
        // The bought count is capped at the limit, so the remaining count never goes negative.
        // With limit 5 and 7 bought, it shows a red 0/5.
        int hadCount = Mathf.Min(Single<DynamicData>.Instance.GetNum(Single<DynamicData>.Instance.current_id, item.id), limitCount); 
        // A limit of 0 means no limit text is shown.
        if (limitCount == 0)
        {
            tipLabel.text = string.Empty;
        }
        else if (hadCount >= limitCount)
        {
            tipLabel.text = Utility.RedColor((limitCount - hadCount).ToString()) + "/" + limitCount + Localization.Get(4470);
        }
        else
        {
            tipLabel.text = Utility.YellowColor((limitCount - hadCount).ToString()) + "/" + limitCount + Localization.Get(4470);
        }

        // The ItemView is created once per node and reused when the node is rebound to another
        // item.
        if (itemView == null)
        {
            itemView = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp").GetComponent<ItemView>();
            itemView.transform.parent = root;
            itemView.transform.localPosition = Vector3.zero;
            itemView.transform.localScale = Vector3.one;
            itemView.gameObject.AddComponent<UIDragScrollView>();
            itemView.SetDepth(10);
        }
        itemView.Initialize(buy);

        gift_name.text = buy.Name;
        gift_name.gradientTop = Utility.GetQualityColor((Utility.QualityColor)buy.Quality);
        cost_labl.text = cost.Count.ToString();
        costIcon.spriteName = cost.IconName;

        eff.SetActive(false);

        tagObj.SetActive(di.Dis > 0);
        if (di.Dis > 0)
        {
            cost_labl.transform.localPosition = new Vector3(19.85f, -8.8f, 0);
            // Dis is the price in tenths of the original, so the original price is cost * 10 / Dis
            // in integer math. A cost of 80 with Dis 8 shows an original price of 100.
            int or_val = cost.Count * 10 / di.Dis;
            oldVal.text = Utility.GreyColor(or_val.ToString());
            // Three-digit original prices get a longer strike-through line.
            if (or_val >= 100)
            {
                line.text = Utility.GreyColor("——");
            }
            else
            {
                line.text = Utility.GreyColor("—");
            }
            DisObj.SetActive(true);
            if (Config.CurLocal == Local.Local_TW || Config.CurLocal == Local.Local_CN)
            {
                tagLabel.text = di.Dis + Localization.Get(4902);
            }
            else
            {
                // Other locales show the saving as a percentage: Dis 8 gives (10 - 8) * 10 =
                // 20%off.
                tagLabel.text = (10 - di.Dis) * 10 + "%off";
            }
        }
        else
        {
            cost_labl.transform.localPosition = new Vector3(19.85f, 0, 0);
            DisObj.SetActive(false);
        }
        // The button or sold-out state is set inside a zero-wait TimerMgr callback rather than
        // inline. CountLimit is read when that callback runs.
        Single<TimerMgr>.Instance.Wait(0, delegate()
        {
            if (!Single<DynamicData>.Instance.CountLimit(item))
            {
                Utility.SetBtnState(btn, true);
                btn.gameObject.SetActive(true);
                SoldOut.SetActive(false);
                line.alpha = 0.5f;
            }
            else
            {
                btn.gameObject.SetActive(false);
                SoldOut.SetActive(true);
            }
        });
    }

    public void OnBtnClick()
    {
        // The limit is checked again on click, since the item may have sold out after SetInfo ran.
        if (Single<DynamicData>.Instance.CountLimit(item))
        {
            Single<UIHandler>.Instance.ShowPopView(4474);
        }
        else
        {
            if (!GameInfo.CheckResource(cost.ID, cost.Count))
            {
                return;
            }
            if (Single<GameInfo>.Instance.isCostDiamond(cost.ID))
            {
                UserCheckControl.Check(Localization.Get("useDiamondBuyIt", Utility.YellowColor(cost.Count.ToString())), "CheckDyMarket" + Utility.UIDTag,
                        new GameCore.CallBack(() =>
                        {
                            Single<EventManager>.Instance.SendEvent<string>("Receive_DyMarketNode", id + "," + 1);
                        }));
            }
            else
            {
                Single<EventManager>.Instance.SendEvent<string>("Receive_DyMarketNode", id + "," + 1);
            }

        }
    }
}
