/*
 * Shows the player's club member list in a scroll view, sorted by one of three tabs. RefreshView
 * asks the server for the members. The reply stores the rows in the shared UnionInfo state and
 * passes the stored tab to goupBtns.OnSwitch. SwitchTab runs whenever the SwitchGroupBtn event
 * fires while the page is enabled; it records the tab index and calls Refresh, which sorts and
 * refills the list. The tab index is kept in UnionInfo.curState rather than on the page, so it
 * outlives the page.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;

public class UnionMemberPage : View {
	
	public GameObject node;

	public GroupBtns goupBtns;

	public ScrollViewHelper scrollHelper;

	public void ClosePage(){
		Single<UIHandler>.Instance.ShowLastPage();
	}

	public override bool FullScreen
	{
		get {
			return false;
		}
	}


	public void Awake() {
		goupBtns.Init(0, "common_frame_bg", "login_select");
	}
	
	void OnEnable() {
		// The listener is added here and removed in OnDisable, so only an enabled page reacts to
		// tab switches and re-enabling does not register it twice.
		Single<EventManager>.Instance.AddListener<int>("SwitchGroupBtn", SwitchTab);
	}
	
	void OnDisable() {
		Single<EventManager>.Instance.RemoveListener<int>("SwitchGroupBtn", SwitchTab);
	}

	public void SwitchTab(int index) {
		Single<UnionInfo>.Instance.curState = index;
		Refresh();
	}
	
	public override void RefreshView() {
		// Only tabs 0 to 2 have a sort order, so any larger stored index falls back to tab 0.
		if(Single<UnionInfo>.Instance.curState >= 3){
			Single<UnionInfo>.Instance.curState = 0;
		}

		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)GameInfo.Cookie);
		arg.AddParam ("id",GameInfo.UserInfo.club.id);
		arg.AddParam ("page",1);
		// Asks for page 1 with the page size set to the member cap, so the whole list comes back
		// in one reply.
		arg.AddParam ("size",Single<UnionInfo>.Instance.MaxMemberCount);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, arg, get_member_list);
	}
	//成员
	void get_member_list (uint id, object msg) {
		UnionMemberMsg mgs = msg as UnionMemberMsg;
		Single<UnionInfo>.Instance.members = mgs.data.rows;
		// Re-selects the stored tab once the data is in.
		goupBtns.OnSwitch(Single<UnionInfo>.Instance.curState);
	}
	void Refresh(){
		// Sorting works on the shared members list itself, so the chosen order stays in UnionInfo
		// after the page closes.
		scrollHelper.Data.Clear();
		if(Single<UnionInfo>.Instance.members!=null){
			switch(Single<UnionInfo>.Instance.curState){
			case 0:
				Single<UnionInfo>.Instance.members.Sort(SortByTime);
				break;
			case 1:
				Single<UnionInfo>.Instance.members.Sort(SortByContribution);
				break;
			case 2:
				Single<UnionInfo>.Instance.members.Sort(SortByChallengeCount);
				break;
			}
			for(int i =0;i<Single<UnionInfo>.Instance.members.Count;i++){
				scrollHelper.Data.Add(Single<UnionInfo>.Instance.members[i]);
			}
		}

		PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("UnionMemberPage");
		// When the page is reached by going back, the scroll keeps its offset; otherwise it jumps
		// to the first row.
		if(pageInfo.pop){
			scrollHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
		}else{
			scrollHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
		}
	}
	/// <summary>
	/// All three comparers put the larger value first, break ties by larger ap and then by
	/// string.Compare on _id. Example: login 200 against 100 returns -1, so the 200 member is
	/// listed first.
	/// </summary>
	int SortByTime(UnionMember _l,UnionMember _r){
		if (_l.login > _r.login) {
			return -1;
		}
		if (_l.login < _r.login) {
			return 1;
		}
		if (_l.ap > _r.ap) {
			return -1;
		}
		if (_l.ap < _r.ap) {
			return 1;
		}
		return string.Compare(_l._id,_r._id);
	}

	int SortByContribution(UnionMember _l,UnionMember _r){
		if (_l.weekly.clubPoint > _r.weekly.clubPoint) {
			return -1;
		}
		if (_l.weekly.clubPoint < _r.weekly.clubPoint) {
			return 1;
		}
		if (_l.ap > _r.ap) {
			return -1;
		}
		if (_l.ap < _r.ap) {
			return 1;
		}
		return string.Compare(_l._id,_r._id);
	}

	int SortByChallengeCount(UnionMember _l,UnionMember _r){
		if (_l.weekly.clubRaid > _r.weekly.clubRaid) {
			return -1;
		}
		if (_l.weekly.clubRaid < _r.weekly.clubRaid) {
			return 1;
		}
		if (_l.ap > _r.ap) {
			return -1;
		}
		if (_l.ap < _r.ap) {
			return 1;
		}
		return string.Compare(_l._id,_r._id);
	}
}
