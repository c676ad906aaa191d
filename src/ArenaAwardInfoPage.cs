/*
 * Shows the arena award tables in four tabs: DAY, WEEK and SEASON for DuanWei rewards, and PAIMING
 * for rank rewards. RefreshView writes the player's current rank and DuanWei from ArenaState for
 * the active arena type, then calls RefreshUI. The tab handlers change m_type and call RefreshUI.
 * RefreshUI rebuilds one of two row lists from static tables and hands it to a UIPoolList. Those
 * rows are drawn by ArenaAwardDuanWeiUnit or ArenaAwardPaiMingUnit. Every frame, Update counts
 * down against ArenaState's season times.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using ResourceLoad;
using System;

/// <summary>
/// Row data for one DuanWei award line: display text, sprite name, up to two reward groups, and
/// whether it is the player's current DuanWei.
/// </summary>
public class ArenaAwardDuanWeiInfo
{
	public string m_name;
	public string m_sname;
	public ItemGroupInfo m_ig1;
	public ItemGroupInfo m_ig2;
	public bool m_self;
	
	public ArenaAwardDuanWeiInfo(string _name, string _sname, List<ItemGroupInfo> _list, bool _self)
	{
		m_name = _name;
		m_sname = _sname;
		// Only the first two groups are used. A group whose key is 0 or less is treated as absent
		// and its field stays null, which hides it in the unit. For example, [{key 0},{key 5}]
		// leaves m_ig1 null and sets m_ig2 to the second group.
		if ((_list.Count > 0) && (_list[0].key > 0))
		{
			m_ig1 = _list[0];
		}
		if ((_list.Count > 1) && (_list[1].key > 0))
		{
			m_ig2 = _list[1];
		}
		m_self = _self;
	}
}

/// <summary>
/// Pooled row that draws an ArenaAwardDuanWeiInfo.
/// </summary>
public class ArenaAwardDuanWeiUnit : UIPoolListNode 
{
	public UISprite m_frame;
	public UISprite m_xunzhang;
	public UILabel m_name;
	public UISprite m_res1_sprite;
	public UISprite m_res2_sprite;
	public UILabel m_res1_label;
	public UILabel m_res2_label;
	
	private void Awake()
	{
		UIComponentAttribute.InitComponents(gameObject, this);
		// This blue is overwritten by Refresh each time the row is bound.
		m_frame.color = ColorHelper.LineBlueColor;
	}
	
	public ArenaAwardDuanWeiInfo Data
	{
		get { return m_data as ArenaAwardDuanWeiInfo; }
	}
	
	public override void Refresh()
	{
		// The player's own row is green and all other rows are light blue.
		if (Data.m_self)
		{
			m_frame.color = ColorHelper.LineGreenColor;
		}
		else
		{
			m_frame.color = ColorHelper.LineLightBlueColor;
		}
		m_xunzhang.spriteName = Data.m_sname;
		m_name.text = Data.m_name;
		if (Data.m_ig1 != null)
		{
			// The sprite name is the item key as text, so key 1001 gives the sprite "1001".
			m_res1_sprite.spriteName = Data.m_ig1.key.ToString();
			m_res1_label.text = Data.m_ig1.num.ToString();
			bool b = true;
			m_res1_sprite.enabled = b;
			m_res1_label.enabled = b;
		}
		else
		{
			bool b = false;
			m_res1_sprite.enabled = b;
			m_res1_label.enabled = b;
		}
		if (Data.m_ig2 != null)
		{
			m_res2_sprite.spriteName = Data.m_ig2.key.ToString();
			m_res2_label.text = Data.m_ig2.num.ToString();
			bool b = true;
			m_res2_sprite.enabled = b;
			m_res2_label.enabled = b;
		}
		else
		{
			bool b = false;
			m_res2_sprite.enabled = b;
			m_res2_label.enabled = b;
		}
		// base.Refresh runs after the row is drawn.
		base.Refresh();
	}
}

public class ArenaAwardInfoPage : View
{
	public GameObject m_time_root;
	public UILabel m_time_label;
	public UILabel m_season_tiper;

	public GameObject m_paiming_root;
	public UILabel m_head_tiper;

	public UIButton[] m_type_sprite_list;

	public GameObject remain_time_unit;

	public GameObject m_duanwei_unit;
	public GameObject m_paiming_unit;
	
	public UILabel m_current_rank_label;
	public UILabel m_current_duanwei_label;
	public UISprite m_current_duanwei_sprite;
	
	/// <summary>
	/// DAY, WEEK and SEASON (0 to 2) match the _type argument of InitDuanWeiAward. Each value is
	/// also the index of its button in m_type_sprite_list.
	/// </summary>
	public enum ArenaAwardType : int
	{
		DAY = 0,
		WEEK = 1,
		SEASON = 2,
		PAIMING = 3
	}
	
	/// <summary>
	/// Starts as DAY, the enum default, so the first RefreshView shows daily rewards.
	/// </summary>
	private ArenaAwardType m_type;
	
	private List<ArenaAwardDuanWeiInfo> m_current_duanwei_list = new List<ArenaAwardDuanWeiInfo>();
	private List<ArenaAwardPaiMingInfo> m_current_paiming_list = new List<ArenaAwardPaiMingInfo>();
	
	public UIPoolList m_time_award_list;
	public UIPoolList m_paiming_award_list;
	
	public override bool FullScreen
	{
		get { return false; }
	}

	void Update()
	{
		// While the current time is at or past mEtime, RefreshSea is called on every frame that
		// the condition holds.
		if (ServerTime.Now >= Single<ArenaState>.Instance.mEtime)
		{
			Single<ArenaState>.Instance.RefreshSea();
		}
		
		if (ServerTime.Now >= Single<ArenaState>.Instance.mEtime)
		{
			Single<ArenaState>.Instance.RefreshSea();
		}
		
		// timeol counts down to mEtime and timeol2 to mOtime. If mOtime is a day or more away, the
		// whole days of timeol are shown. Past mOtime, h:m:s to mEtime is shown. Within the last
		// day before mOtime, h:m:s to mOtime is shown. For example, 30 hours before mOtime gives
		// timeol2.Days of 1, so the first branch runs.
		TimeSpan timeol = Single<ArenaState>.Instance.mEtime - ServerTime.Now;
        TimeSpan timeol2 = Single<ArenaState>.Instance.mOtime - ServerTime.Now;
        if(timeol2.Days >= 1)
        {
            m_season_tiper.text = StaticDataMgr.GetStr("SaiJiShenYu");
            m_time_label.text = StaticDataMgr.GetStr("ArgTian", timeol.Days);
            
        }
        else if (ServerTime.Now > Single<ArenaState>.Instance.mOtime)
        {
            m_season_tiper.text = StaticDataMgr.GetStr("XiaSaiJiKaiQi");
            m_time_label.text = Utility.FormatIndex2(timeol.Hours) + ":" + Utility.FormatIndex2(timeol.Minutes) + ":" + Utility.FormatIndex2(timeol.Seconds);
        }
        else
        {
            m_season_tiper.text = StaticDataMgr.GetStr("SaiJiShenYu");
            m_time_label.text = Utility.FormatIndex2(timeol2.Hours) + ":" + Utility.FormatIndex2(timeol2.Minutes) + ":" + Utility.FormatIndex2(timeol2.Seconds);
        }
	}

	public override void RefreshView()
	{
		// For other arena types the score stays 0 and the rank label keeps its old text.
		int _score = 0;
		switch (Single<ArenaState>.Instance.arena_type)
		{
		case ArenaType.A1V1:
            // A rank of 0 or less means unranked and is shown as "-".
            if (Single<ArenaState>.Instance.b11_rank > 0)
            {
                m_current_rank_label.text = Single<ArenaState>.Instance.b11_rank.ToString();
            }
            else
            {
                m_current_rank_label.text = "-";
            }
			_score = Single<ArenaState>.Instance.b11_score;
			break;
			
		case ArenaType.A3V3:
            if (Single<ArenaState>.Instance.b33_rank > 0)
            {
                m_current_rank_label.text = Single<ArenaState>.Instance.b33_rank.ToString();
            }
            else
            {
                m_current_rank_label.text = "-";
            }
			_score = Single<ArenaState>.Instance.b33_score;
			break;
		}
		
		JDarenaRank _info = ArenaState.GetDuanweiByScore(_score);
		m_current_duanwei_label.text = _info.name;
		// The sprite name is "lv0" followed by the DuanWei number, so 3 gives "lv03".
		m_current_duanwei_sprite.spriteName = "lv0" + _info.duanwei;
		RefreshUI();
	}

	/// <summary>
	/// Builds the PAIMING rows from m_arenaWAward_list. Each id is read as the upper bound of a
	/// rank bracket, with ids in ascending order.
	/// </summary>
	private void DebugInitPaiMingAward()
	{
		// 9999 remains as the rank for arena types other than A1V1 and A3V3.
		int rank = 9999;
		switch (Single<ArenaState>.Instance.arena_type)
		{
		case ArenaType.A1V1:
			rank = Single<ArenaState>.Instance.b11_rank;
			break;
			
		case ArenaType.A3V3:
			rank = Single<ArenaState>.Instance.b33_rank;
			break;
		}
		
		m_current_paiming_list.Clear();
		int index = -1;
		if (rank > 0)
		{
			// Scanning backwards and overwriting index leaves the lowest i whose id is at least
			// rank. For ids [1,2,3,10,50] and rank 7, index ends up as 3. For an unranked player,
			// or a rank past the last id, index stays -1 and no row is marked.
			for (int i = StaticDatar.G.m_arenaWAward_list.Count - 1; i >= 0 ; i--)
			{
				JDarenaWAward ja = StaticDatar.G.m_arenaWAward_list[i];
				if (rank <= ja.id)
				{
					index = i;
				}
			}
		}
		
		bool range;
		for (int i = 0; i < StaticDatar.G.m_arenaWAward_list.Count; i++)
		{
			JDarenaWAward ja = StaticDatar.G.m_arenaWAward_list[i];
			List<ItemModel> _list = new List<ItemModel>();
			for (int j = 0; j < ja.item.Count; j++)
			{
				// Items with a key of 0 or less are skipped.
				if (ja.item[j].key > 0)
				{
					ItemModel _im = new ItemModel();
					_im.SetInfo(ja.item[j]);
					_list.Add(_im);
				}
			}
			// A positive title adds one more ItemModel, built from the title id.
			if (ja.title > 0)
			{
				ItemModel _im = new ItemModel(ja.title, string.Empty);
				_list.Add(_im);
			}
			// range is true when the id jumps by more than 1 from the previous entry, which means
			// the row covers several ranks. For example, ids 3 then 10 make the row for 10 a range
			// row. The unit then hides its rank number.
			if (i == 0)
			{
				range = false;
			}
			else if ((StaticDatar.G.m_arenaWAward_list[i].id - StaticDatar.G.m_arenaWAward_list[i - 1].id) == 1)
			{
				range = false;
			}
			else
			{
				range = true;
			}
			// The list position i becomes the row's order, so the unit shows i+1.
			ArenaAwardPaiMingInfo _ii = new ArenaAwardPaiMingInfo(i, ja.des, _list, i == index, range);
			m_current_paiming_list.Add(_ii);
		}
	}

	/// <summary>
	/// Builds one row per m_arenaRank_list entry from dayReward, weekReward or seasonReward, chosen
	/// by _type 0, 1 or 2.
	/// </summary>
	private void InitDuanWeiAward(int _type)
	{
		JDarenaRank _ii = null;
		switch (Single<ArenaState>.Instance.arena_type)
		{
		case ArenaType.A1V1:
			_ii = ArenaState.GetDuanweiByScore(Single<ArenaState>.Instance.b11_score);
			break;

		case ArenaType.A3V3:
			_ii = ArenaState.GetDuanweiByScore(Single<ArenaState>.Instance.b33_score);
			break;
		}
		m_current_duanwei_list.Clear();
		for (int i = 0; i < StaticDatar.G.m_arenaRank_list.Count; i++)
		{
			JDarenaRank ja = StaticDatar.G.m_arenaRank_list[i];
			ArenaAwardDuanWeiInfo ii = null;
			switch (_type)
			{
			case 0:
				// The text looks like name(score plus the "Fen" string). The self flag is a
				// reference comparison with the entry GetDuanweiByScore returned.
				ii = new ArenaAwardDuanWeiInfo(ja.name + "(" + ja.socre.ToString() + StaticDataMgr.GetStr("Fen") + ")", "lv0" + ja.duanwei, ja.dayReward, ja == _ii);
				break;
				
			case 1:
				ii = new ArenaAwardDuanWeiInfo(ja.name + "(" + ja.socre.ToString() + StaticDataMgr.GetStr("Fen") + ")", "lv0" + ja.duanwei, ja.weekReward, ja == _ii);
				break;

			case 2:
				ii = new ArenaAwardDuanWeiInfo(ja.name + "(" + ja.socre.ToString() + StaticDataMgr.GetStr("Fen") + ")", "lv0" + ja.duanwei, ja.seasonReward, ja == _ii);
				break;
			}
			m_current_duanwei_list.Add(ii);
		}
	}
	
	private void RefreshUI()
	{
		for (int i = 0; i < m_type_sprite_list.Length; i++)
		{
			// Every tab button is reset first, and then only the chosen one is highlighted by its
			// enum index.
			Utility.QuickSetButtonTexture(m_type_sprite_list[i], "common_select_bg");
		}
		switch (m_type)
		{
		case ArenaAwardType.DAY:
			m_time_root.SetActive(true);
			m_paiming_root.SetActive(false);
            // The DAY tip text differs for A1V1 and all other arena types.
            if (Single<ArenaState>.Instance.arena_type == ArenaType.A1V1)
            {
                m_head_tiper.text = StaticDataMgr.GetStr("ArenaJiangLiTip1_1");
            }
            else
            {
                m_head_tiper.text = StaticDataMgr.GetStr("ArenaJiangLiTip1_3");
            }
			
			Utility.QuickSetButtonTexture(m_type_sprite_list[0], "login_select");
			remain_time_unit.SetActive(false);

			m_duanwei_unit.SetActive(true);
			m_paiming_unit.SetActive(false);
			
			InitDuanWeiAward(0);
			
			m_time_award_list.Initialize(m_current_duanwei_list);
			
			break;
			
		case ArenaAwardType.WEEK:
			m_time_root.SetActive(true);
			m_paiming_root.SetActive(false);
			
			m_head_tiper.text = StaticDataMgr.GetStr("ArenaJiangLiTip2");
			
			Utility.QuickSetButtonTexture(m_type_sprite_list[1], "login_select");
			remain_time_unit.SetActive(false);

			m_duanwei_unit.SetActive(true);
			m_paiming_unit.SetActive(false);
			
			InitDuanWeiAward(1);
			
			m_time_award_list.Initialize(m_current_duanwei_list);
			
			break;
			
		case ArenaAwardType.SEASON:
			m_time_root.SetActive(true);
			m_paiming_root.SetActive(false);
			
			m_head_tiper.text = StaticDataMgr.GetStr("ArenaJiangLiTip3");
			
			Utility.QuickSetButtonTexture(m_type_sprite_list[2], "login_select");
			// remain_time_unit is shown only on the SEASON and PAIMING tabs.
			remain_time_unit.SetActive(true);

			m_duanwei_unit.SetActive(true);
			m_paiming_unit.SetActive(false);
			
			InitDuanWeiAward(2);
			
			m_time_award_list.Initialize(m_current_duanwei_list);
			
			break;
			
		case ArenaAwardType.PAIMING:
			m_time_root.SetActive(false);
			m_paiming_root.SetActive(true);
			
			m_head_tiper.text = StaticDataMgr.GetStr("ArenaJiangLiTip4");
			
			Utility.QuickSetButtonTexture(m_type_sprite_list[3], "login_select");
			remain_time_unit.SetActive(true);

			m_duanwei_unit.SetActive(false);
			m_paiming_unit.SetActive(true);
			
			// The row list is rebuilt from the static table every time this tab is shown.
			DebugInitPaiMingAward();
			
			m_paiming_award_list.Initialize(m_current_paiming_list);
			
			break;
		}
	}
	
	public void DayB()
	{
		// Selecting the tab that is already active does nothing, so the list is not rebuilt.
		if (m_type != ArenaAwardType.DAY)
		{
			m_type = ArenaAwardType.DAY;
			RefreshUI();
		}
	}
	
	public void WeekB()
	{
		if (m_type != ArenaAwardType.WEEK)
		{
			m_type = ArenaAwardType.WEEK;
			RefreshUI();
		}
	}
	
	public void SeeB()
	{
		if (m_type != ArenaAwardType.SEASON)
		{
			m_type = ArenaAwardType.SEASON;
			RefreshUI();
		}
	}
	
	public void PaiMingB()
	{
		if (m_type != ArenaAwardType.PAIMING)
		{
			m_type = ArenaAwardType.PAIMING;
			RefreshUI();
		}
	}
	
	public void CloseB()
	{
		// Closing returns to the previous page.
		Single<UIHandler>.Instance.ShowLastPage();
	}
}
