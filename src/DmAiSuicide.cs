/*
 * A sync message that makes a sprite kill itself, carrying only the sprite id as "type|id".
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiSuicide : IDriveMsg
{
    public ObscuredInt m_id;
    public DmAiSuicide(string _msg)
    {
        m_type = DriveMsgType.AI_SUICIDE;
        string[] _txt_list = _msg.Split('|');
        m_id = int.Parse(_txt_list[1]);
    }
    public DmAiSuicide(int _id)
    {
        m_type = DriveMsgType.AI_SUICIDE;
        m_id = _id;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_id.ToString();
    }

    public override List<IAction> DoLogic()
    {
        List<IAction> runList = new List<IAction>();
        CoreSprite _target = m_core_engine.GetSprite(m_id);
        // A missing sprite gives null instead of an empty list.
        if (_target == null) return null;
        // Suicide appends the actions it produces to runList, which becomes the result.
        SuicideAction.Suicide(_target, runList);
        return runList;
    }

    public override List<IAction> Reback(float _time)
    {
        return null;
    }
}
