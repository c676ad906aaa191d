/*
 * Applies m_change to the sprite's health, giving the sprite itself as attacker and a normal
 * attack state, and finishes at once.
 */
using CodeStage.AntiCheat.ObscuredTypes;

/// 自杀：扣除全部血量
public class RaKillSelf : IAction
{
    ObscuredInt m_id;
    ObscuredInt m_change;

    public RaKillSelf(int _id, int _change)
    {
        m_id = _id;
        m_change = _change;
    }

    public override void DoLogic()
    {
        m_client_engine.UpdateHp(m_id, m_id, m_change, AttackState.NORMAL);
        m_finish = true;
    }
}
