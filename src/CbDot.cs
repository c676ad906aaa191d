/*
 * A damage-over-time or heal-over-time buffer on an owner sprite. Each constructor applies one
 * tick at once through DoDot, then works out the remaining tick count and the tick period from the
 * effect's time and frequency, both in milliseconds. Update counts the period down and calls DoDot
 * once per elapsed period until the count runs out, then calls End. DoDot and End append their
 * results to the caller's action list, and DoDot can finish the buffer early. DieJia stacks one
 * more copy of the raw damage and restarts the timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class CbDot : IBuffer
{
    private CoreEngine m_core = null;

    private CoreSprite m_base_target = null;

    private ObscuredInt m_life_num;//剩余次数

    private ObscuredFloat m_life_tick;//剩余周期

    private ObscuredFloat m_life_time;//总共周期

    private ObscuredInt m_damage;//伤害

    /// <summary>
    /// -1 means no link effect was spawned; End sends a removal only when this differs.
    /// </summary>
    private ObscuredInt m_fx_id = -1;

    private HurtValueType m_hurt_type;//伤害类型

    private JDNSkillEffectDamage m_damage_info = null;

    private SkillShareData m_share_data;

    private ObscuredInt m_lv;

    /// <summary>
    /// Per-stack damage. DieJia adds it to m_damage, so stacks grow linearly.
    /// </summary>
    private ObscuredInt m_raw_damage;

    private ObscuredInt m_crit_rate = 0;

    private ObscuredFloat m_crit_offset = 1;

    /// <summary>
    /// Owner position at the last tick. In ad_mode 1 the damage is scaled by the distance moved
    /// since this point.
    /// </summary>
    private Vector3 m_lpos;

    /// <summary>
    /// Takes damage, crit values and hurt type from the SkillDamageInfo, and keeps the base target,
    /// share data and level for HurtLogic and for the follow-up effects.
    /// </summary>
    public CbDot(CoreEngine _core, int _skill_id, CoreSprite _self, CoreSprite _base_target, CoreSprite _target, SkillDamageInfo _sdi, JDNSkillEffectDamage _info, SkillShareData _share_data, List<IAction> _list)
        : base(_skill_id, _info.id, _self, _target)
    {
        m_btype = BufferType.DOT;

        m_core = _core;

        m_base_target = _base_target;

        m_damage_info = _info;

        // The value is cast to float and then to int, so any fraction is dropped.
        m_raw_damage = m_damage = (int)(float)_sdi.raw_damage;

        m_hurt_type = _sdi.damage_type;

        m_share_data = _share_data;

        m_lv = _share_data.lv;

        m_fxgid = Single<FightState>.Instance.GetFxGId();

        m_crit_rate = _sdi.crit_rate;

        m_crit_offset = _sdi.crit_offset;

        // Sampled before the first tick, so in ad_mode 1 the first tick sees zero distance moved
        // and deals zero damage.
        m_lpos = m_owner.GetPos();

        //第一次
        DoDot(_list);

        // Set only after the immediate tick, so that tick does not use up a count. Example: time
        // 3000 and frequency 1000 give 3 further ticks, 4 in all. The integer division means time
        // 3500 also gives 3.
        m_life_num = _info.time / _info.frequency;

        // Converts milliseconds to seconds. Frequency 1000 gives a 1.0 s period.
        m_life_time = m_life_tick = _info.frequency * 0.001f;

        m_debuff = true;

        if (_info.buffer_type > 0 && StaticDatar.G.m_NBuffer_dic.ContainsKey(_info.buffer_type))
        {
            m_buffer_data = StaticDatar.G.m_NBuffer_dic[_info.buffer_type];
        }

        // ad_mode 2 spawns a link effect between the target and the caster. End removes it, and
        // DoDot ends the buffer when the pair drift too far apart.
        if (m_damage_info.ad_mode == 2 && m_damage_info.ad_arg[1] > 0 && StaticDatar.G.m_NSkillEffectFx_dic.ContainsKey(m_damage_info.ad_arg[1]))
        {
            m_fx_id = Single<FightState>.Instance.GetFxGId();
            RaPlayLinkFx at = new RaPlayLinkFx(_target.GetID(), _self.GetID(), m_fx_id, StaticDatar.G.m_NSkillEffectFx_dic[m_damage_info.ad_arg[1]], m_skill_id);
            _list.Add(at);
        }
    }

    /// <summary>
    /// Takes damage and crit values directly. It leaves the base target, share data, level and hurt
    /// type at their defaults, and it also sets m_end_time.
    /// </summary>
    public CbDot(CoreEngine _core, int _skill_id, CoreSprite _self, CoreSprite _target, int _damage, int _crit_rate, float _crit_offset, JDNSkillEffectDamage _info, List<IAction> _list)
        : base(_skill_id, _info.id, _self, _target)
    {
        Debug.Log("CbDot SkillID:" + _skill_id + " DamageID:" + _info.id + " " + _info.name);
        m_btype = BufferType.DOT;

        m_core = _core;

        m_damage_info = _info;

        m_raw_damage = m_damage = _damage;

        m_fxgid = Single<FightState>.Instance.GetFxGId();

        m_crit_rate = _crit_rate;

        m_crit_offset = _crit_offset;

        m_lpos = m_owner.GetPos();

        //第一次
        DoDot(_list);

        m_life_num = _info.time / _info.frequency;

        m_life_time = m_life_tick = _info.frequency * 0.001f;

        // Total remaining lifetime: 3 ticks times 1.0 s gives 3 s.
        m_end_time = (int)m_life_num * m_life_time;

        // Unlike the other constructor, this one does not mark the buffer as a debuff.
        m_debuff = false;

        if (_info.buffer_type > 0 && StaticDatar.G.m_NBuffer_dic.ContainsKey(_info.buffer_type))
        {
            m_buffer_data = StaticDatar.G.m_NBuffer_dic[_info.buffer_type];
        }
    }

    /// <summary>
    /// DOT 可以无限刷新时间
    /// </summary>
    public void Reset()
    {
        // Restores the full tick count and a full period. It does not touch m_end_time or the
        // stacked damage.
        m_life_num = m_damage_info.time / m_damage_info.frequency;

        m_life_time = m_life_tick = m_damage_info.frequency * 0.001f;
    }

    /// <summary>
    /// 叠加
    /// </summary>
    public void DieJia()
    {
        Reset();//刷新;

        // Example: raw damage 10, after two calls, gives 30 per tick.
        m_damage = (int)m_damage + (int)m_raw_damage;

        m_diejia_num++;
    }

    /// <summary>
    /// Returns true once the buffer has finished, so the caller can drop it.
    /// </summary>
    public override bool Update(float _dtime, List<IAction> _list)
    {
        if (m_finish)
        {
            return true;
        }

        // m_end_time is only counted down and clamped to -1 here. It does not end the buffer.
        if (m_end_time > 0)
        {
            m_end_time -= _dtime;
            if (m_end_time <= 0)
            {
                m_end_time = -1;
            }
        }

        if (m_life_tick > 0)//持续内
        {
            m_life_tick -= _dtime;
            if (m_life_tick <= 0)//触发
            {
                // The last period runs out with a zero count, so End comes one period after the
                // final tick. With 3 remaining, ticks fall at 1, 2 and 3 s and End at 4 s.
                if (m_life_num > 0)
                {
                    DoDot(_list);
                    // Resets to a full period rather than carrying the overshoot, so leftover
                    // frame time is dropped.
                    m_life_tick = m_life_time;
                    m_life_num--;
                }
                else
                {
                    m_life_tick = -1;
                    m_finish = true;
                    End(_list, false);
                }
            }

        }

        if (m_finish)
        {
            return true;
        }

        return false;
    }

    private void DoDot(List<IAction> _list)
    {
        // If the owner has no HP left, the buffer ends without applying anything.
        if (m_owner.GetHp() > 0)
        {
            SkillDamageType type = (SkillDamageType)m_damage_info.type;
            switch (type)
            {
                case SkillDamageType.ATTACK_DOT_HURT:
                    {
                        int damage = (int)m_damage;
                        AttackState state = AttackState.NORMAL;

                        if (m_damage_info.ad_mode == 1)//根据移动距离计算伤害
                        {
                            float md = Vector3.Distance(m_lpos, m_owner.GetPos());
                            // Damage is per unit of distance. Example: 5 × 2.4 gives 12,
                            // truncated.
                            damage = (int)(damage * md);
                            m_lpos = m_owner.GetPos();
                        }

                        // The immunity check reads damage_type from the effect data, while
                        // HurtLogic receives m_hurt_type. PHY and TRUE share the physical-immunity
                        // check, and invincibility blocks every type.
                        switch ((HurtValueType)m_damage_info.damage_type)
                        {
                            case HurtValueType.PHY:
                            case HurtValueType.TRUE:
                                {
                                    if (m_owner.StateCheck(AttType.WULI_MIANYI) || m_owner.StateCheck(AttType.WU_DI))
                                    {
                                        damage = 0;
                                        state = AttackState.MIAN_YI;
                                    }
                                }
                                break;
                            case HurtValueType.MAGIC:
                                {
                                    if (m_owner.StateCheck(AttType.MAGIC_MIANYI) || m_owner.StateCheck(AttType.WU_DI))
                                    {
                                        damage = 0;
                                        state = AttackState.MIAN_YI;
                                    }
                                }
                                break;
                        }

                        if (damage > 0)
                        {
                            // The crit roll happens once per tick, only when damage is still above
                            // zero after immunity, and multiplies that damage by m_crit_offset.
                            if (m_crit_rate > 0 && DRandomer.Single().Range(0, 101) < m_crit_rate)
                            {
                                state = AttackState.CRIT;
                                damage = (int)(damage * m_crit_offset);
                            }


                            // The shield absorbs first and only the overflow goes on. The state
                            // becomes XI_SHOU even when part of the damage gets through.
                            if (m_owner.GetDun() > 0)
                            {
                                damage = m_owner.CostDun(damage, _list);
                                state = AttackState.XI_SHOU;
                            }
                        }

                        // Called even for zero damage, so immune results are still reported with
                        // state MIAN_YI.
                        SkillEffectDamage.HurtLogic(m_core, m_maker, m_base_target, m_owner, _list, damage, m_hurt_type, state, m_damage_info, m_lv, m_skill_id, m_share_data);
                    }
                    break;
                case SkillDamageType.ATTACK_DOT_ZHILIAO:
                    {
                        SkillDamageInfo sdi = new SkillDamageInfo();
                        sdi.damage = (int)m_damage;
                        sdi.attack_state = AttackState.NORMAL;
                        SkillEffectDamage.ZhiliaoLogic(m_core, m_maker, m_owner, sdi, m_damage_info, _list, m_skill_id);
                    }
                    break;
            }

            // The follow-up effect fires on every tick, including heals and immune ticks.
            if (m_damage_info.damage_follow_effect > 0)
            {
                SkillEffectInfo sei = new SkillEffectInfo();
                sei.e = m_damage_info.damage_follow_effect;
                SkillEffect se = SkillEffectPlayer.BuildSkillEffect(sei, m_lv);
                se.BoundInfo(m_core, m_skill_id, m_maker, m_base_target, m_owner, m_share_data);
                m_core.TakeEffect(m_skill_id, se, m_owner, _list);
            }

            // The range is stored in hundredths: 500 means 5 units. It is checked after the tick,
            // so the tick lands before the buffer ends.
            if (m_damage_info.ad_mode == 2 && Vector3.Distance(m_maker.GetPos(), m_owner.GetPos()) > (m_damage_info.ad_arg[0] * 0.01f))
            {
                m_finish = true;
                End(_list, false);
            }

        }
        else
        {
            m_finish = true;
            End(_list, false);
        }
    }

    /// <summary>
    /// A forced end skips the out effect, but the link effect is removed either way.
    /// </summary>
    public override void End(List<IAction> _list, bool _force)
    {
        if (!_force && m_damage_info.out_effect > 0)
        {
            SkillEffectInfo sei = new SkillEffectInfo();
            sei.e = m_damage_info.out_effect;
            SkillEffect se = SkillEffectPlayer.BuildSkillEffect(sei, m_lv);
            if (se != null)
            {
                se.BoundInfo(m_core, m_skill_id, m_maker, m_base_target, m_owner, m_share_data);
                m_core.TakeEffect(m_skill_id, se, m_owner, _list);
            }
        }

        if (m_fx_id != -1)
        {
            RaRemoveFx at = new RaRemoveFx(m_fx_id, true);
            _list.Add(at);
        }
    }
}
