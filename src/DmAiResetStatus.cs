/*
 * A sync message that puts a sprite into a given state and clears its buffer, written as
 * "type|sprite id|state id".
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiResetStatus : IDriveMsg
{
    public ObscuredInt SpriteId;
    public ObscuredInt StateId;
    public DmAiResetStatus(string msg)
    {
        m_type = DriveMsgType.AI_RESET_STATUS;
        string[] _txt_list = msg.Split('|');
        
        SpriteId = int.Parse(_txt_list[1]);
        StateId = int.Parse(_txt_list[2]);
    }

    public DmAiResetStatus(int spriteId, int stateId)
    {
        m_type = DriveMsgType.AI_RESET_STATUS;
        SpriteId = spriteId;
        StateId = stateId;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + SpriteId.ToString() + "|" + StateId.ToString();
    }

    public override List<IAction> DoLogic()
    {
        List<IAction> runList = new List<IAction>();
        // The state change runs by id before the sprite is looked up, so it is attempted even when
        // the sprite is gone.
        ChangeStateAction.ChangeState(SpriteId, StateId);

        CoreSprite _target = m_core_engine.GetSprite(SpriteId);

        // Clearing the buffer needs the sprite itself; any actions it produces go into runList.
        if (_target != null)
        {
            _target.ClearBuffer(runList);
        }

        return runList;
    }

    public override List<IAction> Reback(float _time)
    {
        return null;
    }
}
