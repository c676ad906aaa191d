/*
 * Base for cutscene steps: a root calls Init, then Begin, then LogicUpdate each tick, and End or
 * Release when it finishes.
 */
using UnityEngine;

public class CgInterFace : MonoBehaviour
{
	protected CgRoot m_root;
	
	public CgInterFace()
	{
	}
	
	public virtual void Begin()
	{
	}
	
	public virtual void LogicUpdate(float _dtime)
	{
	}

	public void Init(CgRoot _root)
	{
		m_root = _root;
	}
	
	public virtual void Release()
	{
	}

	public virtual void End()
	{
	}
}
