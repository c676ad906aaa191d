/*
 * Abstract base for per-sprite AI controllers: the constructor binds the owning sprite and caches
 * its IOE value, BoundCoreEngine attaches the engine afterwards, and subclasses must handle the
 * attack, heal, hate and sprite-removal messages routed to them.
 */
using System.Collections.Generic;

public abstract class CoreAiBase
{
    protected CoreSprite m_owner;
    protected CoreEngine m_core_engine;        
    protected float m_ioe;

    public CoreAiBase(CoreSprite _owner)
    {
        m_owner = _owner;
        // IOE is read once as a float copy, so later changes on the owner are not seen through
        // m_ioe.
        m_ioe = m_owner.GetIOE();
    }
    public void BoundCoreEngine(CoreEngine _core_egine)
    {
        m_core_engine = _core_egine;
    }
    public CoreSprite GetOwner()
    {
        return m_owner;
    }
    public virtual void Update(float _dtime, List<IAction> _list)
    {
    }
    public abstract void AttackMsg(CoreSprite _attacker, float _damage, HurtValueType damageType, AttackState attackState, int skillId);
    public abstract void HealMsg(CoreSprite _healer, float _damage, int skillId);
    public abstract void AddHate(CoreSprite _attacker, float _hate);
    public virtual void OnGUI()
    {
    }
    public abstract void RemoveSprite(CoreSprite _sprite);
}
