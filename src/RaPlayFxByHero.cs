/*
 * Plays effect data on a sprite's game object through FxMgr.Play, with m_gid, m_pid, m_sid, the
 * sprite's own id and the direction; a missing sprite or missing data skips playing, and the
 * action finishes regardless.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 在英雄身上播放特效
public class RaPlayFxByHero : IAction
{
    ObscuredInt m_id;
    ObscuredInt m_gid;
    JDNSkillEffectFx m_data;
    ObscuredInt m_pid;
    ObscuredInt m_sid;
    Vector3 m_dir;

    public RaPlayFxByHero(int _id, int _gid, JDNSkillEffectFx _data, int _pid, int _sid, Vector3 _dir)
    {
        m_id = _id;
        m_gid = _gid;
        m_data = _data;
        m_pid = _pid;
        m_sid = _sid;
        m_dir = _dir;
    }

    public override void DoLogic()
    {
        ClientSprite _s = m_client_engine.GetSprite(m_id);
        if (_s != null && m_data != null)
            FxMgr.GetSingle().Play(m_gid, _s.GetGo(), m_data, true, true, m_pid, m_sid, m_id, m_dir);
        m_finish = true;
    }
}
