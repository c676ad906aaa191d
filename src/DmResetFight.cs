/*
 * Carries a whole-fight snapshot that is used to reset a peer. The snapshot holds the random
 * index, the battlefield scores, tower progress and states, per-sprite reset info, the boss kill
 * count, elapsed time, the ids of dead monsters and the area statuses. The engine constructor
 * reads these from the core engine and state singletons, and the parsing constructor reads them in
 * the order GetMsg writes them. DoLogic applies a snapshot only while the fight is flagged dirty,
 * and it clears that flag first. It then restores sprites, deaths, areas, counters and the random
 * index, and refreshes the fight page.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmResetFight : IDriveMsg 
{
    private FisResetInfo m_fis_info;	
    private ObscuredInt m_index;
    private List<FisArea> m_area_list = new List<FisArea>();
    private List<int> m_dead_list = new List<int>();
    private ObscuredInt m_killed_boss_num;
    private ObscuredInt m_taked_time;

	private ObscuredInt m_left_score;
	private ObscuredInt m_right_score;
	private ObscuredInt m_tower_pross;
	private ObscuredInt m_state;
	private ObscuredInt m_go_state;

    public DmResetFight(string _msg) 
    {
        m_type = DriveMsgType.RESET_FIGHT;
        string[] temp_str = _msg.Split('|');
        // The text order is type, index, left score, right score, tower, state, go state, sprite
        // info, boss kills, time, dead ids joined by '@', then area list joined by '@'.
        m_index = int.Parse(temp_str[1]);
		
		m_left_score = int.Parse(temp_str[2]);
		m_right_score = int.Parse(temp_str[3]);
		m_tower_pross = int.Parse(temp_str[4]);
		m_state = int.Parse(temp_str[5]);
		m_go_state = int.Parse(temp_str[6]);
		
        m_fis_info = new FisResetInfo(temp_str[7]);

		m_killed_boss_num = int.Parse(temp_str[8]);
        m_taked_time = int.Parse(temp_str[9]);
		Debug.Log("m_taked_time:" + m_taked_time);
        string dead_str = temp_str[10];
        string[] dead_str_arr = dead_str.Split('@');
        for (int i = 0; i < dead_str_arr.Length; ++i)
        {
            // Empty pieces are skipped, so an empty dead field (GetMsg writes "" when nothing is
            // dead) gives an empty list.
            if (string.IsNullOrEmpty(dead_str_arr[i]))
                continue;
            int temp_id = int.Parse(dead_str_arr[i]);
            m_dead_list.Add(temp_id);
        }

        // The area field is optional, and a missing or empty field leaves the area list empty.
        if (temp_str.Length > 11)
        {
            string temp_str2 = temp_str[11];
            if (!string.IsNullOrEmpty(temp_str2))
            {
                string[] temp_str_arr = temp_str2.Split('@');
                for (int i = 0; i < temp_str_arr.Length; ++i)
                {
                    FisArea temp = new FisArea(temp_str_arr[i]);
                    m_area_list.Add(temp);
                }
            }
        }
    }

    public DmResetFight(CoreEngine _ce) 
    {
        m_type = DriveMsgType.RESET_FIGHT;
        // The current random index is captured so the receiver's DRandomer can be set to the same
        // point.
        m_index = DRandomer.Single().GetIndex();
        m_fis_info = new FisResetInfo(_ce);
        for (int i = 0; i < _ce.GetSpriteList().Count; ++i)
        {
            CoreSprite temp_core = _ce.GetSpriteList()[i];
            // Only monsters with hp at or below zero are recorded as dead.
            if (temp_core.GetRawInfo().IsMonster() && temp_core.GetHp() <= 0)
            {
                m_dead_list.Add(temp_core.GetID());
            }
        }
        for (int i = 0; i < _ce.Map.area_list.Count; ++i)
        {
            FisArea temp = new FisArea();
            temp.id = _ce.Map.area_list[i].id;
            // The status travels as an int and is cast back to MmArea.Status in DoLogic.
            temp.status = (int)_ce.Map.area_list[i].GetStatus();
            m_area_list.Add(temp);
        }

        m_killed_boss_num = Single<UnderState>.Instance.UnderKillBossNum;

        m_taked_time = Single<FightState>.Instance.UsedTime;
		
		m_left_score = Single<ZhanChangState>.Instance.left_score;
		m_right_score = Single<ZhanChangState>.Instance.right_score;
		m_tower_pross = Single<ZhanChangState>.Instance.tower_pross;
		m_state = Single<ZhanChangState>.Instance.state;
		m_go_state = Single<ZhanChangState>.Instance.go_state;

    }

    public override string GetMsg() 
    {
        string temp_area_list_str = string.Empty;
        for (int i = 0; i < m_area_list.Count; i++)
        {
            temp_area_list_str += m_area_list[i].ToStr();
            // '@' goes only between items, so ids 3 and 7 give "3@7" with no trailing separator.
            if (i < m_area_list.Count - 1)
            {
                temp_area_list_str += "@";
            }
        }
        
        string temp_dead_str_list = string.Empty;
        for (int i = 0; i < m_dead_list.Count; i++)
        {
            temp_dead_str_list += m_dead_list[i];
            if (i < m_dead_list.Count - 1)
            {
                temp_dead_str_list += "@";
            }
        }
		return ((int)m_type).ToString() + "|" + m_index.ToString() + "|" + m_left_score + "|" + m_right_score + "|" + m_tower_pross + "|" + m_state + "|" + m_go_state + "|" + m_fis_info.ToStr() + "|" + m_killed_boss_num + "|" + m_taked_time + "|" + temp_dead_str_list + "|" + temp_area_list_str;
    }

    public override List<IAction> DoLogic() 
    {
        Debug.LogWarning("DmReset!");
        List<IAction> ret = new List<IAction>();
        // The reset applies only when FightDitry is set. Clearing it first means a second reset
        // message is ignored until the flag is set again. An open relink page is finished at this
        // point.
        if (Single<FightState>.Instance.FightDitry)
        {
            Single<FightState>.Instance.FightDitry = false;
            Debug.Log("ResetFight Cur Page:" + Single<UIHandler>.Instance.CurrentPageName);
            if (Single<UIHandler>.Instance.CurrentPageName == "ReLinkPage")
            {
                Single<UIHandler>.Instance.GetCurrentPage().GetComponent<ReLinkPage>().Finish();
            }
        }
        else
            return ret;
        for (int i = 0; i < m_fis_info.coll.Count; i++)
        {
            FisResetBase _fis = m_fis_info.coll[i];
            CoreSprite core = m_core_engine.GetSprite(_fis.id);
            if (core == null)
                continue;
            core.UpdateHp(_fis.hp);
            core.SetPos(_fis.pos);
            core.UpdateMp(_fis.mp);
            core.SetAreaId(_fis.area_id);
            core.SetPathId(_fis.path_id);
            if (core.GetGirlGod() != null)
            {
                core.GetGirlGod().SetCurrentIndex((int)_fis.god_index);
                core.GetGirlGod().SetCD(_fis.god_cd);
            }
            // reborn_tick is scaled by 0.001 and truncated, so 2500 gives 2 and 999 gives 0.
            core.SetReborn((int)(_fis.reborn_tick * 0.001f));
            core.SetRebornNum(_fis.reborn_num);
            RaResetPlayer act = new RaResetPlayer(core.GetID(), _fis.hp);
            ret.Add(act);

            // Any sprite restored with no hp is also reported dead to the map.
            if(core.GetHp() <= 0)
            {
                m_core_engine.Map.SpriteDead(core);
            }
        }

        // The dead list is applied after the sprite info, so these ids end at hp 0 and are dead on
        // the map whatever hp the sprite info gave them.
        for(int i = 0; i < m_dead_list.Count; i++)
        {
            int id = m_dead_list[i];
            CoreSprite core = m_core_engine.GetSprite(id);
            if (core == null)
                continue;
            core.UpdateHp(0);

            RaResetPlayer act = new RaResetPlayer(id, 0);
            ret.Add(act);

            m_core_engine.Map.SpriteDead(core);
        }
        // Areas are matched by list position, not by id, and only up to the shorter list; with 5
        // received and 4 local areas, just the first 4 are synced.
        for (int i = 0; i < m_area_list.Count && i < m_core_engine.Map.area_list.Count; ++i)
        {
            
            m_core_engine.Map.area_list[i].SyncState((MmArea.Status)m_area_list[i].status);

            RaAreaStatusChange act = new RaAreaStatusChange((int)m_area_list[i].id, (MmArea.Status)m_area_list[i].status, false);
            ret.Add(act);
        }
        Single<UnderState>.Instance.UnderKillBossNum = m_killed_boss_num;
        // Restoring the index makes the receiver's DRandomer resume from the sender's index.
        DRandomer.Single().SetIndex(m_index);

        Single<FightState>.Instance.UsedTime = m_taked_time;
		
		Single<ZhanChangState>.Instance.left_score = m_left_score;
		Single<ZhanChangState>.Instance.right_score = m_right_score;
		Single<ZhanChangState>.Instance.tower_pross = m_tower_pross;
		Single<ZhanChangState>.Instance.state = m_state;
		Single<ZhanChangState>.Instance.go_state = m_go_state;
		// ReSetZcInfo runs after the battlefield singleton fields have been written.
		m_core_engine.ReSetZcInfo();
		Debug.LogWarning("Time:" + Single<FightState>.Instance.UsedTime + " " + m_taked_time);
        God.GetSingle().GetEngine().Clienter.GetFightPage().UpdateRes(m_left_score,m_right_score,m_state,m_go_state,m_tower_pross);
        God.GetSingle().GetEngine().Clienter.GetFightPage().m_time_board.ResetTakedTime(m_taked_time);

        return ret;
    }

    public override List<IAction> Reback(float _time){
        Debug.LogWarning("DmReset Reback!");
        return base.Reback(_time);
    }

}
