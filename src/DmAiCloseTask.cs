/*
 * A sync message that closes a task on a sprite, round-tripping as "type|sprite id|task id"
 * through GetMsg and the string constructor.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
///关闭任务协议
/// </summary>
public class DmAiCloseTask : IDriveMsg
{
    public ObscuredInt SpriteId;
    public ObscuredInt CloseTaskId;
    public DmAiCloseTask(int spriteId,int taskId)
    {
        m_type = DriveMsgType.AI_CLOSE_TASK;
        SpriteId = spriteId;
        CloseTaskId = taskId;
    }

    public DmAiCloseTask(string msg)
    {
        m_type = DriveMsgType.AI_CLOSE_TASK;
        string[] _txt_list = msg.Split('|');

        // Field 0 holds the type written by GetMsg, so parsing starts at index 1; a message with
        // fewer than three fields throws.
        SpriteId = int.Parse(_txt_list[1]);
        CloseTaskId = int.Parse(_txt_list[2]);
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + SpriteId.ToString() + "|" + CloseTaskId.ToString();
    }

    public override List<IAction> DoLogic()
    {
        // The close is skipped when the sprite no longer exists.
        if(m_core_engine.GetSprite(SpriteId) == null){return null;}
        CloseTaskAction.CloseTask(SpriteId,CloseTaskId);
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
        return null;
    }
}
