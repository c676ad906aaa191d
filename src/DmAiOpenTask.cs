/*
 * A sync message that opens a task on a sprite, round-tripping as "type|sprite id|task id" through
 * GetMsg and the string constructor.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
///启动任务协议
/// </summary>
public class DmAiOpenTask : IDriveMsg
{
    public ObscuredInt SpriteId;
    public ObscuredInt OpenTaskId;
    public DmAiOpenTask(int spriteId,int taskId)
    {
        m_type = DriveMsgType.AI_OPEN_TASK;
        SpriteId = spriteId;
        OpenTaskId = taskId;
    }

    public DmAiOpenTask(string msg)
    {
        m_type = DriveMsgType.AI_OPEN_TASK;
        string[] _txt_list = msg.Split('|');

        // Index 0 holds the type, so the ids come from fields 1 and 2.
        SpriteId = int.Parse(_txt_list[1]);
        OpenTaskId = int.Parse(_txt_list[2]);
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + SpriteId.ToString() + "|" + OpenTaskId.ToString();
    }

    public override List<IAction> DoLogic()
    {
        // Nothing is opened when the sprite no longer exists, and no actions are ever returned.
        if(m_core_engine.GetSprite(SpriteId) == null){return null;}
        OpenTaskAction.OpenTask(SpriteId,OpenTaskId);
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
        return null;
    }
}
