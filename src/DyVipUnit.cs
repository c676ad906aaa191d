/*
 * Shows the daily VIP-points reward panel and animates a claim. RefreshView fills the scroll list
 * from the static VIP-exp table, scrolls to the entry for the current login count, and sets the
 * progress bar and button from DynamicData. OnReceieve sends the claim request. Its reply marks
 * the day as claimed and starts PlayAnim. Update then runs a one-second tween driven by the field
 * t and, when it ends, releases input and refreshes the DynamicPage view.
 */
using UnityEngine;

public class DyVipUnit : GameCore.View {

	public ScrollViewHelper viewHelper;

	public UILabel pointVal;

	public UILabel tip;

	public UILabel btnLabel;

	public UIButton receiveBtn;

	public UILabel title;

	public UISprite progress;

	public GameObject tipNumber;

	public UILabel popMsg;
	public Transform popTrans;

	int max;

	int todayVipPoints;

	/// <summary>
	/// Node at the scrolled-to index, kept so the claim reply can play its effect on it.
	/// </summary>
	DyVipNode curNode;

	/// <summary>
	/// Tween progress in seconds: -1 means idle and 0 to 1 means the claim animation is running;
	/// Update does nothing while it is negative.
	/// </summary>
	float t;

	public override void RefreshView ()
	{
		viewHelper.Data.Clear();
		foreach (var item in StaticDatar.GetSingle().m_rewardVipExp_list) {
			viewHelper.Data.Add(item);
		}
		viewHelper.Init();
		int vip = GameCore.GameInfo.UserInfo.CLOGIN;
		// CLOGIN counts from 1 and the list from 0, so the index is clamped into range: with 7
		// entries, CLOGIN 3 gives index 2, CLOGIN 0 gives 0 and CLOGIN 10 gives 6.
		int index = Mathf.Clamp(vip-1,0,StaticDatar.GetSingle().m_rewardVipExp_list.Count-1);
		Debug.Log (">>>>>>>>>>>>>>index:"+index);
		viewHelper.MoveToIndex(index,8f);
		curNode = viewHelper.Nodes[index] as DyVipNode;
		tip.text = Localization.Get(4815,GameCore.Utility.YellowColor(vip+""),GameCore.Utility.YellowColor(StaticDatar.GetSingle().m_rewardVipExp_list[index].val.ToString()));
		title.text = Localization.Get(4610,GameCore.GameInfo.ResetTime)+"\n"+Localization.Get(4611);
		max = Single<DynamicData>.Instance.MaxVIPPoints;
		int point = GameCore.GameInfo.UserInfo.LoginVIPEXP;
		pointVal.text = point+"/"+max;
		progress.fillAmount = (float)point/max;
		tipNumber.SetActive(true);
		// The button, the marker and the label all follow CanReceiveVIPPoints, which is true only
		// while record.dayVipExp is 0.
		GameCore.Utility.SetBtnState(receiveBtn,Single<DynamicData>.Instance.CanReceiveVIPPoints);
		tipNumber.SetActive(Single<DynamicData>.Instance.CanReceiveVIPPoints);
		if(Single<DynamicData>.Instance.CanReceiveVIPPoints){
			btnLabel.text = Localization.Get(4839);
		}else{
			btnLabel.text = Localization.Get(4825);
		}
		popMsg.enabled = false;
		// Returns the tween to idle and hides the pop label.
		t = -1;
	}

	public void Update(){
		if(t >= 0){
			t += Time.deltaTime;
			// t is capped at exactly 1 so the equality test below fires once, when the tween ends.
			if(t >= 1){
				t = 1;
			}
			popTrans.localPosition = Vector3.Lerp(Vector3.zero,Vector3.up * 30,t);
			popMsg.alpha = Mathf.Lerp(1,0,t);
			// Counts up from the value before the claim to the current one: LoginVIPEXP 100 and
			// todayVipPoints 20 at t 0.5 give (int)Lerp(80,100,0.5) = 90.
			int p =(int)Mathf.Lerp(GameCore.GameInfo.UserInfo.LoginVIPEXP - todayVipPoints,GameCore.GameInfo.UserInfo.LoginVIPEXP,t);
			pointVal.text = p+"/"+max;
			progress.fillAmount = (float)p/max;
			// Input stays blocked for the whole tween and is released only here, after which the
			// page is rebuilt and t goes back to idle.
			if(t==1){
				Blocker.Instance.Block = false;
				Single<GameCore.UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
				t = -1;
			}
		}
	}

	void PlayAnim(){
		// Blocks input until Update finishes the tween. todayVipPoints is read after the reply has
		// synced user data, so it is computed from the synced values.
		Blocker.Instance.Block = true;
		todayVipPoints = Single<DynamicData>.Instance.TodayVipPoints;
		Debug.Log (">>>>>>>>>>>>>>>TodayVipPoints:"+todayVipPoints);
		popMsg.text = "+"+todayVipPoints;
		popTrans.localPosition = Vector3.zero;
		popMsg.enabled = true;
		popMsg.alpha = 1;
		t = 0f;
	}

	public void OnReceieve(){
		NetworkFrame.NetworkArgument networkArgument = new NetworkFrame.NetworkArgument ();
		networkArgument.AddParam ("$id", GameCore.GameInfo.Cookie );
		NetworkFrame.NetworkHandler.Instance.Request ((uint)NetworkFrame.NetworkCmd.NC_MSG_REWARD_VIP, networkArgument, delegate(uint msgId ,object msg) {
			NetworkFrame.NetMsg data = msg as NetworkFrame.NetMsg;
			GameCore.GameInfo.SyncUserDataAndShow(data.cache);
			// Set locally right away so that CanReceiveVIPPoints is already false when the page
			// refreshes after the animation.
			GameCore.GameInfo.UserInfo.record.dayVipExp = 1;
			curNode.PlayEff();
			SoundMgr.GetSingle().play_se("battle_star1", false, 0.0f, false);
			PlayAnim();
		});
	}

	public void OnVipView(){
		Single<GameCore.UIHandler>.Instance.ShowPage("ChargePage&vip");
	}
}
