/*
 * Carries one sprite's hit-point change between peers as pipe-separated text. One constructor
 * parses the text and the other builds the message from local combat values. GetMsg writes the
 * fields back in the order the parser reads them: type, id, change, final hp, attack state,
 * attacker, skill flag, then optional force y and z. DoLogic hands the change to the core engine's
 * HpChange, with the force rebuilt as a vector.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmHpChange : IDriveMsg 
{
    private ObscuredInt m_id;
    private ObscuredInt m_change;
    private ObscuredInt m_final; //最终的血量
    private AttackState m_attack_state;
    private ObscuredInt m_attacker;
    private ObscuredFloat m_force_y = 0;
    private ObscuredFloat m_force_z = 0;
	
	private ObscuredBool m_skill = false;

    public DmHpChange(string _msg)
    {
        m_type = DriveMsgType.HP_CHANGE;
        string[] temp_str = _msg.Split('|');
        m_id = int.Parse(temp_str[1]);
        m_change = int.Parse(temp_str[2]);
        m_final = int.Parse(temp_str[3]);
        m_attack_state = (AttackState)int.Parse(temp_str[4]);
        m_attacker = int.Parse(temp_str[5]);
		
		m_skill = int.Parse(temp_str[6]) == 1;
        // The two force fields are present only when GetMsg wrote them, so a seven-field message
        // leaves both forces at zero.
        if (temp_str.Length > 7)
        {
            m_force_y = R3SkillUtiliy.GetFloatFromStr(temp_str[7]);
            m_force_z = R3SkillUtiliy.GetFloatFromStr(temp_str[8]);
        }
    }

    public DmHpChange(int _id, int _change, int _final, AttackState _as, int _attacker, Vector3 _force, CoreEngine _ce,bool _skill)
    {
        m_type = DriveMsgType.HP_CHANGE;
        m_id = _id;
        m_change = _change;
        m_final = _final;
        m_attack_state = _as;
        m_attacker = _attacker;
        // Forces are rounded to one decimal by formatting and parsing back, so the sender keeps
        // the same values the peer will read; for example 2.46 becomes 2.5.
        m_force_y = float.Parse(_force.y.ToString("0.0"));
        m_force_z = float.Parse(_force.z.ToString("0.0"));
		m_skill = _skill;
    }

    public override string GetMsg()
    {
		string str = ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + m_change.ToString() + "|" + m_final.ToString() + "|" + ((int)m_attack_state).ToString() + "|" + m_attacker.ToString();
		if (m_skill) str+= "|1";
		else str += "|0";
		// When both forces are zero they are left off the text, and the parsing constructor reads
		// the shorter message back as zeros.
		if (m_force_y == 0 && m_force_z == 0)
            return str;
        else
            return str + "|" + m_force_y.ToString("0.0") + "|" + m_force_z.ToString("0.0");
    }

    public override List<IAction> DoLogic()
    {
        List<IAction> ret = new List<IAction>();
        // An unknown sprite id gives an empty list rather than null, so the change is dropped.
        if (m_core_engine.GetSprite(m_id) == null)
            return ret;

        // Only y and z are sent, so x of the force is always rebuilt as 0 here.
        m_core_engine.HpChange(m_id, m_change, m_final, m_attack_state, m_attacker, ret, new Vector3(0, m_force_y, m_force_z),m_skill,true);
        return ret;
    }

    public override List<IAction> Reback(float _time)
    {
        Debug.LogWarning("DmHpChange Reback!");
        return base.Reback(_time);
    }

}
