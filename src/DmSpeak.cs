/*
 * Shows a chat line over a sprite. The text comes from the message, from a localized quick
 * message, or directly from the caller. DoLogic passes the text to TalkAction.Talk for an existing
 * sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmSpeak : IDriveMsg 
{
    private int m_id;
    private string msg;


    public DmSpeak(string _msg) {
        m_type = DriveMsgType.SPEAK;
        // The split is limited to three parts so text containing '|' stays whole; "7|12|hi|there"
        // gives the text "hi|there".
        string[] temp_str = _msg.Split(new char[] { '|' }, 3);
        m_id = int.Parse(temp_str[1]);
        msg = temp_str[2];
        Debug.Log("DmSpeak msg:" + msg);

    }

    public DmSpeak(int _id, int _msg_id) {
        m_type = DriveMsgType.SPEAK;
        m_id = _id;
        // When there is a focused target that is still alive, the quick message is used with
        // "[target]" replaced by the bracketed target name. Otherwise the title variant is used;
        // for example id 3 looks up "QuickMsg3" or "QuickMsgTitle3".
        if(Single<FightState>.Instance.CurrentFocus != null 
            && Single<FightState>.Instance.CurrentFocus.GetCore().GetHp() > 0)
        {
            msg = Localization.Get("QuickMsg" + _msg_id)
              .Replace("[target]", "[" + Single<FightState>.Instance.CurrentFocus.GetRawInfo().GetName() + "]");
        }
        else
        {
            msg = Localization.Get("QuickMsgTitle" + _msg_id);
        }
    }

    public DmSpeak(int _id,string _msg) {
        m_type = DriveMsgType.SPEAK;
        m_id = _id;
        msg = _msg;
    }

    public override string GetMsg() {
        return ((int)m_type).ToString() + "|" + m_id.ToString()+"|"+msg;
    }

    public override List<IAction> DoLogic() 
    {
        CoreSprite temp_core = m_core_engine.GetSprite(m_id);
        if (temp_core == null)
            return null;

        TalkAction.Talk(temp_core,msg);

        // Always returns null, so no actions come from a speak message.
        return null;
    }

    public override List<IAction> Reback(float _time) {
        return null;
    }
}
