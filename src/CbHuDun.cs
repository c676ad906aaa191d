/*
 * A shield buffer that holds an absorption pool and a duration. Incoming damage goes through
 * CostDun, and the buffer finishes when the pool is used up or the time runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class CbHuDun : IBuffer
{
    private ObscuredFloat m_time;

    private ObscuredInt m_dun;

    public CbHuDun(int _skill_id, int _did, JDNBuffer _buffer, CoreSprite _attacker, CoreSprite _owner, int _dun, float _time, List<IAction> _list)
        : base(_skill_id, _did, _attacker, _owner)
    {
        m_skill_id = _skill_id;

        m_debuff = false;

        m_dun = _dun;

        // m_time is kept so that Reset can restore the full duration.
        m_end_time = m_time = _time;

        m_buffer_data = _buffer;

        m_btype = BufferType.HUDUN;
    }

    /// <summary>
    /// Restores the duration only. The remaining shield amount stays as it is.
    /// </summary>
    public void Reset()
    {
        m_end_time = m_time;
    }

    public override bool Update(float _dtime, List<IAction> _list)
    {
        if (m_finish)
        {
            return true;
        }

        if (m_end_time > 0)
        {
            m_end_time -= _dtime;
            if (m_end_time <= 0)
            {
                m_end_time = -1;
                End(_list, false);

                // Returns true on expiry so the caller removes the buffer.
                return true;
            }
        }

        return false;
    }

    public override void Clear(List<IAction> _list)
    {
        End(_list, true);
    }

    /// <summary>
    /// Only marks the buffer finished. A forced end behaves the same as a natural one.
    /// </summary>
    public override void End(List<IAction> _list, bool _force)
    {
        m_finish = true;
    }

    public int GetDun()
    {
        return m_dun;
    }

    /// <summary>
    /// Returns the damage the shield could not absorb. Shield 30 and damage 50 give 20 back with
    /// the shield emptied. Damage 20 leaves 10 and returns 0. Damage 30 hits the else branch,
    /// returns 0 and ends the buffer.
    /// </summary>
    public int CostDun(int _damage, List<IAction> _list)
    {
        int dif = 0;
        if (m_dun > _damage)
        {
            m_dun -= _damage;
            dif = 0;
        }
        else
        {
            dif = _damage - m_dun;
            m_dun = 0;
        }

        if (m_dun <= 0)
        {
            End(_list, false);
        }

        return dif;
    }
}
