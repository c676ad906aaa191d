/*
 * Plays effect data at m_pos facing m_dir through FxMgr.PlayByPosDir, forwarding m_pid, m_sid,
 * m_tid and the one-shot flag, with null for the two arguments before that flag; with no data
 * nothing plays, and the action still finishes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 在位置上按方向播放特效
public class RaPlayFxByPosDir : IAction
{
    ObscuredInt m_gid;
    ObscuredInt m_pid;
    ObscuredInt m_sid;
    ObscuredInt m_tid;
    JDNSkillEffectFx m_data;
    Vector3 m_pos;
    Vector3 m_dir;
    ObscuredBool m_one_shot;

    public RaPlayFxByPosDir(int _gid, int _pid, int _sid, int _tid, JDNSkillEffectFx _data, Vector3 _pos, Vector3 _dir, bool _one_shot)
    {
        m_gid = _gid;
        m_pid = _pid;
        m_sid = _sid;
        m_tid = _tid;
        m_data = _data;
        m_pos = _pos;
        m_dir = _dir;
        m_one_shot = _one_shot;
    }

    public override void DoLogic()
    {
        if (m_data != null)
            FxMgr.GetSingle().PlayByPosDir(m_gid, m_data, m_pid, m_sid, m_tid, m_pos, m_dir, null, null, m_one_shot);
        m_finish = true;
    }
}
