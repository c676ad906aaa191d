/*
 * Main screen of the club point battle. It shows the capture points with the club holding each
 * one, the club's win streak and matching debuff, the player's score, and a countdown to the
 * event's end or next start. RefreshView starts RefreshTime, which reschedules itself every
 * second, and then fetches arena data. Each reply redraws the points and, while the event is open,
 * schedules another fetch 30 seconds later. Both loops stop once the page's object is inactive.
 * CanReceive chooses which award button is shown, and OnReceive claims the highest tier that has
 * been reached.
 */
using UnityEngine;
using GameCore;
using ElnoDor;
using System.Collections.Generic;
using NetworkFrame;

public class UnionPointFightPage : View {
	
	void Awake(){
		Single<UIHandler>.Instance.CreateUnit ("Menubar", typeof(Menubar), transform, 1, Components);
		// The template unit stays hidden; visible point units are copies of it placed under root.
		point.Go.SetActive (false);
	}
	
	public PointUnit point;
	
	public Transform root;
	
	public UILabel TimeVal;
	
	public GameObject TimeNode;
	
	public UILabel winCcountLabel;
	
	public UILabel selfScore;
	
	public UILabel timeTip;
	
	public UILabel timeVal;

	public GameObject WinNode;

	public GameObject receiveAward;
	public GameObject preivewAward;

	public UILabel timeTitle;
		
	private bool lastState;
	
	/// <summary>
	/// Pool of instantiated point units, reused across replies and grown as needed.
	/// </summary>
	List<PointUnit> points = new List<PointUnit>();

	public UILabel AttrDebuff;

	public override void RefreshView() {
		// Cancels a pending sync from an earlier refresh before a new fetch is started.
		Single<TimerMgr>.Instance.Remove("UnionPointSync");
		RefreshTime ();
		
		TimeNode.SetActive (true);
		World.GetSingle().SwitchToWorld(true);
		World.GetSingle().Play("GH_judian", null, true, true);
		SyncData ();
	}

	void SyncData(){
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)GameInfo.Cookie);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_ARENA_DATA, arg, OnResponse);
	}

	void OnResponse(uint id, object msg){
		ClubArenaDataMsg data = msg as ClubArenaDataMsg;
		Single<UnionInfo>.Instance.clubPointData = data.data;
		winCcountLabel.text = Single<UnionInfo>.Instance.clubPointData.data.streak.ToString ();
		// Streaks up to the table size look up the debuff by streak value; longer streaks use the
		// last table entry. The weak value is divided by 100 and shown as a percentage.
		if(Single<UnionInfo>.Instance.clubPointData.data.streak <= StaticDatar.GetSingle().m_UnionPointAtt_list.Count){
			AttrDebuff.text = StaticDatar.GetSingle().m_UnionPointAtt_dic.GetElement(Single<UnionInfo>.Instance.clubPointData.data.streak).weak/100 + "%";
		}else{
			AttrDebuff.text = StaticDatar.GetSingle().m_UnionPointAtt_list[StaticDatar.GetSingle().m_UnionPointAtt_list.Count-1].weak/100+"%";
		}
		int i = 0;
		// Reuses pooled units by index and instantiates a new one only when there are more points
		// than units; the while loop below hides any leftover units.
		for(;i<StaticDatar.GetSingle().m_UnionPoint_dic.Count;i++){
			JDUnionPoint point = StaticDatar.GetSingle().m_UnionPoint_dic.ElementAt(i);
			if(i>=points.Count){
				GameObject obj = Single<UIHandler>.Instance.Instantiate(this.point.Go,root) as GameObject;
				points.Add(obj.GetComponent<PointUnit>());
			}
			points[i].Go.SetActive(true);
			// The log is keyed by point id as a string and holds the club that owns the point; a
			// point with no entry is shown with an empty name.
			if(Single<UnionInfo>.Instance.clubPointData.log.ContainsKey(point.id.ToString())){
				points[i].SetInfo(point,Single<UnionInfo>.Instance.clubPointData.log[point.id.ToString()].name);
			}else{
				points[i].SetInfo(point, string.Empty);
			}
		}
		while(i < points.Count){
			points[i].Go.SetActive(false);
			i++;
		}
		if(CanReceive){
			receiveAward.SetActive(true);
			preivewAward.SetActive(false);
		}else{
			receiveAward.SetActive(false);
			preivewAward.SetActive(true);
		}
		selfScore.text = Single<UnionInfo>.Instance.clubPointData.data.point.ToString();
		
		if(Single<UnionInfo>.Instance.isClubPointOpen){
			// Polls every 30 seconds only while the event is open; the callback skips the sync
			// once the page is inactive, which ends the chain.
			Single<TimerMgr>.Instance.Wait("UnionPointSync", 30, ()=>{
				if(gameObject.activeInHierarchy){
					SyncData();
				}
			});
		}
	}

	/// <summary>
	/// True when the event is open and its just-opened flag is still set, when a reward can be
	/// claimed, or, outside the lock time, when the club owns a point whose reward is not yet in
	/// the player's clubArenaReward record.
	/// </summary>
	public static bool ShowNotification(){
		string tip = string.Empty;
		if (Single<UnionInfo>.Instance.notificationClubPointOpen && Single<UnionInfo>.Instance.isClubPointOpen) {
			tip = "!";
		} else if(CanReceive) {
			tip = "!";
		} else if (!Single<UnionInfo>.Instance.isReceiveLockTime){
			for(int i=0; i<StaticDatar.GetSingle().m_UnionPoint_dic.Count;i++){
				JDUnionPoint point = StaticDatar.GetSingle().m_UnionPoint_list[i];
				if(Single<UnionInfo>.Instance.isOwnerPoint(point.id.ToString()) && !GameInfo.UserInfo.record.clubArenaReward.ContainsKey(point.id.ToString())){
					tip = "!";
					break;
				}
			}
		}
		return tip == "!";
	}

	public static bool CanReceive{
		get{
			// Claimable only outside lock time, with arena data loaded, with the reward flag at 0,
			// and with a score at least the id of the first award entry, which acts as the lowest
			// threshold.
			return !Single<UnionInfo>.Instance.isReceiveLockTime && Single<UnionInfo>.Instance.clubPointData!=null && Single<UnionInfo>.Instance.clubPointData.data.reward==0 && Single<UnionInfo>.Instance.clubPointData.data.point >= StaticDatar.GetSingle().m_UnionPointAward_dic.ElementAt(0).id;
		}
	}

	public void OnReceive(){
		int id = 0;
		// Walks the tiers in order and keeps the last id not above the score, stopping at the
		// first one above it. Example: tiers 100, 300 and 600 with score 450 give id 300. If the
		// score is below every tier, id stays 0.
		for(int i =0; i<StaticDatar.GetSingle().m_UnionPointAward_dic.Count;i++){
			if(Single<UnionInfo>.Instance.clubPointData.data.point >= StaticDatar.GetSingle().m_UnionPointAward_list[i].id){
				id = StaticDatar.GetSingle().m_UnionPointAward_list[i].id;
			}else{
				break;
			}
		}
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)GameInfo.Cookie);
		arg.AddParam ("id",id);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_ARENA_AWARD, arg, OnSuc);
	}
	
	void OnSuc(uint id, object msg){
		NetMsg data = msg as NetMsg;
		GameInfo.SyncUserDataAndShow(data.cache);
		// Marks the reward as taken locally so that CanReceive becomes false without a new fetch.
		Single<UnionInfo>.Instance.clubPointData.data.reward = 1;
		receiveAward.SetActive(false);
		preivewAward.SetActive(true);
	}
	
	void RefreshTime(){
		if(Single<UnionInfo>.Instance.isClubPointOpen){
			if(!WinNode.activeSelf){
				WinNode.SetActive(true);
			}
			// Viewing the page while the event is open clears its just-opened notification flag.
			Single<UnionInfo>.Instance.notificationClubPointOpen = false;
			System.TimeSpan time = Single<ServerTime>.Instance.Countdown(Single<UnionInfo>.Instance.ClubPointEndTime);
			timeTitle.text = Localization.Get("EndTime");
			timeVal.text = time.ToStringHour();
		}else{
			timeTitle.text = Localization.Get("StartTime");
			timeVal.text = Single<UnionInfo>.Instance.GetNextOpenTime();
			if(WinNode.activeSelf){
				WinNode.SetActive(false);
			}
		}
		// Reschedules itself each second; the callback stops the loop once the page is inactive.
		Single<TimerMgr>.Instance.Wait("UnionPointTime", 1, () => {
			if(gameObject.activeInHierarchy){
				RefreshTime();
			}
		});
	}
	
	public void OnHelp(){
		GuidePage.ShowGuide(33);
	}

	public void OnBonous(){
		Single<UIHandler>.Instance.ShowPage ("UnionPointAwardPage");
	}
}
