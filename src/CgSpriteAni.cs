/*
 * Plays the m_ani_name clip num times once begin_time has passed, then returns to IdleAni. Each
 * repeat starts one second after the previous play's clip length. Time comes from the dt passed to
 * LogicUpdate. The Animation is taken from the children when not assigned, and Release or End
 * drops it so it is found again.
 */
using UnityEngine;

public class CgSpriteAni : CgInterFace {
	public Animation m_ani;
	public float begin_time;
	public string m_ani_name;
	private float begin_tick;
	public string IdleAni = "Idle";

	public int num;

	private float ani_tick = -1;

    public GameObject m_before_active;
	
	public override void Begin()
	{
		begin_tick = begin_time;
	}
	
	public override void LogicUpdate (float dt) {
		// A begin_time of zero or less never starts the clip, because only a positive tick is
		// counted down.
		if(begin_tick > 0)
		{
			begin_tick -= dt;
			if(begin_tick <= 0)
			{
				begin_tick = -1;
                if (m_before_active != null)
                {
                    m_before_active.SetActive(true);
                }

                if (m_ani == null)
                {
                    m_ani = gameObject.GetComponentInChildren<Animation>();
                }

                if (m_ani == null)
                    return;

                m_ani.Play(m_ani_name);

                num--;
                if(num <= 0)
                {
                    if (!string.IsNullOrEmpty(IdleAni))
                    {
                        // With num 1, the idle clip is queued to follow the single play. With num
                        // 3, the clip plays three times and the idle cross-fade comes one second
                        // after the last play.
                        m_ani.CrossFadeQueued(IdleAni);
                    }
                }
                else
                {
					ani_tick = m_ani[m_ani_name].length + 1;
                }
			}
		}

		if(ani_tick > 0)
		{
			ani_tick -= dt;
			if(ani_tick <= 0)
			{
				if(num > 0)
				{
                    if (m_ani == null)
                    {
                        m_ani = gameObject.GetComponentInChildren<Animation>();
                    }

                    if (m_ani == null)
                        return;
                    
					m_ani.Play(m_ani_name);
					ani_tick = m_ani[m_ani_name].length + 1;
					num--;
				}
				else
				{
                    if (!string.IsNullOrEmpty(IdleAni))
                    {
                        m_ani.CrossFade(IdleAni);
                    }
					ani_tick = -1;
				}
			}
		}
    }

    public override void Release()
    {
        m_ani = null;
    }

    public override void End()
    {
        begin_tick = -1;
        m_ani = null;
    }
}
