/*
 * Entry point of the club section that draws nothing itself. On refresh it opens the club main
 * page when the player's club id is above zero, and the club creation page otherwise.
 * ShowNotification reports whether any club sub-page wants a notification mark.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class UnionPage : View {
	public UnionPage ()
	{
	}
	public override bool FullScreen
	{
		get {
			return false;
		}
	}
	public override bool History
	{
		get {
			return false;
		}
	}
	
	public override bool UISound
	{
		get {
			return false;
		}
	}

	public static bool ShowNotification(){
		bool bo = false;
		// A null club or an id of 0 or less counts as not being in a club, and then no
		// notification is raised.
		if (GameInfo.UserInfo.club!=null&&GameInfo.UserInfo.club.id>0) {
			// The checks short-circuit, so a later page's check runs only when the earlier ones
			// return false.
			bo |= UnionPrayPage.ShowNotification() || UnionTaskPage.ShowNotification() || UnionPointFightPage.ShowNotification();
		}
		return bo;
	}
	public override void RefreshView()
	{
		Debug.Log (">>>>>>>>>>>>>>>>>>>:RefreshView"+GameInfo.UserInfo.club.id);
		if(GameInfo.UserInfo.club.id > 0){
			Single<UIHandler>.Instance.ShowDirectionalPage("UnionMainPage",null);
		}else{
			Single<UIHandler>.Instance.ShowDirectionalPage("UnionCreatePage",null);
		}
	}
}
