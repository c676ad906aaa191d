/*
 * Plays a link effect between two sprites: FxMgr.Play starts on the self sprite's object and gets
 * the self and target objects as its last two arguments, with the skill id and a zero direction.
 * It plays only when both sprites exist and the data is set, and finishes at once.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 在两个英雄之间播放连线特效
public class RaPlayLinkFx : IAction
{
    ObscuredInt m_target_id;
    ObscuredInt m_self_id;
    ObscuredInt m_gid;
    JDNSkillEffectFx m_data;
    ObscuredInt m_skill_id;

    public RaPlayLinkFx(int _target_id, int _self_id, int _gid, JDNSkillEffectFx _data, int _skill_id)
    {
        m_target_id = _target_id;
        m_self_id = _self_id;
        m_gid = _gid;
        m_data = _data;
        m_skill_id = _skill_id;
    }

    public override void DoLogic()
    {
        ClientSprite _t = m_client_engine.GetSprite(m_target_id);
        ClientSprite _s = m_client_engine.GetSprite(m_self_id);
        if (_t != null && _s != null && m_data != null)
            FxMgr.GetSingle().Play(m_gid, _s.GetGo(), m_data, true, true, m_self_id, m_skill_id, m_target_id, Vector3.zero, _s.GetGo(), _t.GetGo());
        m_finish = true;
    }
}
