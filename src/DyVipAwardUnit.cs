/*
 * Builds the VIP daily reward screen. It shows today's reward, either already claimed or still
 * claimable, and the player's VIP level. Below the top level it also shows how much is needed for
 * the next level and previews that level's reward. A claim stores Vip + 1 in record.vipDayAward. A
 * positive value therefore means claimed, and that value minus one is the level claimed at.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class DyVipAwardUnit : View
{
	
	public DyVipAwardNode lastNode;
	public GameObject VipLevelInfo;
	public GameObject VipLevelFull;
	public DyVipAwardNode nextNode;
	public UILabel cur_vip;
	public UILabel moreRMB;
	public UILabel nextVIP;
	public UILabel curretnVip;
	public Transform offset;

	public AutoLayout autoLayout1;
	public AutoLayout autoLayout2;
	
	public override void RefreshView()
	{
		if(GameInfo.UserInfo.record.vipDayAward > 0)
		{
			lastNode.SetInfo(GameInfo.UserInfo.record.vipDayAward - 1, true);
			curretnVip.text = "VIP" + (GameInfo.UserInfo.record.vipDayAward - 1);
		}
		else
		{
			lastNode.SetInfo(GameInfo.UserInfo.Vip, false);
			curretnVip.text = "VIP" + GameInfo.UserInfo.Vip;
		}
		
		cur_vip.text = "VIP" + GameInfo.UserInfo.Vip;
		
		// The player is at the top once Vip reaches the last index of the VIP table, so there is
		// no next level to look up.
		if(GameInfo.UserInfo.Vip >= StaticDatar.GetSingle().m_vip_list.Count-1)
		{
			VipLevelFull.SetActive(true);
			VipLevelInfo.SetActive(false);
			nextNode.Go.SetActive(false);
		}
		else
		{
			VipLevelFull.SetActive(false);
			VipLevelInfo.SetActive(true);
			nextNode.Go.SetActive(true);
			
			int RMB = GameInfo.UserInfo.vipExp;
			int minValue = StaticDatar.GetSingle().m_vip_dic[GameInfo.UserInfo.Vip].rmb;
			int maxValue = StaticDatar.GetSingle().m_vip_dic[GameInfo.UserInfo.Vip+1].rmb;
			
			// The shown amount works out to the next threshold minus vipExp. For example,
			// thresholds 100 and 300 with vipExp 180 give 120.
			int dis1 = RMB - minValue;
			int dis2 = maxValue - minValue;
			moreRMB.text = (dis2 - dis1).ToString();
			nextVIP.text = "VIP"+(GameInfo.UserInfo.Vip+1);
			nextNode.SetInfo(GameInfo.UserInfo.Vip+1, false);
		}
		autoLayout1.Reposition();
		autoLayout2.Reposition();
	}
	
	public void OnCharge()
	{
		Single<UIHandler>.Instance.ShowPage("ChargePage");
	}
	
	public void OnReceive()
	{
		if(GameInfo.UserInfo.record.vipDayAward > 0)
		{
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4574));
		}
		else
		{
			NetworkArgument arg = new NetworkArgument();
			arg.AddParam("$id", GameInfo.Cookie);
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ACTIVE_VIPDAY, arg, (msgId, msg) =>{
				
				NetMsg nmsg = msg as NetMsg;
				GameInfo.SyncUserDataAndShow(nmsg.cache);
				GameInfo.UserInfo.record.vipDayAward = GameInfo.UserInfo.Vip + 1;
				Single<UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
				return;
			});
		}
	}
}
