/*
 * A sync message that makes a sprite say a message, written as "type|sprite id|message id" and
 * parsed back from fields 1 and 2.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiTalk : IDriveMsg
{
    private ObscuredInt m_id;
    private ObscuredInt m_msg_id;

    public DmAiTalk(string _msg)
    {
        m_type = DriveMsgType.AI_TALK;
        string[] _txt_list = _msg.Split('|');
        m_id = int.Parse(_txt_list[1]);
        m_msg_id = int.Parse(_txt_list[2]);
    }

    public DmAiTalk(int _id, int _msg_id)
    {
        m_type = DriveMsgType.AI_TALK;
        m_id = _id;
        m_msg_id = _msg_id;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + m_msg_id.ToString();
    }

    public override List<IAction> DoLogic()
    {
        CoreSprite _target = m_core_engine.GetSprite(m_id);
        if (_target == null)
        {
            return null;
        }
        // Talk runs only for an existing sprite and returns no actions, so DoLogic gives null in
        // both branches.
        TalkAction.Talk(_target, m_msg_id);
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
        return null;
    }
}
