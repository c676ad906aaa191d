/*
 * Timeline unit for a camera object. Awake keeps the camera off at depth -1. Once the start delay
 * elapses, RealBegin turns the camera on and plays its animation. Update then switches the camera
 * off after the clip length plus extern_time.
 */
using UnityEngine;

public class CcCamera : CcUnit {
	private Camera m_camera;
	private Animation m_animation;

	public float extern_time = 0;         //附加时间
    private float m_end_tick = -1;        //结束计算时间
	
	void Awake () {
		
		m_camera = gameObject.GetComponent<Camera>();
		m_animation = gameObject.GetComponent<Animation>();

        if (m_camera != null)
        {
			m_camera.depth = -1;
			m_camera.enabled = false;
		}
		
		if(m_animation != null)
        {
			// Clips are marked legacy so that the Animation component can play them.
			if(m_animation.clip != null)
    			m_animation.clip.legacy = true;
        }
    }

	public override void BeginAction ()
	{
		base.BeginAction();
    }

    //正式开始
    private void RealBegin()
    {
		if(m_camera != null)
            m_camera.enabled = true;

        if(m_animation != null)
		{
            m_animation.Play();

            if (m_animation.clip != null)
            {
                m_end_tick = extern_time + m_animation.clip.length;
            }
            else
            {
                m_end_tick = extern_time;
            }
		}
        else
        {
            m_end_tick = extern_time;
        }
	}
	void Update ()
	{
		// Checking >= 0 lets a zero delay fire on the next Update.
		if(m_begin_tick >= 0)
		{
			m_begin_tick -= Time.deltaTime;
			if(m_begin_tick <= 0)
			{
				m_begin_tick = -1;

                RealBegin();
			}
		}

		if (m_end_tick >= 0) {
			m_end_tick -= Time.deltaTime;
			if(m_end_tick <= 0)
			{
                m_end_tick = -1;

                if (m_camera != null)
		            m_camera.enabled = false;
			}
		}
		
	}

	public override float GetEndTime ()
	{
        if (m_animation == null || m_animation.clip == null)
		    return m_begin_time + extern_time;
        // End time is delay plus clip plus extra: begin 2, clip 3 and extern_time 0.5 end at 5.5.
        return m_begin_time + m_animation.clip.length + extern_time;
	}
}
