/*
 * A sync message that rotates a sprite. It carries four integers written as
 * "type|id|right_now|degree|face" and parsed back from fields 1 through 4 in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiRotate : IDriveMsg
{
    
    public ObscuredInt m_id;
    public ObscuredInt m_right_now;
    public ObscuredInt m_degree;
    public ObscuredInt m_face;

    public DmAiRotate(int _id,int _right_now, int _degree, int _face)
    {
        m_type = DriveMsgType.AI_ROTATE;
        m_id = _id;
        m_right_now = _right_now;
        m_degree = _degree;
        m_face = _face;
    }
    public DmAiRotate(string _msg)
    {
        m_type = DriveMsgType.AI_ROTATE;
        string[] _txt_list = _msg.Split('|');
        m_id = int.Parse(_txt_list[1]);
        m_right_now = int.Parse(_txt_list[2]);
        m_degree = int.Parse(_txt_list[3]);
        // The field order must match GetMsg. A missing field throws IndexOutOfRangeException, and
        // a non-numeric one throws FormatException.
        m_face = int.Parse(_txt_list[4]);
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + m_right_now.ToString() + "|" + m_degree.ToString() + "|" + m_face.ToString();
    }

    public override List<IAction> DoLogic()
    {
        if (m_core_engine.GetSprite(m_id) == null) return null;
        // The action list comes from RotationAction unchanged; a missing sprite gives null.
        return RotationAction.Rotation(m_id, m_right_now, m_degree, m_face);
    }
}
