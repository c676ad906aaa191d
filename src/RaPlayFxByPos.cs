/*
 * Plays effect data at world position m_pos through FxMgr.PlayByPos, passing -1 where the
 * directional variant passes m_tid and null for both trailing arguments; null data skips playing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 在位置上播放特效
public class RaPlayFxByPos : IAction
{
    ObscuredInt m_gid;
    ObscuredInt m_pid;
    ObscuredInt m_sid;
    JDNSkillEffectFx m_data;
    Vector3 m_pos;

    public RaPlayFxByPos(int _gid, int _pid, int _sid, JDNSkillEffectFx _data, Vector3 _pos)
    {
        m_gid = _gid;
        m_pid = _pid;
        m_sid = _sid;
        m_data = _data;
        m_pos = _pos;
    }

    public override void DoLogic()
    {
        if (m_data != null)
            FxMgr.GetSingle().PlayByPos(m_gid, m_data, m_pid, m_sid, -1, m_pos, null, null);
        m_finish = true;
    }
}
