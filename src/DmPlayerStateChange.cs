/*
 * Marks the sprites whose raw uid matches a player id as online or offline. For teammates it also
 * shows a pop-up with the name and a localized online or offline string. The message is built only
 * from that id and the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using EFight;
using GameCore;

public class DmPlayerStateChange : IDriveMsg 
{
    private List<Player> m_list;
    private string m_id;
    private bool m_on;

    public DmPlayerStateChange(string _id,bool _on)
    {
        m_type = DriveMsgType.PLAYER_STATE_CHANGE;
        m_id = _id;

        m_on = _on;
    }

    public override List<IAction> DoLogic()
    {
        // The loop does not stop at the first match, so every sprite with this uid is updated.
        for (int i = 0; i < m_core_engine.GetSpriteList().Count; i++)
        {
            CoreSprite temp_core = m_core_engine.GetSpriteList()[i];

            if (m_id != temp_core.GetRawInfo().uid)
                continue;

            temp_core.SetOnLine(m_on);
            if (temp_core.GetRawInfo().m_type == SpriteType.TEAMMATE)
            {
                // The notice reads IsOnLine after SetOnLine, so it reports the state the sprite
                // actually stored.
                if (temp_core.IsOnLine())
                    Single<UIHandler>.Instance.ShowPopView(temp_core.GetRawInfo().name + StaticDataMgr.GetStr("FightOnLine"), -1.0f);
                else
                    Single<UIHandler>.Instance.ShowPopView(temp_core.GetRawInfo().name + StaticDataMgr.GetStr("FightOffLine"), -1.0f);
            }

        }
        // Always returns an empty list, whether or not any sprite matched.
        return new List<IAction>();
    }

    public override List<IAction> Reback(float _time)
    {
        Debug.LogWarning("DmOffLine Reback!");
        return base.Reback(_time);
    }
}
