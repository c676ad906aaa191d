/*
 * Holds the shared battlefield state. This includes the chosen map and map id, both team scores,
 * tower progress and today's honor. It also provides checks for whether a map is open: TimeOpen
 * tests two daily windows against server time, LvOpen tests the level requirement, and Open
 * combines them. GetMatch picks the level bracket for a given level.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

public class ZhanChangState : Single<ZhanChangState>
{ 
    /// <summary>
    /// 当前选中副本
    /// </summary>
    public int current_fid;
    /// <summary>
    /// 当前选中战场
    /// </summary>
    public JDbattleMap current_map;
    /// <summary>
    /// 左方分数
    /// </summary>
    public int left_score;
    /// <summary>
    /// 右方分数
    /// </summary>
    public int right_score;
    /// <summary>
    /// 当前爬塔战场（楼层）
    /// </summary>
    public int tower_pross;
    public List<int> res_list = new List<int>();
    public int state;
    public int go_state;
    /// <summary>
    /// 今天获得的荣耀
    /// </summary>
    public int day_honor;

    /// <summary>
    /// zhanchang 时间开启 等级
    /// </summary>
    /// <param name="m_data"></param>
    /// <returns></returns>
    public bool Open(JDbattleMap m_data)
    {
        // LvOpen returns true when the level is below the requirement, so Open is true only when a
        // time window is open and the player's level is high enough.
        return TimeOpen(m_data) && !LvOpen(m_data);
    }
    public bool LvOpen(JDbattleMap m_data)
    {
        if (GameInfo.UserInfo.Level < m_data.ulv)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reads time and time2 as pairs of "H:M:S" strings placed on today's server date, with the
    /// start inclusive and the end exclusive. The second window is checked only when the first one
    /// is closed.
    /// </summary>
    public bool TimeOpen(JDbattleMap m_data)
    {
        bool retn = false;
        string[] starttime = m_data.time[0].Split(':');
        string[] endtime = m_data.time[1].Split(':');
        System.DateTime st = new System.DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
            int.Parse(starttime[0]), int.Parse(starttime[1]), int.Parse(starttime[2]));
        System.DateTime et = new System.DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
            int.Parse(endtime[0]), int.Parse(endtime[1]), int.Parse(endtime[2]));
        if (ServerTime.Now >= st && ServerTime.Now < et)
        {
            retn = true;
        }else
        {
            retn = false;
        }

        string[] starttime2 = m_data.time2[0].Split(':');
        string[] endtime2 = m_data.time2[1].Split(':');
        System.DateTime st2 = new System.DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
            int.Parse(starttime2[0]), int.Parse(starttime2[1]), int.Parse(starttime2[2]));
        System.DateTime et2 = new System.DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
            int.Parse(endtime2[0]), int.Parse(endtime2[1]), int.Parse(endtime2[2]));
        if (!retn)
        {
            if (ServerTime.Now >= st2 && ServerTime.Now < et2)
            {
                retn = true;
            }else
            {
                retn = false;
            }
        }
        return retn;
    }
    /// <summary>
    /// Returns the last bracket in list order whose min is at or below _lv, or null if none
    /// matches. For example, with mins 1 and 21, level 25 returns the second bracket.
    /// </summary>
    public JDbattleMatch GetMatch(int _lv)
    {
        JDbattleMatch retn = null;
        // 进入对应段位赛
        for (int i = 0; i < StaticDatar.G.m_battleMatch_list.Count; ++i)
        {
            var _match = StaticDatar.G.m_battleMatch_list[i];
            if (_lv >= _match.min)
            {
                retn = _match;
            }
        }
        return retn;
    }
}
