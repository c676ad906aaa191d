/*
 * Tracks one spawned effect object by its ids and lifetime, and can keep it at a fixed offset from
 * a target transform. Each Update moves a following effect to its target. Once the effect is
 * marked finished, by SetFinish or because its object is gone, a leftover time counts down, and
 * IsFinish reports true when that time is used up. Release hands the object back to ResMgr.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Fx
{
    ObscuredInt m_gid;
    ObscuredInt m_pid;
    ObscuredInt m_sid;
    ObscuredInt m_tid;

    protected GameObject m_go;

    Transform m_target;
    Vector3 m_offset;     // 固化偏移

    protected ObscuredBool m_finish = false;   // 本地执行结束
    /// <summary>
    /// Seconds the effect lingers after finishing; it counts down only while m_finish is set.
    /// </summary>
    protected ObscuredFloat m_extern_life = 0f;  // 残留时间戳

    private ObscuredFloat m_delay_tick = -1;

    // fx can't follow go.
    public Fx(int _gid, GameObject _go, float _extern_life, int _pid, int _sid, int _tid)
    {
        m_gid = _gid;
        m_pid = _pid;
        m_sid = _sid;
        m_tid = _tid;
        m_go = _go;
        m_extern_life = _extern_life;
    }

    // fx can follow go.
    public Fx(int _gid, GameObject _go, float _extern_life, int _pid, int _sid, int _tid, Transform _target, Vector3 _offset)
    {
        m_gid = _gid;
        m_pid = _pid;
        m_sid = _sid;
        m_tid = _tid;
        m_go = _go;
        m_extern_life = _extern_life;
        m_target = _target;
        m_offset = _offset;
    }

    // 更新
    public void Update(float _dtime)
    {
        if (m_target != null)
        {
            // When a following effect's object is destroyed or released, the effect ends and only
            // counts down its leftover time.
            if (m_go == null)
            {
                m_finish = true;
            }
            else
            {
                m_go.transform.position = m_target.transform.position + m_offset;
            }
        }

        if (m_finish)
        {
            if (m_extern_life > 0)
            {
                m_extern_life -= _dtime;
            }

            return;
        }
    }

    // 是否结束
    public bool IsFinish()
    {
        // For example, with 0.5 leftover seconds and 0.2-second frames, this turns true on the
        // third Update after finishing (0.3, 0.1, then -0.1).
        return m_finish && m_extern_life <= 0;
    }

    // 释放
    public void Release()
    {
        if (m_go != null)
        {
			ResMgr.GetSingle().ReleaseFx(m_go);
            m_go = null;
        }
    }

    // set current effect finish
    public void SetFinish(bool _stop_emit)
    {
        m_finish = true;
        // Stopping emission leaves particles already emitted alive, so they can play out during
        // the leftover time.
        if (_stop_emit && m_go != null)
        {
            // particle emitter
            ParticleEmitter[] pes = this.m_go.GetComponentsInChildren<ParticleEmitter>();
            for (int i = 0; i < pes.Length; i++)
            {
                pes[i].enabled = false;
            }

            // particle system
            ParticleSystem[] pss = this.m_go.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < pss.Length; i++)
            {
                pss[i].enableEmission = false;
            }
        }
    }

    public int GetGid()
    {
        return m_gid;
    }

    public int GetPid()
    {
        return m_pid;
    }

    public int GetSid()
    {
        return m_sid;
    }

    public int GetTid()
    {
        return m_tid;
    }
}
