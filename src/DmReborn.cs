/*
 * Carries a sprite id and a revive count. The message round-trips as type, id and count. Only
 * non-master clients apply it in DoLogic, by reviving the sprite and then setting its count.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmReborn : IDriveMsg 
{
    private ObscuredInt m_id;
    private ObscuredInt m_reborn_num;

    public DmReborn(string _msg) 
    {
        m_type = DriveMsgType.REBORN;
        string[] temp_str = _msg.Split('|');
        m_id = int.Parse(temp_str[1]);
        m_reborn_num = int.Parse(temp_str[2]);
    }

    public DmReborn(int _id,int _reborn_num) 
    {
        m_type = DriveMsgType.REBORN;
        m_id = _id;
        m_reborn_num = _reborn_num;
    }

    public override string GetMsg() 
    {
        string ret =  ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + m_reborn_num.ToString();
        return ret;
    }

    public override List<IAction> DoLogic() 
    {
        List<IAction> ret = new List<IAction>();
		// The master ignores this message, and only the other clients revive the sprite.
		if(!Single<FightState>.Instance.isMaster)
		{
	        if (m_core_engine.GetSprite(m_id) != null)
			{
	            m_core_engine.GetSprite(m_id).Reborn(ret, true);
				// SetRebornNum runs after Reborn, so the count from the message is the value left
				// in place.
				m_core_engine.GetSprite(m_id).SetRebornNum(m_reborn_num);
			}
		}
        return ret;
    }

    public override List<IAction> Reback(float _time){
        Debug.LogWarning("DmReborn Reback!");
        return base.Reback(_time);
    }
}
