/*
 * Draws one milestone reward entry: its title, target value, reward icons and claim button.
 * SetInfo reads the current tab from DynamicData to decide whether the milestone is reached and
 * already received. It then passes plain values to SetCommonInfo, which parses the reward string
 * and sets the visual state. Clicking the button only broadcasts "Receive_DyNode" with this node's
 * id, so the claim request is made wherever that event is handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;
using Utils = GameCore.Utility;
using GameCore;

public class DyNode : Node
{
    public UIButton btn;
    public Transform root;
    public GameObject TipObj;
    public UILabel TarVal;
    public UISprite rice;
    public UISprite title_bg;
    public UISprite bg;
    public UILabel btnLabel;
    public UISprite iconSprite;
    public UILabel uniTarVal;

    private string _id;
    public UILabel title;
    public UILabel tipLabel;

    private List<ItemView> items = new List<ItemView>();

    private void Awake()
    {
        EventDelegate.Set(btn.onClick, OnReceive);
    }

    public void SetCommonInfo(string id, string name, string unit, string icon, int tar, string awards, bool open, bool received)
    {
        // Names the GameObject after the item id and keeps the id for OnReceive.
        Go.name = "GyNode_" + id;
        _id = id;
        title.text = name;

        // Without an icon, the target is shown as text with the unit. A unit containing "{0}" is
        // used as a format string, and otherwise the unit is appended after the number.
        if (string.IsNullOrEmpty(icon))
        {
            if (unit.Contains("{0}"))
            {
                uniTarVal.text = string.Format(unit, tar);
            }
            else
            {
                uniTarVal.text = tar + unit;
            }
            uniTarVal.enabled = true;
            iconSprite.enabled = TarVal.enabled = false;
        }
        else
        {
            AtlasBank.Instance.SetSprite(iconSprite, icon, AtlasBank.ATALSTYPE.COMMON);
            TarVal.text = tar.ToString();
            uniTarVal.enabled = false;
            iconSprite.enabled = TarVal.enabled = true;
        }

        string[] awards_str = awards.Split(',');
        List<ItemModel> ims = new List<ItemModel>();
        // Rewards are comma-separated triples, and only the second (item key) and third (count)
        // fields are read. "a,101,5,b,202,1" gives key 101 x5 and key 202 x1. If the count of
        // fields is not a multiple of three, no rewards are shown.
        if (awards_str.Length % 3 == 0)
        {
            for (int i = 0; i < awards_str.Length; i += 3)
            {
                int iKey = int.Parse(awards_str[i + 1]);
                // An item-group key expands into its contents, so one triple can add several
                // icons.
                if (GameInfo.IsItemGroupInfo(iKey))
                {
                    ItemGroupInfo igi = new ItemGroupInfo();
                    igi.key = iKey;
                    igi.num = int.Parse(awards_str[i + 2]);
                    ims.AddRange(InventoryController.ItemGroupContent(igi, true));
                }
                else
                {
                    ItemModel im = GameInfo.GetItemModeById(iKey, int.Parse(awards_str[i + 2]));
                    ims.Add(im);
                }
            }
        }
        for (int i = 0; i < ims.Count; i++)
        {
            // ItemViews are pooled. New ones are created only when this entry has more rewards
            // than any earlier binding, and extra ones are hidden below.
            if (items.Count <= i)
            {
                items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp").GetComponent<ItemView>());
                items[i].CachedTrans.parent = root;
                items[i].gameObject.AddComponent<UIDragScrollView>();
            }
            items[i].gameObject.SetActive(true);
            items[i].Initialize(ims[i]);
            items[i].CachedTrans.localScale = Vector3.one * 0.9f;
            // Icons are laid out in a row 80 units apart at 0.9 scale. The third one sits at x =
            // 160.
            items[i].CachedTrans.localPosition = Vector3.right * i * 80;
        }
        for (int i = ims.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        if (open)
        {
            // A reached milestone that is already received hides the button and shows tipLabel. A
            // reached one not yet received shows an enabled button and TipObj.
            if (received)
            {
                TipObj.SetActive(false);
                tipLabel.enabled = true;
                btn.gameObject.SetActive(false);

                rice.spriteName = "common_lister_02_badge";
                title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            }
            else
            {
                tipLabel.enabled = false;
                TipObj.SetActive(true);
                btn.gameObject.SetActive(true);
                Utility.SetBtnState(btn);

                rice.spriteName = "common_lister_02_badge";
                title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            }
        }
        else
        {
            // Not reached: the button stays visible but disabled, with a localized label, and the
            // entry uses the blue colors instead of green.
            tipLabel.enabled = false;
            TipObj.SetActive(false);
            btn.gameObject.SetActive(true);
            Utility.SetBtnState(btn, false);
            btnLabel.text = Localization.Get(4063);

            rice.spriteName = "common_lister_01_badge";
            title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
        }

    }

    public override void SetInfo(object obj)
    { 
        DynItem cur = obj as DynItem;
        if (cur == null)
        {
            return;
        }

        DynamicInfo info = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);

        // The milestone counts as open when the tab's current value for AVal is at least the
        // item's target parsed from val.
        bool open = Single<DynamicData>.Instance.GetCurrentVal(info.AVal) >= int.Parse(cur.val) ;
        bool received = Single<DynamicData>.Instance.isReceived(Single<DynamicData>.Instance.current_id, cur);

        SetCommonInfo(cur.id, Single<DynamicData>.Instance.currentName, Single<DynamicData>.Instance.currentUnitName, info.usricon, int.Parse(cur.val), cur.add, open, received);
    }

    public void OnReceive()
    {
        Single<EventManager>.Instance.SendEvent<string>("Receive_DyNode", _id);
    }
}
