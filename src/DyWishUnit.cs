/*
 * Shows the pay-today reward panel. RefreshView sets the button from whether the player paid today
 * and whether record.payDayAward is still 0, then asks the server for the reward list and fills
 * the scroll view in the reply. OnReceive shows a dialog, opens the charge page, or sends the
 * claim. In the claim reply it syncs user data, marks the award as taken and refreshes the
 * DynamicPage view.
 */
using UnityEngine;

public class DyWishUnit : GameCore.View {

	public ScrollViewHelper viewHelper;

	public UIButton receiveBtn;

	public GameObject tipInfo;

	public UILabel BtnLabel;

	public override void RefreshView ()
	{
		Debug.Log (" GameInfo.UserInfo.record.payDayAward :"+GameCore.GameInfo.UserInfo.record.payDayAward);
		// There are three states. Paid and unclaimed enables the button and shows the tip marker.
		// Already claimed disables it. Otherwise, when the player has not paid, the button stays
		// enabled so OnReceive can send the player to the charge page.
		if (Single<OrderData>.Instance.isPayToday && GameCore.GameInfo.UserInfo.record.payDayAward == 0) {
			BtnLabel.text = Localization.Get(4059);
			tipInfo.SetActive(true);
			GameCore.Utility.SetBtnState(receiveBtn,true);
		}else if (GameCore.GameInfo.UserInfo.record.payDayAward > 0) {
			BtnLabel.text = Localization.Get(4066);
			tipInfo.SetActive(false);
			GameCore.Utility.SetBtnState(receiveBtn,false);
		} else {
			BtnLabel.text = Localization.Get(4024);
			tipInfo.SetActive(false);
			GameCore.Utility.SetBtnState(receiveBtn,true);
		}

		NetworkFrame.NetworkArgument networkArgument = new NetworkFrame.NetworkArgument ();
		networkArgument.AddParam ("$id", GameCore.GameInfo.Cookie );
		// The reward list arrives asynchronously, so the button state above shows before the items
		// do; each reply rebuilds the data list from scratch.
		NetworkFrame.NetworkHandler.Instance.Request ((uint)NetworkFrame.NetworkCmd.NC_MSG_ACTIVE_PAYDAY_ROLL, networkArgument, delegate(uint msgId ,object msg) {
			NetworkFrame.PayDayAwardMsg data = msg as NetworkFrame.PayDayAwardMsg;
			viewHelper.Data.Clear();
			foreach (NetworkFrame.ItemInfo item in data.data) {
				ItemModel model = new ItemModel (item.id, string.Empty);
				model.CountMsg = item.num.ToString();
				viewHelper.Data.Add(model);
			}
			// More than 8 items are laid out from the first position, and 8 or fewer are centred.
			if(viewHelper.Data.Count > 8){
				viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
			}else{
				viewHelper.Init(ScrollViewHelper.ScrollType.SetCenter);
			}
		});
	}

	public void OnReceive(){
		// The checks run in order, so "already claimed" wins over "not paid", and only a paid,
		// unclaimed state reaches the request.
		if(GameCore.GameInfo.UserInfo.record.payDayAward > 0){
			GameCore.UIHandler.Instance.ShowDialog (GameCore.DialogStyle.DS_ConfirmOnly,string.Empty,Localization.Get(4574));
			return;
		}
		if (!Single<OrderData>.Instance.isPayToday) {
			GameCore.UIHandler.Instance.ShowPage ("ChargePage");
			return;
		}
		NetworkFrame.NetworkArgument networkArgument = new NetworkFrame.NetworkArgument ();
		networkArgument.AddParam ("$id", GameCore.GameInfo.Cookie );
		NetworkFrame.NetworkHandler.Instance.Request ((uint)NetworkFrame.NetworkCmd.NC_MSG_ACTIVE_PAYDAY, networkArgument, delegate(uint msgId ,object msg) {
			NetworkFrame.NetMsg data = msg as NetworkFrame.NetMsg;
			GameCore.GameInfo.SyncUserDataAndShow(data.cache);
			GameCore.GameInfo.UserInfo.record.payDayAward = 1;
			Single<GameCore.UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
		});
	}
}
