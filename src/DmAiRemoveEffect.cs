/*
 * A sync message that removes an effect from a sprite, written as "type|sprite id|effect id" and
 * parsed back from fields 1 and 2.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiRemoveEffect:IDriveMsg{
    private ObscuredInt m_id;
    private ObscuredInt m_effect_id;
    public DmAiRemoveEffect(string _msg)
    {
        m_type = DriveMsgType.AI_REMOVE_EFFECT;
        string[] _txt_list = _msg.Split('|');
        m_id = int.Parse(_txt_list[1]);
        m_effect_id = int.Parse(_txt_list[2]);
    }

    public DmAiRemoveEffect(int _id,int _effect_id)
    {
        m_type = DriveMsgType.AI_REMOVE_EFFECT;
        m_id = _id;
        m_effect_id = _effect_id;
    }
    
    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + m_effect_id.ToString();
    }

    public override List<IAction> DoLogic()
    {
        List<IAction> runList = new List<IAction>();
        CoreSprite _target = m_core_engine.GetSprite(m_id);

        // RemoveEffect appends the actions it produces to runList, and the list is returned even
        // when nothing was added.
        RemoveEffectAction.RemoveEffect(_target, m_effect_id, runList);
        
        return runList;
    }
}
