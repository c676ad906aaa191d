/*
 * One level fund row. SetInfo lists the row's reward items and picks one of three states. The
 * state depends on whether the fund was bought, whether UserInfo.Level reaches the row id, and
 * whether the row was already claimed. The row id therefore acts as the required level. OnBtnClick
 * sends the claim request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using GameCore;

public class DyFundNode : Node
{
    public UILabel title;
    public UIButton btn;
    public UnityEngine.Transform root;
    public UnityEngine.GameObject TipObj;
    public UILabel TarVal;
    public UISprite rice;
    public UISprite title_bg;
    public UISprite bg;
    public UILabel btnLabel;
    public UISprite iconSprite;
    public UILabel uniTarVal;
    private int id;
    public UILabel tipLabel;

    /// <summary>
    /// Pooled item views, created on demand and hidden when a later row has fewer rewards.
    /// </summary>
    List<ItemView> items = new List<ItemView>();

    public override void SetInfo(object obj)
    {
        JDrewardFund entry = obj as JDrewardFund;
        id = entry.id;
        Go.name = "DyFoundNode_" + entry.id;

        string tarvalstr = Localization.Get(4906);
        title.text =  tarvalstr;
        uniTarVal.text = entry.id.ToString(); 
        uniTarVal.enabled = true;
        iconSprite.enabled = TarVal.enabled = false;

        List<ItemModel> list = new List<ItemModel>();
        foreach (ItemGroupInfo info in entry.item)
        {
            // Each item group expands into its contained items.
            list.AddRange(InventoryController.ItemGroupContent(info));
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (items.Count <= i)
            {
                items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp").GetComponent<ItemView>());
                items[i].CachedTrans.parent = root;
                items[i].gameObject.AddComponent<UIDragScrollView>();
            }
            items[i].gameObject.SetActive(true);
            items[i].Initialize(list[i]);
            items[i].CachedTrans.localScale = Vector3.one * 0.8f;
            // Items are scaled to 0.8 and placed 75 units apart, so the third item sits at x 150.
            items[i].CachedTrans.localPosition = (Vector3.right * i * 75);
        }
        for (int i = list.Count; i < items.Count; ++i)
        {
            items[i].gameObject.SetActive(false);
        }
        // Fund bought and level reached: a claimed row hides the button and shows tipLabel, while
        // an unclaimed row shows an enabled button and TipObj. Both use the _02 badge sprite and
        // green.
        if (Single<DynamicData>.Instance.isBuyFund && GameInfo.UserInfo.Level >= id)
        {
            if (Single<DynamicData>.Instance.isFundReceived(entry.id))
            {
                TipObj.SetActive(false);
                tipLabel.enabled = true;
                btn.gameObject.SetActive(false);
                rice.spriteName = "common_lister_02_badge";
                Color c = Utility.GetUIColor(Utility.QualityColor.QC_Green);
                bg.color = c;
                title_bg.color = c;
            }
            else
            {
                tipLabel.enabled = false;
                TipObj.SetActive(true);
                btn.gameObject.SetActive(true);
                Utility.SetBtnState(btn, true);
                rice.spriteName = "common_lister_02_badge";
                Color c = Utility.GetUIColor(Utility.QualityColor.QC_Green);
                bg.color = c;
                title_bg.color = c;
            }
        }
        else
        {
            // Fund not bought or level too low: a disabled button with localized text 4063, the
            // _01 badge sprite and blue.
            tipLabel.enabled = false;
            TipObj.SetActive(false);
            btn.gameObject.SetActive(true);
            Utility.SetBtnState(btn, false);
            btnLabel.text = Localization.Get(4063);
            rice.spriteName = "common_lister_01_badge";
            Color c = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            bg.color = c;
            title_bg.color = c;
        }

    }

    public void OnBtnClick()
    {
        // Nothing is sent when CanReceiveFund refuses this id.
        if (Single<DynamicData>.Instance.CanReceiveFund(id) == false)
        {
            return;
        }
        NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", id);
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_REWARD_RECEIVE_FUND, arg, (_msgId, msg) =>
        {
            NetworkFrame.NetMsg message = msg as NetworkFrame.NetMsg;
            GameInfo.SyncUserDataAndShow(message.cache, true);
            // The id is added to the local fundlog after the server sync, then the whole
            // DynamicPage is refreshed.
            GameInfo.UserInfo.fundlog.Add(id);
            Single<UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
        });

    }
}
