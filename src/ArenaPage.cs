/*
 * Drives the arena screen: it loads arena state, shows score, rank, tier, stars and open hours for
 * the current mode, and fetches the top of the ranking list. It also counts stored reward chests
 * from the last grant time and runs a countdown in Update. RefreshView must run first, because it
 * syncs ArenaState when that state is dirty and then calls Refresh, which calls RefreshAwardUI.
 * The match buttons share m_msg_lock, which blocks repeat connects until a connect fails or
 * RefreshView runs again. A socket callback for a three-on-three room only sets m_ditry, and
 * Update opens the room page on a later frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class ArenaPage : View
{
	public UISprite[] 	m_star_list;
	public UILabel 		m_title_label;
	public UIPoolList	mRankListPool = null;
	public UILabel		m_socel_label;
	public UILabel  	m_rank_label;
	public ArenaDuanweiUnit m_duan_wei_unit;
	public UILabel 		m_duanwei_name_label;
	public UILabel		m_award_claim_pro;
	public UILabel		m_award_tiper;
	public UISprite		m_award_back;
	public UILabel 		m_button_label;
	public GameObject 	m_11_root;
	public GameObject 	m_33_root;
	public UILabel		tip;
	public UILabel 		m_open_time_label;
	public GameObject   m_p1_button;
	public GameObject   m_p2_button;
	public GameObject	m_fx_go;
	public UILabel		m_current_num_label;
	public UILabel 		m_award_time_label;
	public GameObject 	m_next_award_root;
	public GameObject	m_box_fx;
	public UILabel 		m_box_max_tiper;

	/// <summary>
	/// CLAIM makes ClaimB send a claim request, and NORMAL makes it open the reward preview;
	/// RefreshAwardUI chooses between them from ArenaState.Instance.reward.
	/// </summary>
	private AwardState 	m_state = AwardState.NORMAL;
	Menubar menuBar;
	/// <summary>
	/// Set by CreateConnect33Del on a successful connect; Update clears it and opens RoomPage, so
	/// the page change happens in the frame loop and not in the connect callback.
	/// </summary>
	bool				m_ditry 					= false;
	/// <summary>
	/// Set by RoomB and PipeiB before they connect, and cleared on connect failure or in
	/// RefreshView.
	/// </summary>
	bool				m_msg_lock					= false;
	ArenaType			m_mode;

	DateTime			m_next_award_time;
	/// <summary>
	/// Update runs the countdown only while this is true, and it is false once the chest count
	/// reaches the cap.
	/// </summary>
	bool				m_has_next 					= false;

	int					m_current_rank 				= 0;
	int					m_current_score 			= 0;
	/// <summary>
	/// Local clock time at which the single-queue request was sent.
	/// </summary>
	DateTime			m_time_record;

	enum AwardState
	{
		NORMAL,
		CLAIM,
		FINISH,
	}

	List<ArenaUniInfo> 	m_unit_list 				= new List<ArenaUniInfo>();

	void Awake()
	{
		menuBar = UIHandler.Instance.CreateUnit("Menubar",typeof(Menubar),transform,1,Components) as Menubar;
		UIHandler.Instance.AddControl("ArenaPage", "TopBar", 4, (go) =>{
			TopBar bar = go.GetComponent<TopBar>();
			int[] showColumn = {ResourceItemId.Store, ResourceItemId.Golds};
			bar.SetResourceType(showColumn);
		});
	}

	public void OnGuide()
	{
		GuidePage.ShowGuide(25);
	}


	/// <summary>
	/// Sorts ranking rows by ascending order, so a row with order 3 comes before one with order 5;
	/// equal orders return 0, and their relative order after List.Sort is not fixed.
	/// </summary>
	static int _compass(ArenaUniInfo _left,ArenaUniInfo _right)
	{
		if(_left.order < _right.order)
			return -1;
		else if(_left.order > _right.order)
			return 1;
		else
			return 0;
	}

	void Start()
	{
		
	}
	

	void RoomPageFinishDel(GameObject _go)
	{
		// Called once RoomPage is shown, and creates the room with argument 0.
		_go.GetComponent<RoomPage>().CreateRoom(0);
	}

	void Update ()
	{
		if(m_ditry)
		{
				m_ditry = false;
				UIHandler.Instance.ShowPage("RoomPage", RoomPageFinishDel);
		}

		if(m_has_next)
		{
			// Measured against server time, the same clock used to compute m_next_award_time.
			TimeSpan ts = m_next_award_time - ServerTime.Now;
			if(ts.TotalSeconds >= 0)
			{
				m_award_time_label.text = Utility.num_to_str2(ts.Hours) + ":" + Utility.num_to_str2(ts.Minutes) + ":" + Utility.num_to_str2(ts.Seconds); 
			}
			else
			{
				m_award_time_label.text = "--:--:--";
			}

			// At zero, RefreshAwardUI recounts the chests and moves m_next_award_time forward by
			// whole intervals.
			if(ts.TotalSeconds <= 0)
			{
				RefreshAwardUI();
			}
		}
	}

	/// <summary>
	/// Reads the mode from ArenaState and picks the 1v1 or 3v3 rank and score. It fills the score,
	/// rank, tier, stars and tip, refreshes the award UI, requests the rank list, and finally
	/// enables or greys the match button by the open hours.
	/// </summary>
	void Refresh()
	{
		ArenaState.Instance.Init();
		m_mode = ArenaState.Instance.arena_type;
		base.RefreshView();

		switch(m_mode)
		{
		    case ArenaType.A1V1:
				m_title_label.text = StaticDataMgr.GetStr("JinJiChang11");
				m_11_root.SetActive(true);
				m_33_root.SetActive(false);
				m_current_rank = ArenaState.Instance.b11_rank;
				m_current_score = ArenaState.Instance.b11_score;
				FightState.Instance.currentFightType = FightType.ARENA;
		        break;
		    case ArenaType.A3V3:
				m_title_label.text = StaticDataMgr.GetStr("JinJiChang33");
				m_11_root.SetActive(false);
				m_33_root.SetActive(true);
				m_current_rank = ArenaState.Instance.b33_rank;
				m_current_score = ArenaState.Instance.b33_score;
				FightState.Instance.currentFightType = FightType.ARENA3;
		        break;
		}

		menuBar.SetBack(UIHandler.Instance.ShowLastPage);

		JDarenaRank rank = null;
		m_socel_label.text = m_current_score.ToString();

		// A rank of 0 means unranked and is shown as "-".
		if(m_current_rank > 0)
		{
			m_rank_label.text = m_current_rank.ToString();
		}
		else
		{
			m_rank_label.text = "-";
		}
		m_duan_wei_unit.SetScore(m_current_score);

		rank = ArenaState.GetDuanweiByScore(m_current_score);
		m_duanwei_name_label.text = rank.name;

		// Shows the first rank.star sprites; for example, star 2 with five sprites shows two and
		// hides three.
		for(int  i = 0; i < m_star_list.Length ; i++)
		{
			if(i < rank.star)
			{
				m_star_list[i].enabled = true;
			}
			else
			{
				m_star_list[i].enabled = false ;
			}
		}

		if(m_current_rank == 0)
		{
			tip.text = Utility.BlueColor(Localization.Get("FightGetRank")) ;
		}
		else
		{
			// Tier id 1 gets no next-tier score. For any other tier, the gap is the score of tier
			// id-1 minus the current score; for example, 1200 - 1050 = 150.
			if(rank.id == 1)
			{
				tip.text = Utility.BlueColor(Localization.Get("currentdan",Utility.OrangeColor(rank.name))) ;
			}
			else
			{
				int leftscore = StaticDatar.GetSingle().m_arenaRank_dic.GetElement(rank.id-1).socre - m_current_score;
				tip.text = Utility.BlueColor(Localization.Get("nextLevelScore", " " + (Utility.RedColor(leftscore.ToString())))) ;
			}
		}

		RefreshAwardUI();

		NetworkFrame.NetworkArgument data = new NetworkFrame.NetworkArgument();
		data.AddParam("$id",(string)GameInfo.Cookie);

		// The key chooses the 1v1 or 3v3 board, and start 0 with end 20 asks for the first slice
		// of it.
		switch(m_mode)
		{
		case ArenaType.A1V1:
			data.AddParam("key","arena1");
			break;
		case ArenaType.A3V3:
			data.AddParam("key","arena3");
			break;
		}

		data.AddParam("$id",(string)GameInfo.Cookie);
		data.AddParam("start","0");
		data.AddParam("end","20");

		NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_RANK,data,OnRankListResponse);


		bool bEnable = true;
		// Both bounds are built on today's server date, so the window is compared as times of day.
		DateTime dStart = new DateTime(ServerTime.Now.Year,ServerTime.Now.Month,ServerTime.Now.Day,ArenaState.Instance.OpenH,ArenaState.Instance.OpenM, ArenaState.Instance.OpenS);
		DateTime dEnd  = new DateTime(ServerTime.Now.Year,ServerTime.Now.Month,ServerTime.Now.Day,ArenaState.Instance.CloseH,ArenaState.Instance.CloseM,ArenaState.Instance.CloseS);
		string strCiri = string.Empty;

		// A start later than the end means the window crosses midnight. With 20:00–02:00, it is
		// open at 21:00 or 01:00 and shut at 12:00, and the label uses the next-day format for the
		// close time. The end is inclusive here but exclusive in the same-day branch.
		if(dStart > dEnd)
		{
			if(ServerTime.Now >= dStart)
				bEnable = true;
			else if(ServerTime.Now <= dEnd)
				bEnable = true;
			else bEnable = false;

			strCiri = Localization.Get("CiRiFormat", Utility.FormatIndex2(ArenaState.Instance.CloseH) + ":" + Utility.FormatIndex2(ArenaState.Instance.CloseM));
		}
		else
		{
			if(ServerTime.Now >= dStart && ServerTime.Now < dEnd)
				bEnable = true;
			else bEnable = false;

			strCiri = Utility.FormatIndex2(ArenaState.Instance.CloseH) + ":" + Utility.FormatIndex2(ArenaState.Instance.CloseM);
		}


		m_open_time_label.text = Utility.FormatIndex2(ArenaState.Instance.OpenH) + ":" + Utility.FormatIndex2(ArenaState.Instance.OpenM) + " - " + strCiri;

		if(bEnable) // 开启
		{
			// Only the current mode's button is changed; the other mode's button keeps its
			// previous state.
			switch(m_mode)
			{
			case ArenaType.A1V1:
				m_p1_button.GetComponent<BoxCollider>().enabled = true;
				Utility.SetColor(m_p1_button.transform,Color.white,true);
				break;
			case ArenaType.A3V3:
				m_p2_button.GetComponent<BoxCollider>().enabled = true;
				Utility.SetColor(m_p2_button.transform,Color.white,true);
				break;
			}

			m_fx_go.SetActive(true);

		}
		else//关闭
		{
			switch(m_mode)
			{
			case ArenaType.A1V1:
				m_p1_button.GetComponent<BoxCollider>().enabled = false;
				Utility.SetColor(m_p1_button.transform,Color.gray,true);
				break;
			case ArenaType.A3V3:
				m_p2_button.GetComponent<BoxCollider>().enabled = false;
				Utility.SetColor(m_p2_button.transform,Color.gray,true);
				break;
			}

			m_fx_go.SetActive(false);
		}
	}



	/// <summary>
	/// The chest count is num plus the whole intervals since ArenaState.time, capped at
	/// arenaRewardMax and never below the reward count. For example, with a 2 h interval, 5 h
	/// elapsed and num 1, the count is 1 + 2 = 3.
	/// </summary>
	void RefreshAwardUI()
	{
		int maxseconds = StaticDatar.G.m_arenaBase_dic["arenaRewardMax"].val;
		// arenaRewardTime is in hours and is turned into milliseconds here.
		int interval = StaticDatar.G.m_arenaBase_dic["arenaRewardTime"].val * 3600 * 1000;

		DateTime lastTime = ServerTime.Instance.FromMillSecond( ArenaState.Instance.time);
		long ts_delta = (long)(ServerTime.Now - lastTime).TotalMilliseconds;
		// Integer division already drops any partial interval before FloorToInt.
		int current = Mathf.Min(ArenaState.Instance.num + Mathf.FloorToInt(ts_delta / interval), maxseconds);
		current = Mathf.Max(current,ArenaState.Instance.reward);

		if(current >= maxseconds)
		{
			m_next_award_root.SetActive(false);
			m_has_next = false;
			m_box_max_tiper.enabled = true;
		}
		else
		{
			m_next_award_root.SetActive(true);
			m_has_next = true;
			m_box_max_tiper.enabled = false;
		}

		m_current_num_label.text = current.ToString();

		// Starts one interval after the last grant and steps forward until it is in the future,
		// taking at most arenaRewardMax steps. For example, with last 10:00, a 2 h interval and
		// now 15:30, it steps 12:00, 14:00, 16:00, so the countdown shows 00:30:00.
		m_next_award_time = lastTime.AddMilliseconds(interval);
		
		TimeSpan ts = m_next_award_time  - ServerTime.Now;
		int protect_count = 0;
		while(ts.TotalSeconds < 0)
		{
			m_next_award_time = m_next_award_time.AddMilliseconds(interval);

			protect_count ++ ;
			ts = m_next_award_time - ServerTime.Now;

			if(protect_count >= maxseconds)
			{
				break;
			}
		}

		if(ts.TotalSeconds >= 0)
		{
			m_award_time_label.text = Utility.num_to_str2(ts.Hours) + ":" + Utility.num_to_str2(ts.Minutes) + ":" + Utility.num_to_str2(ts.Seconds); 
		}
		else
		{
			m_award_time_label.text = "--:--:--";
		}

		// Any unclaimed reward puts the page in CLAIM state and shows the box effect.
		if(ArenaState.Instance.reward > 0)
		{
			m_state = AwardState.CLAIM;
			m_award_tiper.enabled = true;
			m_award_tiper.text = StaticDataMgr.GetStr("ArenaClaimTiper");
			m_box_fx.SetActive(true);
		}
		else
		{
			m_state = AwardState.NORMAL;
			m_award_tiper.enabled = false;
			m_box_fx.SetActive(false);
		}

	}

	/// <summary>
	/// Releases the match lock and sets the camera and background. If ArenaState is dirty, Refresh
	/// runs only after the sync finishes.
	/// </summary>
	public override void RefreshView()
	{
		m_msg_lock = false;
		MainCamera.GetSingle().ClearCameraAnim();
		MainCamera.GetSingle().SetInfo(null, CameraMode.JJC, null, true);
		BGSetting.Instance.SetBG("jjcbg", true, true);
		World.GetSingle().SetMainCity(false);

		if( ArenaState.Instance.data_ditry == true)
		{
			ArenaState.Instance.Sync(Refresh);
		}
		else
		{
			Refresh();
		}
	}

	/// <summary>
	/// In CLAIM state, sends the claim request 311002. Otherwise it shows the item group with id
	/// dailyReward as a preview.
	/// </summary>
	public void ClaimB()
	{
		if(m_state == AwardState.CLAIM)
		{
			NetworkFrame.NetworkArgument data = new NetworkFrame.NetworkArgument();
			data.AddParam("$id",(string)GameInfo.Cookie);
			NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ARENA_REWARD,data,OnAwardResponse);
		}
		else
		{
			Debug.Log("ClaimB Preview");
			int id = StaticDatar.GetSingle().m_arenaBase_dic.GetElement("dailyReward").val;

			UIHandler.Instance.ShowPage("ItemGroupInfoPage",(go) =>{
				ItemGroupInfoPage page = go.GetComponent<ItemGroupInfoPage>();
				page.SetInfo(id, Localization.Get("preview"),Localization.Get("rebadomSome"),5);
			});
		}
	}

	void OnAwardResponse(uint id, object msg)
	{
		NetMsg rsp = msg as NetMsg;
		// Applies the returned user data first, then resyncs the arena state and rebuilds the page
		// with the new reward count.
		GameInfo.SyncUserDataAndShow(rsp.cache);

		ArenaState.Instance.Sync(Refresh);
	}

	void OnRankListResponse(uint id, object msg)
	{
		ChallengersMsg rsp = msg as ChallengersMsg;

		// Cleared first, so a reply with null data leaves an empty list. The pool is then reset to
		// the top.
		m_unit_list.Clear();

		if(rsp.data != null)
		{
			for(int i = 0; i < rsp.data.rows.Count ; i++)
			{
				ArenaUniInfo unit = new ArenaUniInfo(this,rsp.data.rows[i]);
				m_unit_list.Add(unit);
			}
		}
		m_unit_list.Sort(_compass);

		mRankListPool.Initialize(m_unit_list,UIPoolList.E_ScrollOption.ResetToZero);		
	}

	/// <summary>
	/// Closes any open socket before connecting to the pvp queue server; CreateConnect33Del handles
	/// the result.
	/// </summary>
	public void RoomB()
	{
		if(!FightState.CanEnterMulFight(FightType.ARENA3))
			return;
		
		if(m_msg_lock)
			return;


		m_msg_lock = true;
		SockertMgr.GetSingle().Close();
		SockertMgr.GetSingle().TryConnect(SelectServerState.Instance.CurServer.pvp_queue,CreateConnect33Del);
	}

	public void PipeiB()
	{
		if(!FightState.CanEnterMulFight(FightType.ARENA))
			return;

		if(m_msg_lock)
			return;
		m_msg_lock = true;

		SockertMgr.GetSingle().Close();

		// Attributes are synced before the choice. A score at or below pvp_robot_rank_low with
		// pvp_robot_time above 0 opens CuoHePage directly with no socket. That branch leaves
		// m_msg_lock set until the next RefreshView.
		GameInfo.Instance.SyncAttInfo(()=>{
			if(ArenaState.Instance.b11_score <= GameInfo.UserInfo.pvp_robot_rank_low && GameInfo.UserInfo.pvp_robot_time > 0)
			{
				FightState.Instance.currentFightType = FightType.ARENA;
				UIHandler.Instance.ShowPage("CuoHePage");
				UIHandler.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
			}
			else
			{
				SockertMgr.GetSingle().TryConnect(SelectServerState.Instance.CurServer.pvp_queue,CreateConnectDel);
			}
		});
	}

	public void QuitSingleQue()
	{
		GameInfo.Instance.SyncAttInfo(()=>{
			// Sends the quit request only after the attribute sync finishes.
			SockertMgr.GetSingle().Send(SocketMsgType.SINGLE_QUIT_REQ);
		});
	}

	void CuoHePageDel(GameObject _go)
	{
		// Both modes call SetInfo(true) the same way.
		switch(ArenaState.Instance.arena_type)
		{
		    case ArenaType.A1V1:
				UIHandler.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
		        break;
		    case ArenaType.A3V3:
				UIHandler.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
		        break;
		}
	}

	void CreateConnect33Del(bool _suc)
	{
		if(_suc)
		{
			// Success only flags m_ditry; Update opens RoomPage on a later frame. Failure shows a
			// popup and releases the lock so the player can try again.
			FightState.Instance.QueType = QueueType.NORMAL;
			m_ditry = true;
		}
		else
		{
			UIHandler.Instance.ShowPopView("Socket Connect Error!", -1f);
			m_msg_lock = false;
		}
	}

	void CreateConnectDel(bool _suc)
	{
		if(_suc)
		{
			// Marks the queue as CUOHE, then sends SINGLE_QUEUE_REQ with the player's id, name,
			// level and occupation.
			FightState.Instance.QueType = QueueType.CUOHE;

			ElnoDor.Player player = new ElnoDor.Player();
			player.playerid = SelectServerState.Instance.CurUID;
			player.name = GameInfo.Name;
			player.lv = (uint)GameInfo.UserInfo.Level;
			player.zhiye = (uint)(int)GameInfo.UserInfo.Occupation;

			ElnoDor.Message_SINGLE_QUEUE_REQ msg = new ElnoDor.Message_SINGLE_QUEUE_REQ();
			msg.player = player;
			SockertMgr.GetSingle().Send(SocketMsgType.SINGLE_QUEUE_REQ,msg);
			m_time_record = DateTime.Now;
		}
		else
		{
			UIHandler.Instance.ShowPopView("Socket Connect Error!", -1f);
			m_msg_lock = false;
		}
	}

	public void OnShop()
	{
		// Opens the shop with argument 2 passed inside the page name after "&".
		UIHandler.Instance.ShowPage(string.Format("ShopPage&{0}", 2.ToString()));
	}

	public void OnAwardInfo()
	{
		UIHandler.Instance.ShowPage("ArenaAwardInfoPage");
	}

	void OnDisable()
	{
		// Hides the background set in RefreshView when the page is disabled.
		BGSetting.Instance.HideBG();
	}
}
