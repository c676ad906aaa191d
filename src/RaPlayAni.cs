/*
 * Plays animation m_ani on sprite m_id with the loop flag and the pause info, passing false for
 * the three flags between them; a missing sprite is skipped and the action finishes either way.
 */
using CodeStage.AntiCheat.ObscuredTypes;

/// 播放技能动作
public class RaPlayAni : IAction
{
    ObscuredInt m_id;
    string m_ani;
    ObscuredBool m_loop;
    SkillPauseInfo m_pause;
    ObscuredFloat m_hy;

    public RaPlayAni(int _id, string _ani, bool _loop, SkillPauseInfo _pause, float _hy)
    {
        m_id = _id;
        m_ani = _ani;
        m_loop = _loop;
        m_pause = _pause;
        m_hy = _hy;
    }

    public override void DoLogic()
    {
        ClientSprite _s = m_client_engine.GetSprite(m_id);
        if (_s != null)
            _s.PlayAni(m_ani, m_loop, false, false, false, m_pause);
        m_finish = true;
    }
}
