/*
 * Holds the player's arena state as a singleton: the daily open and close times, the current
 * season window, per-mode rank and score, and counters copied from the server. Init reads the
 * times from the static config once, and then fills the season window through RefreshSea. Open
 * checks the daily window against server time. Sync and Async both send an info request whose
 * reply goes to OnInfo, which stores the values, may show the tier-up page, and then runs and
 * clears the waiting callbacks.
 */
using UnityEngine;
using GameCore;
using System;
using NetworkFrame;

public class ArenaState : Single<ArenaState> {
	public string fight_room_id;//备战id
	
	public DateTime mBtime = new DateTime();//赛季开始
	public DateTime mEtime = new DateTime();//赛季结束
	public DateTime mOtime = new DateTime();//结算时间
	
	public int b11_rank;
	public int b11_score;
	public int b33_rank;
	public int b33_score;
	public int num;
	public long time;
	public int reward;
	public ArenaType arena_type;
	public int robot_score;
	
	public int OpenH;
	public int OpenM;
	public int OpenS;
	
	public int CloseH;
	public int CloseM;
	public int CloseS;
	
	public bool init;

	public uint LastRoomId;
	
	/// <summary>
	/// Runs only once per instance because of the init flag. Each config value is split on ':' into
	/// hour, minute and second, so a value like "12:30:00" gives 12, 30 and 0. The Open and Close
	/// fields must be set before RefreshSea, because the season bounds are built from the Open
	/// fields.
	/// </summary>
	public void Init() {
		if (!init) {
			var _open_param = StaticDatar.G.m_arenaBase1_dic["arenaOpen"].val.Split(':');
			var _close_param = StaticDatar.G.m_arenaBase1_dic["arenaClose"].val.Split(':');
			Single<ArenaState>.Instance.OpenH = int.Parse(_open_param[0]);
			Single<ArenaState>.Instance.OpenM = int.Parse(_open_param[1]);
			Single<ArenaState>.Instance.OpenS = int.Parse(_open_param[2]);
			
			Single<ArenaState>.Instance.CloseH = int.Parse(_close_param[0]);
			Single<ArenaState>.Instance.CloseM = int.Parse(_close_param[1]);
			Single<ArenaState>.Instance.CloseS = int.Parse(_close_param[2]);
			RefreshSea();
			init = true;
		}
	}
	
	/// <summary>
	/// Takes the first season in the config list whose window holds the current server time. If no
	/// season matches, mBtime, mEtime and mOtime keep their earlier values.
	/// </summary>
	public void RefreshSea() {
		for (var i = 0; i < StaticDatar.G.m_arenaSeason_list.Count; i++) {
			var season = StaticDatar.G.m_arenaSeason_list[i];
			
			int _start_year = ServerTime.Now.Year;
			int _end_year = ServerTime.Now.Year;
			// Handles a season that crosses the new year. With begin month 11 and end month 2, a
			// current month of 12 moves the end into next year, and a current month of 1 moves the
			// start into last year.
			if (season.begin_m > season.end_m) {
				if (ServerTime.Now.Month >= season.begin_m) _end_year ++;
				else _start_year --;
			}
			//赛季开始
			var _stime = new DateTime(_start_year, season.begin_m, season.begin_d, OpenH, OpenM, OpenS);
			//赛季结束
			var _etime = new DateTime(_end_year, season.end_m, season.end_d, OpenH, OpenM, OpenS);
			
			// The window includes its start and excludes its end.
			if (ServerTime.Now >= _stime && ServerTime.Now < _etime) {
				mBtime = _stime;
				mEtime = _etime;
				mOtime = new DateTime(_end_year, season.end_m, season.end_d, CloseH, CloseM, CloseS);
				Debug.Log("赛季ID:" + season.id + " 开始时间" + _stime + " 结算时间" + mOtime + " 结束时间" + _etime);
				break;
			}
		}
	}
	
	/// <summary>
	/// Builds today's open and close instants from the parsed fields and checks now &gt;= open and
	/// now &lt; close. If the close time is not later than the open time, the result is always
	/// false.
	/// </summary>
	public bool Open() {
		Init();
		var _sopen = true;
		var _stime = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day, OpenH, OpenM, OpenS);
		var _etime = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day, CloseH, CloseM, CloseS);
		if (ServerTime.Now >= _stime && ServerTime.Now < _etime) {
			_sopen = true;
		}else {
			_sopen = false;
		}
		return _sopen;
	}
	
	/// <summary>
	/// Walks the rank list from the last entry down to index 0. Each entry whose threshold the
	/// score reaches overwrites the index, so the result is the lowest such index. If no entry
	/// qualifies, the result is the last entry.
	/// </summary>
	public static JDarenaRank GetDuanweiByScore(int _score) {
		var _rank_end = StaticDatar.GetSingle().m_arenaRank_list.Count - 1;
		for (int i = StaticDatar.GetSingle().m_arenaRank_list.Count - 1; i >= 0; i--) {
			JDarenaRank _data = StaticDatar.GetSingle().m_arenaRank_list[i];
			if (_score >= _data.socre) {
				_rank_end = i;
			}
		}
		return StaticDatar.GetSingle().m_arenaRank_list[_rank_end];
	}
	
	public bool data_ditry = true;
	
	private ArenaSyncDel m_del;
	private ArenaSyncDel m_async_del;
	
	/// <summary>
	/// Sync and Async differ only in the command sent and the callback slot they fill. Both replies
	/// arrive at OnInfo.
	/// </summary>
	public void Sync(ArenaSyncDel _del) {
		Debug.Log("Sync");
		m_del = _del;
		var _arg = new NetworkArgument();
		_arg.AddParam("$id", (string)GameInfo.Cookie);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ARENA_INFO, _arg, OnInfo);
	}
	
	public void Async(ArenaSyncDel _del) {
		m_async_del = _del;
		var _arg = new NetworkArgument();
		_arg.AddParam("$id", (string)GameInfo.Cookie);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ARENA_INFO_NONBLOCK, _arg, OnInfo);
	}
	
	/// <summary>
	/// Reads each mode's block only when it is present. After that, num, reward and time are copied
	/// whenever data is non-null.
	/// </summary>
	private void OnInfo(uint id, object msg) {
		var _msg = msg as ArenaMsgInfoRoot;
		if (_msg.data != null) {
			if (_msg.data.B11 != null) {
				Single<ArenaState>.Instance.b11_rank = _msg.data.B11.rank;
				// The server score is divided by 10 and rounded, so 1234 becomes 123.4 and is
				// stored as 123.
				var _sf = _msg.data.B11.score / 10.0f;
				var _oscore = Single<ArenaState>.Instance.b11_score;
				Single<ArenaState>.Instance.b11_score = Mathf.RoundToInt(_sf);
				
				// The tier-up page is shown only when an old score exists (not 0), the score rose,
				// and the rank entries for the old and new scores differ.
				if (_oscore != 0 && _oscore != Single<ArenaState>.Instance.b11_score) {
					var _ol = GetDuanweiByScore(_oscore);
					var _nl = GetDuanweiByScore(Single<ArenaState>.Instance.b11_score);
					if (_oscore < Single<ArenaState>.Instance.b11_score && _ol != _nl) {
						Single<UIHandler>.Instance.ShowPage("DuanWeiUpPage", delegate(GameObject _go) {
							Single<UIHandler>.Instance.GetPage("DuanWeiUpPage").GetComponent<DuanWeiUpPage>().SetInfo(_oscore, Single<ArenaState>.Instance.b11_score);
						});
					}
				}
			}
			if (_msg.data.B33 != null) {
				Single<ArenaState>.Instance.b33_rank = _msg.data.B33.rank;
				var _sf = _msg.data.B33.score / 10.0f;
				var _oscore = Single<ArenaState>.Instance.b33_score;
				Single<ArenaState>.Instance.b33_score = Mathf.RoundToInt(_sf);
				if (_oscore != 0 && _oscore != Single<ArenaState>.Instance.b33_score) {
					var _ol = GetDuanweiByScore(_oscore);
					var _nl = GetDuanweiByScore(Single<ArenaState>.Instance.b33_score);
					if (_oscore < Single<ArenaState>.Instance.b33_score && _ol != _nl) {
						Single<UIHandler>.Instance.ShowPage("DuanWeiUpPage", delegate(GameObject _go) {
							Single<UIHandler>.Instance.GetPage("DuanWeiUpPage").GetComponent<DuanWeiUpPage>().SetInfo(_oscore, Single<ArenaState>.Instance.b33_score);
						});
					}
				}
			}
			Single<ArenaState>.Instance.num = _msg.data.num;
			Single<ArenaState>.Instance.reward = _msg.data.reward;
			Single<ArenaState>.Instance.time = _msg.data.time;
		}
		// The dirty flag is cleared even when the reply has no data. Each callback fires at most
		// once per reply and is set to null after it runs.
		data_ditry = false;
		if (m_del != null) {
			m_del();
			m_del = null;
		}
		if (m_async_del != null) {
			m_async_del();
			m_async_del = null;
		}
	}
}
