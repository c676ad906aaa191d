/*
 * Shows a kill-streak tip: the scene's KillTiper gets the sprite's name, its sid and the count
 * m_num; without the sprite or the tipper nothing shows, yet the action finishes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 显示连杀提示
public class RaKillTip : IAction
{
    ObscuredInt m_id;
    ObscuredInt m_num;

    public RaKillTip(int _id, int _num)
    {
        m_id = _id;
        m_num = _num;
    }

    public override void DoLogic()
    {
        ClientSprite _s = m_client_engine.GetSprite(m_id);
        KillTiper _tiper = Object.FindObjectOfType<KillTiper>();
        if (_s != null && _tiper != null)
            _tiper.SetInfo(_s.GetRawInfo().name, _s.GetRawInfo().sid, m_num);
        m_finish = true;
    }
}
