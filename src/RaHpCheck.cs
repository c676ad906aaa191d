/*
 * Asks the sprite with id m_id to run its HpCheck; a missing sprite is skipped and the action
 * still finishes.
 */
using CodeStage.AntiCheat.ObscuredTypes;

/// 检查英雄血量表现
public class RaHpCheck : IAction
{
    ObscuredInt m_id;

    public RaHpCheck(int _id)
    {
        m_id = _id;
    }

    public override void DoLogic()
    {
        ClientSprite _s = m_client_engine.GetSprite(m_id);
        if (_s != null)
            _s.HpCheck();
        m_finish = true;
    }
}
