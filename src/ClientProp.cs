/*
 * Abstract base that pairs a core prop with the GameObject taken from its MmProp. Hurt and Dead do
 * nothing unless a subclass overrides them.
 */
using UnityEngine;

public abstract class ClientProp
{
	protected CoreProp m_core;
	protected GameObject m_go;
    public abstract void Update(float _dtime);
    public abstract void Release();
	public ClientProp(CoreProp _cp)
	{
		m_core = _cp;
		m_go = m_core.GetMmProp().gameObject;
	}

	public CoreProp GetCore()
	{
		return m_core;
	}
    public virtual void Hurt()
    {
    }
    public virtual void Dead()
    {
    }
}
