/*
 * After begin_time has passed, places the object at begin_pos facing end_pos and plays Run on a
 * child Animation. It then moves the object linearly to end_pos over time seconds and cross-fades
 * to Idle.
 */
using UnityEngine;

public class CgSpriteMove : CgInterFace {
	private Animation m_ani;

	public float begin_time;
	private float begin_tick;

	public float time;
	private float tick;
	
	public Vector3 begin_pos;
	public Vector3 end_pos;

	public override void Begin()
	{
		begin_tick = begin_time;
	}
	
	public override void LogicUpdate (float dt) {
		if(begin_tick > 0)
		{
			begin_tick -= dt;
			if(begin_tick <= 0)
			{
				m_ani = gameObject.GetComponentInChildren<Animation>();
				if(m_ani != null)
					m_ani.Play("Run");
				transform.position = begin_pos;
				begin_tick = -1;
				tick = time;
				
				transform.LookAt(end_pos);
			}
		}
		
		// This check runs after the start block, so movement begins in the same call that fires
		// the start. A time of zero or less leaves the object at begin_pos.
		if(tick > 0)
		{
			tick -= dt;
			if(tick <= 0)
			{
				tick = -1;
				transform.position = end_pos;

				if(m_ani != null)
					m_ani.CrossFade("Idle");
			}
			else
			{
				transform.position = Vector3.Lerp(begin_pos, end_pos, 1 - tick / time);
			}
		}
    }

    public override void Release()
    {
        m_ani = null;
    }

    public override void End()
    {
        tick = begin_tick = -1;
        m_ani = null;
    }
}
