/*
 * Carries a periodic state sync: per-sprite info, the boss kill count, elapsed time and the ids of
 * cleared areas. The engine constructor gathers these, and the parsing constructor reads them in
 * the order GetMsg writes them. Only non-master clients apply the sync in DoLogic. There it
 * corrects hp that differs and marks cleared areas dead, copies the boss count, and resets the
 * time board when the elapsed time has drifted too far.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmSync : IDriveMsg 
{
    private FisInfo m_fis_info;
    private ObscuredBool m_force = false;
    private List<int> m_clear_area_list = new List<int>();
    private ObscuredInt m_kill_boss_num = 0;
    private ObscuredInt m_taked_time;

    public DmSync(string _msg) 
    {
        m_type = DriveMsgType.SYNC;
        string[] temp_str = _msg.Split('|');
        m_fis_info = new FisInfo(temp_str[1]);
        
        m_kill_boss_num = int.Parse(temp_str[2]);
        m_taked_time = int.Parse(temp_str[3]);
        
        // Cleared area ids are joined by '*', and an empty field means none. GetMsg always writes
        // this field, even when it is empty.
        if (!string.IsNullOrEmpty(temp_str[4]))
        {
            string[] temp_str2 = temp_str[4].Split('*');
            for (int i = 0; i < temp_str2.Length; ++i)
            {
                m_clear_area_list.Add(int.Parse(temp_str2[i]));
            }
        }
    }

    public DmSync(CoreEngine _ce) 
    {
        m_type = DriveMsgType.SYNC;
        m_fis_info = new FisInfo(_ce, false);
        
        m_kill_boss_num = Single<UnderState>.Instance.UnderKillBossNum;
       
        for (int i = 0; i < _ce.Map.area_list.Count; ++i)
        {
            // Only areas whose status is DEAD count as cleared.
            if (_ce.Map.area_list[i].GetStatus() == MmArea.Status.DEAD)
                m_clear_area_list.Add(_ce.Map.area_list[i].id);
        }
        
        m_taked_time = Single<FightState>.Instance.UsedTime;
    }

    public override string GetMsg() 
    {
        string temp_str = string.Empty;
        for (int i = 0; i < m_clear_area_list.Count; ++i)
        {
            // '*' goes only between ids, so areas 2 and 5 give "2*5".
            temp_str += m_clear_area_list[i];
            if (i != m_clear_area_list.Count - 1)
                temp_str += "*";
        }
        return ((int)m_type).ToString() + "|" + m_fis_info.ToStr() + "|" + m_kill_boss_num + "|" + m_taked_time + "|" + temp_str;
    }

    public override List<IAction> DoLogic() 
    {
        List<IAction> ret = new List<IAction>();
		
		// The master applies nothing and returns an empty list.
		if(!Single<FightState>.Instance.isMaster)
		{
	        for (int i = 0; i < m_fis_info.coll.Count; ++i)
	        {
	            FisBase _fis = m_fis_info.coll[i];
	            CoreSprite core = m_core_engine.GetSprite(_fis.id);
	            if (core == null)
	                continue;
	
	            // Only sprites whose hp differs produce actions. Each gets an RaHpCheck, and if
	            // the new hp is zero or less it also gets an RaHpChange and a SpriteDead call,
	            // with the sprite as its own attacker. For example, local 30 and synced 0 gives a
	            // change of -30.
	            if (core.GetHp() != _fis.hp)
	            {
	                int change = _fis.hp - core.GetHp();
	                core.UpdateHp(_fis.hp);
	
	                RaHpCheck temp_ch = new RaHpCheck(_fis.id);
	                ret.Add(temp_ch);
	
	                if (core.GetHp() <= 0)
	                {
	                    RaHpChange act = new RaHpChange(core.GetID(), change, AttackState.NORMAL, core.GetID(), Vector3.zero);
	                    ret.Add(act);
	
	                    m_core_engine.SpriteDead(core, core, ret);
	                }
	            }
	        }
	
	
	
	        for (int i = 0; i < m_clear_area_list.Count; ++i)
	        {
	            for (int j = 0; j < m_core_engine.Map.area_list.Count; j++)
	            {
	                // Areas that are already DEAD are skipped, so ChangeState is not run twice for
	                // the same area.
	                if (m_core_engine.Map.area_list[j].id == m_clear_area_list[i] &&
	                    m_core_engine.Map.area_list[j].GetStatus() != MmArea.Status.DEAD)
	                {
	                    m_core_engine.Map.area_list[j].ChangeState(MmArea.Status.DEAD, ret, false);
	                }
	            }
	        }
	        Single<UnderState>.Instance.UnderKillBossNum = m_kill_boss_num;
	        // The time board is reset only when the gap is more than 3; 100 against 104 resets,
	        // but 100 against 102 does not. UsedTime itself is not assigned here.
	        if (Mathf.Abs(Single<FightState>.Instance.UsedTime - m_taked_time) > 3.0f)
	        {
	            God.GetSingle().GetEngine().Clienter.GetFightPage().m_time_board.ResetTakedTime(m_taked_time);
	        }
		}
        return ret;
    }

    public override List<IAction> Reback(float _time){
        Debug.LogWarning("DmSync Reback!");
        return base.Reback(_time);
    }
}
