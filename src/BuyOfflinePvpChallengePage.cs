/*
 * Dialog for buying extra ladder challenge attempts. RefreshView reads the price from the row for
 * the current purchase count and shows the purchases left under the tier cap, or the tier panel
 * once the cap is reached. Confirming runs the tier check at the cap; otherwise it checks diamonds
 * and sends a BUY for one ladder. On success it syncs user data, closes itself and then calls
 * ConfirmCallback so the opener can react.
 */
using UnityEngine;
using System;
using NetworkFrame;
using GameCore;

public class BuyOfflinePvpChallengePage : View
{

    public GameObject countInfo;
    public UILabel diamondLbl;
    public UILabel countLbl;
    public UILabel challengeLbl;
    public GameObject vipInfo;
    public UILabel info3;
	public UILabel info1;
	public AutoLayout autoLayout;
	private int mTimes;
    private int mCost;
	
	public Action ConfirmCallback;
	
    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override void RefreshView()
    {
        int index = Mathf.Min(GameInfo.UserInfo.record.buyladder, StaticDatar.GetSingle().m_marketMoney_list.Count - 1);
        // mCost is cached here and charged in OnConfirm, so RefreshView must have run before a
        // confirm is accepted.
        mCost = StaticDatar.GetSingle().m_marketMoney_list[index].ladder[0];
		mTimes = StaticDatar.GetSingle().m_marketMoney_list[index].ladder[1];
		info1.color = Color.white;
		info1.text = Utility.BlueColor(Localization.Get(4181));

        diamondLbl.color = Color.white;
        diamondLbl.text = Utility.BlueColor(Localization.Get("OfflinePvpBuyChallengeMsg"));
        int max = StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).ladder;
        if (GameInfo.UserInfo.record.buyladder < max)
        {
            countInfo.SetActive(true);
			info3.color = Color.white;
			info3.text = Utility.GreyColor(Localization.Get("remainTimes", (max - GameInfo.UserInfo.record.buyladder).ToString()));
            countLbl.text = mCost.ToString();
            vipInfo.SetActive(false);
        }
        else
        {
            countInfo.SetActive(false);
            vipInfo.SetActive(true);
        }
		autoLayout.Reposition();
    }


    public void OnConfirm()
    {
        // At the cap the tier check runs with the next tier and the method returns without buying.
        if (GameInfo.UserInfo.record.buyladder >= StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).ladder)
        {
            GameInfo.CheckResource(CostResourceType.VIP, GameInfo.UserInfo.Vip + 1);
            return;
        }
        // No confirmation dialog here: the request goes out as soon as the diamond check passes.
        if (GameInfo.CheckResource(CostResourceType.Diamond, mCost))
        {
                NetworkArgument arg = new NetworkArgument();
                arg.AddParam("$id", GameInfo.Cookie);
                arg.AddParam("id", "ladder");
                arg.AddParam("num", 1);
                NetworkHandler.Instance.Request((uint)PacketType.BUY, arg, OnBuySucces);
        }

    }

    void OnBuySucces(uint id, object msg)
    {
        BuyResult result = msg as BuyResult;
        GameInfo.SyncUserDataAndShow(result.cache);
        // The page is closed before the callback runs, so the callback sees the previous page
        // already restored.
        OnClose();
        if(ConfirmCallback != null)
		{
			ConfirmCallback ();
		}
    }
}
