/*
 * A buffer that applies a special state from its effect data. The constructor calls DoSpecLogic
 * with the apply flag set, and End calls it again with the flag cleared to undo it. OutDepEx reads
 * the buffer's exit conditions to set the expiry time and the attack-count limits. Update counts
 * the expiry down and ends the buffer. DieJia re-applies the state and refreshes the limits, while
 * RebackTemp and ResetTemp clear and restore the owner's state for SPE buffers.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class CbEffect : IBuffer
{
    private CoreEngine m_core = null;

    private JDNSkillEffectSpe m_spe_info = null;

    private AttType m_effect_type;

    /// <summary>
    /// A minimum duration: OutDepEx keeps the larger of this and the configured time.
    /// </summary>
    private ObscuredFloat m_reset_time = 0;

    /// <summary>
    /// Records that RebackTemp has cleared the state, so each Reback/Reset pair toggles the state
    /// only once.
    /// </summary>
    private ObscuredBool m_reback = false;

    public CbEffect(CoreEngine _core, int _skill_id, CoreSprite _attacker, CoreSprite _owner, bool _debuff, JDNSkillEffectSpe _info, List<IAction> _list)
        : base(_skill_id, _info.id, _attacker, _owner)
    {
        m_core = _core;

        m_skill_id = _skill_id;

        m_maker = _attacker;

        m_owner = _owner;

        m_debuff = _debuff;

        m_spe_info = _info;

        m_effect_type = (AttType)_info.effect_id;

        m_btype = IBuffer.GetBufferTypeFromAttType(m_effect_type);

        m_buffer_data = StaticDatar.G.m_NBuffer_dic[m_spe_info.buffer.b_type];

        // EFFECT buffers pass the maker id, skill id and m_cid to DoSpecLogic. Other types pass -1
        // for all three.
        if (m_btype == BufferType.EFFECT)
        {
            R3SkillDef.DoSpecLogic(false, _core, _attacker, m_owner, _info, true, _list, m_maker.GetID(), m_skill_id, m_cid);
        }
        else
        {
            R3SkillDef.DoSpecLogic(false, _core, _attacker, m_owner, _info, true, _list, -1, -1, -1);
        }

        OutDepEx();
    }

    /// <summary>
    /// Sets a time floor, then recomputes every exit condition.
    /// </summary>
    public void Reset(float _time)
    {
        m_reset_time = _time;

        OutDepEx();
    }

    public void DieJia(JDNSkillEffectSpe _spe, List<IAction> _list)
    {
        // _spe supplies only the new duration. The state is re-applied from the stored m_spe_info.
        m_reset_time = CoreBufferMgr.GetSpeTime(_spe);

        R3SkillDef.DoSpecLogic(false, m_core, m_maker, m_owner, m_spe_info, true, _list, m_maker.GetID(), m_skill_id, m_cid);

        OutDepEx();

        m_diejia_num++;
    }
    public override bool Update(float _dtime, List<IAction> _list)
    {
        if (m_finish)
        {
            return true;
        }

        // A buffer with no TIME exit keeps m_end_time at or below 0 and never expires here.
        if (m_end_time > 0)
        {
            m_end_time -= _dtime;
            if (m_end_time <= 0)
            {
                m_end_time = -1;
                End(_list, false);
                m_finish = true;
                return true;
            }
        }

        return false;
    }

    public override void End(List<IAction> _list, bool _force)
    {
        if (m_spe_info != null)
        {
            if (m_btype == BufferType.EFFECT)
            {
                R3SkillDef.DoSpecLogic(false, m_core, m_maker, m_owner, m_spe_info, false, _list, m_maker.GetID(), m_skill_id, m_cid);
            }
            else
            {
                R3SkillDef.DoSpecLogic(false, m_core, m_maker, m_owner, m_spe_info, false, _list, -1, -1, -1);
            }

            // finish_effect fires only on a natural end, never on a forced one.
            if (!_force && m_spe_info.buffer.finish_effect > 0)
            {
                m_core.TakeEffect(m_core, m_skill_id, m_spe_info.buffer.finish_effect, m_maker.GetID(), m_maker, m_owner, _list);
            }
        }
    }

    public float GetEndTime()
    {
        return m_end_time;
    }

    private void OutDepEx()
    {
        if (m_spe_info == null)
        {
            return;
        }

        for (int i = 0; i < m_spe_info.buffer.out_deps.Count; ++i)
        {
            SkillBuffOutInfo soi = m_spe_info.buffer.out_deps[i];
            if (soi != null && soi.dep > 0)
            {
                switch ((BufferOutType)soi.dep)
                {
                    case BufferOutType.TIME:
                        // Example: arg 5000 gives 5 s, plus any talent extension, and then a reset
                        // floor of 7 raises it to 7 s.
                        m_end_time = soi.arg * 0.001f;
                        if(m_buffer_data != null)
                        {
                            m_end_time += m_maker.GetTalemtEffectTimeExtern(m_skill_id, m_buffer_data.id);
                        }
                        m_end_time = Mathf.Max(m_end_time, m_reset_time);
                        break;
                    case BufferOutType.ATTACK_NUM:
                        m_attack_num = soi.arg;
                        break;
                    case BufferOutType.MAGIC_ATTACK:
                        m_magic_attack_num = soi.arg;
                        break;
                    case BufferOutType.PHY_ATTACK:
                        m_phy_attack_num = soi.arg;
                        break;
                    case BufferOutType.USE_SKILL:
                        // USE_SKILL limits the buffer to a single use.
                        m_attack_num = 1;//目前特殊效果buff只有一次有效
                        break;
                }
            }
        }
    }

    public JDNSkillEffectSpe GetSpeInfo()
    {
        return m_spe_info;
    }

    public AttType GetAttType()
    {
        return m_effect_type;
    }

    /// <summary>
    /// Applies only to SPE buffers, by passing -1 to SetState for this buffer's state.
    /// </summary>
    public override void RebackTemp()
    {
        if (m_btype == BufferType.SPE && !m_reback)
        {
            m_owner.SetState((AttType)m_spe_info.effect_id, -1, m_maker);

            m_reback = true;
        }
    }

    public override void ResetTemp()
    {
        if (m_btype == BufferType.SPE && m_reback)
        {
            m_reback = false;
            m_owner.SetState((AttType)m_spe_info.effect_id, 1, m_maker);
        }
    }
}
