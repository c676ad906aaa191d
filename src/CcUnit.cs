/*
 * Base of the timeline units: BeginAction arms m_begin_tick with m_begin_time, subclasses count it
 * down, and -1 means idle.
 */
using UnityEngine;

public class CcUnit : MonoBehaviour {

	public float m_begin_time = 0;         //从播放开始到开始行动的时间
	protected float m_begin_tick = -1;        //开启时间

	public virtual void BeginAction()
	{
		m_begin_tick = m_begin_time;
	}

	public virtual float GetEndTime()
	{
		return m_begin_time;
	}
}
