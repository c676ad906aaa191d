/*
 * Cutscene camera shot: finds a child Camera and Animation, keeps the camera off until begin_time
 * passes, then enables it and plays the clip. After the clip's length, an extra extern_time hold
 * runs. The camera is then switched off unless isLast keeps this final shot on screen. End cancels
 * every phase, turns the camera off and stops the animation.
 */
using UnityEngine;

public class CgCamera : CgInterFace
{
    Camera m_camera;
    Animation m_ani;
    public bool isLast;

    float begin_tick;
    float time;
    float tick;
    public float extern_time;   //额外的摄像机时间
    float extern_tick;

    public float begin_time = -1.0f;
    
    public CgCamera()
    {

    }

    void Awake()
    {
        m_camera = gameObject.GetComponentInChildren<Camera>();
        if (m_camera != null)
        {
            m_camera.enabled = false;
        }
    }

    public override void Begin()
    {
        m_camera = gameObject.GetComponentInChildren<Camera>();
        m_ani = gameObject.GetComponentInChildren<Animation>();
        if (m_camera != null && m_ani != null)
        {
            m_camera.enabled = false;

            begin_tick = begin_time;
            // Needs a default clip on the Animation; its length sets how long the shot runs before
            // the extra hold.
            time = m_ani.clip.length;
        }
        else
        {
            begin_tick = -1f;
        }
    }

    public override void LogicUpdate(float _dtime)
    {
        // The test uses >=, so a begin_time of 0 still fires on the first update, because 0 minus
        // dt falls below zero. A missing camera or animation leaves the tick at -1, so nothing
        // runs.
        if (begin_tick >= 0.0f)
        {
            begin_tick -= _dtime;
            if (begin_tick <= 0.0f)
            {
                m_camera.enabled = true;
                begin_tick = -1.0f;
                m_ani.Play();

                tick = time;
            }
        }

        if (tick > 0f)
        {
            tick -= _dtime;

            if (tick <= 0f)
            {
                tick = -1f;
                // Example: a 2 s clip with extern_time 0.5 turns the camera off about 2.5 s after
                // it came on. An extern_time of 0 skips the check below, so the camera stays on.
                extern_tick = extern_time;
            }
        }

        if (extern_tick > 0f)
        {
            extern_tick -= _dtime;
            if (extern_tick <= 0f)
            {
                extern_tick = -1f;
                if (!isLast)
                {
                    m_camera.enabled = false;
                }
            }       
        }

    }

    public override void End()
    {
        extern_tick = -1f;
        begin_tick = -1f;
        tick = -1f;
        if (m_camera != null)
        {
            m_camera.enabled = false;
        }

        if (m_ani != null)
        {          
            m_ani.Stop();
        }

        Debug.Log("CameraEnd");
    }
}
