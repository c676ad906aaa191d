/*
 * A sync message tagged AI_BOSS_ALERT that shows a pop-up dialog, written as "type|message id".
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmWarningMsg : IDriveMsg
{
    private ObscuredInt m_msg_id;

    public DmWarningMsg(string _msg)
    {
        m_type = DriveMsgType.AI_BOSS_ALERT;
        string[] _txt_list = _msg.Split('|');
        m_msg_id = int.Parse(_txt_list[1]);
    }

    public DmWarningMsg(int _msg_id)
    {
        m_type = DriveMsgType.AI_BOSS_ALERT;
        m_msg_id = _msg_id;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_msg_id.ToString();
    }

    public override List<IAction> DoLogic()
    {
        // The message id is looked up in the AI dialog table and its dialog text is shown; no
        // actions are returned.
        Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDatar.G.m_AiDialog_dic.GetElement(m_msg_id).dialog, -1f);
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
        return null;
    }
}
