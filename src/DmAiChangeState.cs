/*
 * A sync message that switches a sprite to another state, written as "type|sprite id|state id" and
 * parsed back by the string constructor from fields 1 and 2.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiChangeState : IDriveMsg
{
    public ObscuredInt SpriteId;
    private ObscuredInt StateId;
    public DmAiChangeState(string msg)
    {
        m_type = DriveMsgType.AI_CHANGE_STATE;
        string[] _txt_list = msg.Split('|');

        SpriteId = int.Parse(_txt_list[1]);
        StateId = int.Parse(_txt_list[2]);
    }

    public DmAiChangeState(int spriteId,int stateId)
    {
        m_type = DriveMsgType.AI_CHANGE_STATE;
        SpriteId = spriteId;
        StateId = stateId;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + SpriteId.ToString() + "|" + StateId.ToString();
    }

    public override List<IAction> DoLogic()
    {
        // There is no sprite lookup here; the ids go straight to ChangeState and no actions are
        // returned.
        ChangeStateAction.ChangeState(SpriteId,StateId);
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
        return null;
    }
}
