/*
 * A sync message that moves a sprite toward a position at a fixed speed and can undo that move. It
 * is written as "type|id|x,z|x,z|speed". The position and direction keep only x and z at one
 * decimal, so y arrives as 0. DoLogic stores the pre-move position in m_pos_record, and Reback
 * later restores it before stopping the sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiMove : IDriveMsg
{

    public ObscuredInt m_id;
    public Vector3 m_pos;
    public Vector3 m_dir;
    public ObscuredFloat m_speed;

    public DmAiMove(int _id, Vector3 _cpos, Vector3 _dir, float _speed)
    {
        m_type = DriveMsgType.AI_MOVE;
        m_id = _id;
        // Each component is rounded to two decimals by formatting and reparsing; for example,
        // 3.14159 becomes 3.14.
        _cpos.x = float.Parse(_cpos.x.ToString("0.00"));
        _cpos.y = float.Parse(_cpos.y.ToString("0.00"));
        _cpos.z = float.Parse(_cpos.z.ToString("0.00"));
        _dir.x = float.Parse(_dir.x.ToString("0.00"));
        _dir.y = float.Parse(_dir.y.ToString("0.00"));
        _dir.z = float.Parse(_dir.z.ToString("0.00"));
        m_pos = _cpos;
        m_dir = _dir;
        m_speed = _speed;
    }
    public DmAiMove(string _msg)
    {
        m_type = DriveMsgType.AI_MOVE;
        string[] _txt_list = _msg.Split('|');
        m_id = int.Parse(_txt_list[1]);
        m_pos = R3SkillUtiliy.GetVec3FromStr(_txt_list[2]);
        m_dir = R3SkillUtiliy.GetVec3FromStr(_txt_list[3]);
        // GetMsg writes the speed with two decimals and passes no culture, so the value is read
        // back with GetFloatFromStr.
        m_speed =R3SkillUtiliy.GetFloatFromStr(_txt_list[4]);
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + R3SkillUtiliy.GetStrFromeVec3(m_pos) + "|" + R3SkillUtiliy.GetStrFromeVec3(m_dir) + "|" + (m_speed).ToString("0.00");
    }

    private Vector3 m_pos_record;
    public override List<IAction> DoLogic()
    {
        CoreSprite _target = m_core_engine.GetSprite(m_id);
        if (_target == null)return null;
        // When the sprite cannot move, nothing is recorded or sent and null is returned.
        if (m_core_engine.GetSprite(m_id).CanMove())
        {
            m_pos_record = m_core_engine.GetSprite(m_id).GetPos();
            m_core_engine.GetSprite(m_id).SetStaticSpeedValue(m_speed);
            m_core_engine.GetSprite(m_id).Move(m_pos);
            return IDriveMsg._MakeSingleAction(new RaBeginMove(m_id, m_dir));
        }
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
        Debug.Log("AIMoveBack!");
        CoreSprite _target = m_core_engine.GetSprite(m_id);
        if (_target == null)return null;
        // Restores the position saved by DoLogic and stops the sprite, then reports the failed
        // move as a single RaBeginMoveFail action.
        _target.RebackPos(m_pos_record);
        _target.StopMove();
        RaBeginMoveFail _br = new RaBeginMoveFail(m_id);
        return IDriveMsg._MakeSingleAction(_br);
    }
}
