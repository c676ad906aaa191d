/*
 * Detail screen for one capture point in the club point battle. It shows the point's name, map and
 * rewards, either the owning club or the challenge controls, and the club ranking for that point.
 * It also lets the player queue for a match or claim the owner's daily reward. RefreshView sets
 * the point id from the page argument and sends two requests: arena data, whose reply drives
 * RefreshTime, and the ranking, whose reply builds a top-ten list. OnMatch reconnects to the PvP
 * queue server, and CreateConnectDel sends the queue request.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using System.Linq;
using ElnoDor;
using NetworkFrame;

public class UnionPointMatchPage : View {
	
	/// <summary>
	/// Bound in Awake by UIComponentAttribute.InitComponents, found by the given name.
	/// </summary>
	[UIComponent("4DecoraterFrameUnit", UIComponentAttribute.E_KeyType.Name, true)]
	GameObject bgObj;

	/// <summary>
	/// Set when a match attempt starts and cleared on refresh or on a failed connect, so repeated
	/// taps send only one queue request.
	/// </summary>
	bool m_msg_lock = false;

	/// <summary>
	/// Cap on ranking rows shown; it also limits how far gaps in the ranking are filled.
	/// </summary>
	int MaxSortNumber = 10;

	public UILabel title;

	public UITexture sltTex;

	public GameObject TimeNode;
	
	public UILabel timeTip;
	
	public UILabel timeVal;

	public UILabel winCount;

	public UnionPointRankNode selfNode;

	public ScrollViewHelper viewHelper;

	public GameObject challengeBtn;

	public GameObject OwnerNode;

	public UITexture unionicon;

	public GameObject NotOwneNode;

	public UIButton ReceiveBtn;

	public GameObject tipInfo;

	public ScrollViewHelper rankViewHelper;
	public UILabel clubName;
	public UILabel tip;
	public UILabel slefTip;
	public UILabel scoreVal;

	public GameObject coolDownNode;
	public UILabel cooldownTime;
	UIButton mChallengeBtn;
	public GameObject BtnEff;

	public UILabel attrDebuff;

	public GameObject ownerTip;
	public UILabel ownerTipLable;

	void Awake(){
		UIComponentAttribute.InitComponents(this.gameObject, this);
		tip.enabled = false;
		mChallengeBtn = challengeBtn.GetComponent<UIButton>();
	}

	public override void RefreshView() {
		// With an empty argument the point id already stored in UnionInfo is kept.
		if (!string.IsNullOrEmpty(this.arg)) {
			Single<UnionInfo>.Instance.PointGKID = int.Parse(this.arg);
		}

		Single<UnionInfo>.Instance.ReadNextTime ();
		JDUnionPoint point = StaticDatar.GetSingle ().m_UnionPoint_dic.GetElement (Single<UnionInfo>.Instance.PointGKID);

		scoreVal.text =  point.maxPoint.ToString();

		title.text = point.name;
		title.gradientTop = Utility.GetQualityColor ((Utility.QualityColor)point.qlv);

		Single<ResourceLoad.TextureHandler>.Instance.LoadClubSMap(point.s_map, (Texture2D texture) => {
			sltTex.mainTexture = texture;
		});

		List<ItemModel> items = BasicHelper.UnfoldItemModelList (point.item);

		viewHelper.Init (items);

		World.GetSingle().SwitchToWorld(true);
		World.GetSingle().Play("GH_judian", null, true, true);
		Single<FightState>.Instance.currentFightType = FightType.CLUB_POINT;
		// Each refresh unlocks matching again.
		m_msg_lock = false;
		SyncData();

		//请求公会战排名
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)GameInfo.Cookie);
		arg.AddParam ("point",Single<UnionInfo>.Instance.PointGKID);
		arg.AddParam ("start",0);
		// Asks for ranks 0 to 20, but OnResponse keeps only MaxSortNumber rows.
		arg.AddParam ("end",20);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_ARENA_SORT, arg, OnResponse);


		string date = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarRewardTime").val;
		// Time left until the configured reward time, shown in the owner tip.
		ownerTipLable.text =Localization.Get("receiveTimeRemain",Utility.GetRemainTime(Single<ServerTime>.Instance.StringToDateTime(date)));
	}

	void SyncData(){
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)GameInfo.Cookie);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_ARENA_DATA, arg, OnDataResponse);
	}
	
	void OnDataResponse(uint id, object msg){
		ClubArenaDataMsg data = msg as ClubArenaDataMsg;
		Single<UnionInfo>.Instance.clubPointData = data.data;
		// Cancels the running countdown so only one RefreshTime chain follows the new data.
		Single<TimerMgr>.Instance.Remove("UnionPointMatchTime");
		RefreshTime ();
		winCount.text = Single<UnionInfo>.Instance.clubPointData.data.streak.ToString ();

		if(Single<UnionInfo>.Instance.clubPointData.data.streak <= StaticDatar.GetSingle().m_UnionPointAtt_list.Count){
			attrDebuff.text = StaticDatar.GetSingle().m_UnionPointAtt_dic.GetElement(Single<UnionInfo>.Instance.clubPointData.data.streak).weak/100 + "%";
		}else{
			attrDebuff.text = StaticDatar.GetSingle().m_UnionPointAtt_list[StaticDatar.GetSingle().m_UnionPointAtt_list.Count-1].weak/100+"%";
		}
	}

	public void OnReceive(){
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)GameInfo.Cookie);
		arg.AddParam ("id",Single<UnionInfo>.Instance.PointGKID);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_ARENA_DAY_AWARD, arg, OnSuc);
	}

	void OnSuc(uint id, object msg){
		NetMsg data = msg as NetMsg;
		GameInfo.SyncUserDataAndShow(data.cache);
		GameInfo.UserInfo.record.clubArenaReward[Single<UnionInfo>.Instance.PointGKID.ToString ()] = 1;
	}

	void RefreshTime(){

		JDUnionPoint point = StaticDatar.GetSingle ().m_UnionPoint_dic.GetElement (Single<UnionInfo>.Instance.PointGKID);

		// A log entry for this point means some club holds it; the else branch handles an unheld
		// point.
		if(Single<UnionInfo>.Instance.clubPointData.log.ContainsKey(Single<UnionInfo>.Instance.PointGKID.ToString())){
			OwnerNode.SetActive(true);

			string imageName = Single<UnionInfo>.Instance.clubPointData.log [Single<UnionInfo>.Instance.PointGKID.ToString ()].icon;

			Single<ResourceLoad.TextureHandler>.Instance.LoadTalentIcon(StaticDatar.GetSingle().m_NTalent_dic.GetElement(imageName).icon, (Texture2D texture)=>{
				unionicon.enabled = true;
				unionicon.mainTexture = texture;
			});
			
			TimeNode.SetActive(false);
			
			clubName.text = Single<UnionInfo>.Instance.clubPointData.log[Single<UnionInfo>.Instance.PointGKID.ToString()].name;

			Single<ResourceLoad.TextureHandler>.Instance.LoadClubPoint(Single<UnionInfo>.Instance.clubPointData.log[Single<UnionInfo>.Instance.PointGKID.ToString()].icon, (Texture2D texture) =>{
				unionicon.mainTexture = texture;
			});


			// The player's club owns the point: the receive button is enabled only when no reward
			// is recorded for it, and during the lock time the button is hidden and the owner tip
			// is shown instead.
			if(Single<UnionInfo>.Instance.isOwnerPoint(point.id.ToString())){
				if(GameInfo.UserInfo.record.clubArenaReward.ContainsKey(point.id.ToString())){
					tipInfo.SetActive(false);
					Utility.SetBtnState(ReceiveBtn, false);
				}else{
					tipInfo.SetActive(true);
					Utility.SetBtnState(ReceiveBtn, true);
				}
				NotOwneNode.SetActive(false);
				challengeBtn.SetActive(false);
				ReceiveBtn.gameObject.SetActive(!Single<UnionInfo>.Instance.isReceiveLockTime);
				ownerTip.SetActive(Single<UnionInfo>.Instance.isReceiveLockTime);
			}else{
				NotOwneNode.SetActive(true);
				challengeBtn.SetActive(false);
				ReceiveBtn.gameObject.SetActive (false);
				ownerTip.SetActive(false);
			}
			coolDownNode.SetActive(false);
		}else{
			ownerTip.SetActive(false);
			ReceiveBtn.gameObject.SetActive (false);
			OwnerNode.SetActive(false);
			// The point is unheld and the event is open, so the challenge button is shown along
			// with any cooldown.
			if(Single<UnionInfo>.Instance.isClubPointOpen){
				TimeNode.SetActive(true);
				challengeBtn.SetActive(true);
				// Seconds until the player may challenge again; while above zero the button is
				// disabled and the remaining seconds are shown.
				int waitTime = Single<UnionInfo>.Instance.NextTimeWaits;
				if(waitTime>0){
					Utility.SetBtnState(mChallengeBtn, false);
					coolDownNode.SetActive(true);
					cooldownTime.text = waitTime+"s";
					BtnEff.SetActive(false);
				}else{
					Utility.SetBtnState(mChallengeBtn, true);
					coolDownNode.SetActive(false);
					BtnEff.SetActive(true);
				}

				NotOwneNode.SetActive(false);

				System.TimeSpan stime = Single<ServerTime>.Instance.Countdown(Single<UnionInfo>.Instance.ClubPointEndTime);
				timeVal.text = stime.ToStringHour();
				// Keeps ticking while the event has time left or a cooldown is running; when both
				// reach zero the loop stops.
				if(stime>System.TimeSpan.Zero || waitTime>0){
					Single<TimerMgr>.Instance.Wait("UnionPointMatchTime", 1, () => {
						if(gameObject.activeInHierarchy) RefreshTime();
					});
				}
			}else{
				TimeNode.SetActive(false);
				challengeBtn.SetActive(false);
				NotOwneNode.SetActive(true);
				coolDownNode.SetActive(false);
				// While the event is closed, the view is re-checked every second so it switches
				// when the event opens.
				Single<TimerMgr>.Instance.Wait("UnionPointMatchTime", 1, () => {
					if(gameObject.activeInHierarchy) RefreshTime();
				});

			}
		}

	}





	/// <summary>
	/// Hides every state-specific node until data arrives, so the previous point's state is not
	/// left on screen.
	/// </summary>
	void OnEnable(){
		ReceiveBtn.gameObject.SetActive (false);
		OwnerNode.SetActive (false);
		TimeNode.SetActive (false);
		challengeBtn.SetActive (false);
		NotOwneNode.SetActive (false);

		coolDownNode.SetActive (false);
	}


	/// <summary>
	/// Orders rows by ascending sort (rank) and breaks ties by the string form of the club id.
	/// </summary>
	int _comp(ClubPointRowData _l, ClubPointRowData _r){
		if (_l.sort > _r.sort) {
			return 1;
		}
		if (_l.sort < _r.sort) {
			return -1;
		}
		return string.Compare (_l._id.ToString(), _r._id.ToString ());
	}
	void OnResponse(uint id, object msg){
		ClubArenaSortMsg data = msg as ClubArenaSortMsg;
		ClubPointRowData selfPoint = null;
		if(data.data!=null){
			// Highest rank index among the rows; together with MaxSortNumber it limits gap
			// filling.
			int maxNumber = 0;
			for(int i =0 ; i<data.data.rows.Count; i++){
				// Picks out the player's own club row while scanning.
				if(data.data.rows[i]._id == GameInfo.UserInfo.club.id){
					selfPoint = data.data.rows[i];
				}
				if(data.data.rows[i].sort>maxNumber){
					maxNumber = data.data.rows[i].sort;
				}
			}
			maxNumber = System.Math.Min(maxNumber, MaxSortNumber);
			if(maxNumber>0){
				data.data.rows.Sort(_comp);
				// After sorting, position i should hold rank i; where it does not, a placeholder
				// row with score 0 is inserted. Example: ranks 0 and 2 with maxNumber 2 get a
				// placeholder at 1, giving 0, 1, 2.
				for(int i =0; i<= maxNumber; i++){
					if(i>=MaxSortNumber){
						break;
					}
					if(data.data.rows[i].sort!=i){
						ClubPointRowData lastData = new ClubPointRowData();
						lastData.sort = i;
						lastData.name = Localization.Get("clubover");
						lastData.val = 0;
						data.data.rows.Insert(i, lastData);
					}
				}
			}
			// The own row is taken before padding and trimming, so it still shows when the club
			// ranks beyond the visible list.
			if(selfPoint!=null){
				selfNode.Go.SetActive(true);
				selfNode.SetInfo(selfPoint);

				slefTip.enabled = false;
			}else{
				slefTip.enabled = true;
				selfNode.Go.SetActive(false);
			}

			// Removes rows from the end until at most MaxSortNumber are left.
			for(int i = data.data.rows.Count-1; i>=MaxSortNumber; i--){
				data.data.rows.RemoveAt(i);
			}

			rankViewHelper.Init<ClubPointRowData>(data.data.rows);
			rankViewHelper.SetIndex(0);
			tip.enabled = false;
		}else{
			selfNode.Go.SetActive(false);
			rankViewHelper.Data.Clear();
			rankViewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
			tip.enabled = true;
			slefTip.enabled = false;
		}
	}

	public void OnMatch()
	{
		// The fight type is set before the entry check, which is passed the same type.
		Single<FightState>.Instance.currentFightType = FightType.CLUB_POINT;
		if (!FightState.CanEnterMulFight(FightType.CLUB_POINT)) {
			return;
		}
		
		// The lock stays set after a successful connect, so further taps do nothing until
		// RefreshView clears it.
		if(m_msg_lock)return;
		m_msg_lock = true;
		// The current socket is closed, then attributes are synced, and only then does the
		// connection to the queue server open.
		SockertMgr.GetSingle().Close();
		Single<GameInfo>.Instance.SyncAttInfo(() => {
			SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pvp_queue, CreateConnectDel, false);
		});
	}

	public void OnClose(){
		Single<UIHandler>.Instance.ShowLastPage ();
	}

	void CreateConnectDel(bool _suc){
		if(_suc) {
			Single<FightState>.Instance.QueType = QueueType.CUOHE;
			Player player = new Player();
			player.playerid = Single<SelectServerState>.Instance.CurUID;
			player.name = GameInfo.Name;
			player.lv = (uint)GameInfo.UserInfo.Level;
			player.zhiye = (uint)GameInfo.UserInfo.Occupation;
			Message_SINGLE_QUEUE_REQ req = new Message_SINGLE_QUEUE_REQ();
			req.player = player;
			req.clubid = (uint)GameInfo.UserInfo.club.id;
			// The queue request carries the club id and this point's id.
			req.gkid = (uint)Single<UnionInfo>.Instance.PointGKID;
			SockertMgr.GetSingle().Send(SocketMsgType.SINGLE_QUEUE_REQ, req);
		}else{
			// A failed connect releases the lock so the player can try again.
			Single<UIHandler>.Instance.ShowPopView("Socket Connect Error!", -1);
			m_msg_lock = false;
		}
	}
	
	public override void ShowLastPage() {
		// Back closes the page only when CheckBack on the frame object allows it.
		if (CheckBack(bgObj)) {
			OnClose();
		}
	}
}
