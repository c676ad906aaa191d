/*
 * Passes an energy change of m_change for sprite m_id to the client engine's UpdateMp and finishes
 * in the same call.
 */
using CodeStage.AntiCheat.ObscuredTypes;

/// 能量变化
public class RaMpChange : IAction
{
    ObscuredInt m_id;
    ObscuredInt m_change;

    public RaMpChange(int _id, int _change)
    {
        m_id = _id;
        m_change = _change;
    }

    public override void DoLogic()
    {
        m_client_engine.UpdateMp(m_id, m_change);
        m_finish = true;
    }
}
