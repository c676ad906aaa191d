/*
 * Defines a drive message that ends a match. It carries the winning side as a bool, an attacker
 * id, both team scores, the elapsed time, a boss-finish hp value and a list of per-sprite
 * FightTongjiInfo entries. GetMsg writes "type|win|attacker|left|right|time|hp|entries", joining
 * the entries with "@", and the string constructor reads the same positions. DoLogic stores the
 * results in FightState and ZhanChangState, keeps stats only for SELF and TEAMMATE sprites, builds
 * a report and then calls RealGameOver.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmGameOver : IDriveMsg {

	ObscuredBool m_win_team;
	ObscuredInt m_attack_id;
	ObscuredInt m_left_score;
	ObscuredInt m_right_score;
    ObscuredInt m_taked_time;
	ObscuredInt  m_boss_finish_hp;

	List<FightTongjiInfo> m_list;

	public DmGameOver(string _msg)
	{
		m_list = new List<FightTongjiInfo>();
		m_type = DriveMsgType.GAME_OVER;

		string[] str = _msg.Split('|');

		// Only the exact text "1" decodes as true, and GetMsg writes either 1 or 0.
		m_win_team = str[1] == "1";
		m_attack_id = int.Parse(str[2]);
		m_left_score = int.Parse(str[3]);
		m_right_score = int.Parse(str[4]);

        m_taked_time = int.Parse(str[5]);
        m_boss_finish_hp = int.Parse(str[6]);

		// An empty entries field still splits into one empty string, so one FightTongjiInfo is
		// built from "".
		string[] str1 = str[7].Split('@');
		for (int i = 0 ;i < str1.Length;++i)
		{
			FightTongjiInfo info = new FightTongjiInfo(str1[i]);
			m_list.Add(info);
		}
	}

	public DmGameOver(bool _win_team, int _attack_id, int _lc, int _rc, List<FightTongjiInfo> _list)
	{
		m_type = DriveMsgType.GAME_OVER;
		m_win_team = _win_team;
		m_attack_id = _attack_id;
		m_left_score = _lc;
		m_right_score = _rc;
		m_list = _list;

		// Elapsed time and boss hp are taken from the current FightState, not from parameters.
		m_taked_time = Single<FightState>.Instance.UsedTime;
		m_boss_finish_hp = Single<FightState>.Instance.BossFinishHp;
	}

	public override string GetMsg()
	{
		string str = string.Empty;
		for (int i = 0; i < m_list.Count;++i )
		{
			str += m_list[i].ToMsg();
			if (i < m_list.Count - 1)
			{
				str += "@";
			}
		}
		// The win flag is prepended last so that it lands right after the type. For example, win,
		// attacker 5, scores 3 and 1, time 120, hp 0 and entry strings A and B give
		// "type|1|5|3|1|120|0|A@B".
		str = m_attack_id + "|"
			+ m_left_score + "|"
			+ m_right_score + "|"
			+ m_taked_time + "|"
			+ m_boss_finish_hp + "|"
			+ str;

		if ((bool)m_win_team)
		{
			str = "1|" + str;
		}
		else
		{
			str = "0|" + str;
		}

		return ((int)m_type).ToString() + "|" + str;
	}

	public override List<IAction> DoLogic()
	{
        UnityEngine.Debug.Log(UnityEngine.Time.time + "DmGameOver DoLogic");
		// The stats list is replaced, not added to. Because GetSprite's result is used without a
		// null check, every entry id has to resolve to a sprite.
		Single<FightState>.Instance.tongji_list = new List<FightTongjiInfo>();

		for (int i = 0; i < m_list.Count; i++)
		{
			if (m_core_engine.GetSprite(m_list[i].id).GetRawInfo().m_type == SpriteType.SELF
				|| m_core_engine.GetSprite(m_list[i].id).GetRawInfo().m_type == SpriteType.TEAMMATE)
			{
				Single<FightState>.Instance.tongji_list.Add(m_list[i]);
			}
		}

		Single<ZhanChangState>.Instance.left_score = m_left_score;
		Single<ZhanChangState>.Instance.right_score = m_right_score;

        // The received time overrides both the time board and FightState before the report is
        // built, so the report and RealGameOver see the sender's values.
        God.GetSingle().GetEngine().Clienter.GetFightPage().m_time_board.ResetTakedTime(m_taked_time);
        Single<FightState>.Instance.UsedTime = m_taked_time;
        Single<FightState>.Instance.BossFinishHp = m_boss_finish_hp;
        Single<FightState>.Instance.FightReport = FightReport.MakeReport(m_core_engine);



		List<IAction> list = new List<IAction>();
		m_core_engine.RealGameOver(m_win_team, m_attack_id, list);

		return list;
	}

	public override List<IAction> Reback(float _time)
	{
		return base.Reback(_time);
	}

	public override bool MasterDo()
	{
		return true;
	}

	public override bool MustRecSend()
	{
		return true;
	}
}
