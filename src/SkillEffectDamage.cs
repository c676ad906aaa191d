/*
 * Runs one damage-style skill effect. After an optional start delay it selects targets and, for
 * each one, applies a hit, a heal, a shield, or damage or healing over time. It can repeat the hit
 * on a timer across the effect's duration. Begin and LogicUpdate drive three countdowns (start
 * delay, main duration, repeat interval), and each of them leads into DamageOnce, which picks
 * targets, checks buffer-based immunity and dispatches per target. The Make* methods turn attacker
 * and target attributes into a SkillDamageInfo, and the static HurtLogic and ZhiliaoLogic apply it
 * through the engine. Every effect, sound and HP change is appended to the shared action list
 * rather than played directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Relies on inherited state (m_self, m_core_engine, m_base_target, m_current_target, m_share_data,
/// m_lv, m_skill_id) already being set by the time Begin runs, since every hit reads it.
/// </summary>
public class SkillEffectDamage : SkillEffect
{
    /// <summary>
    /// Static configuration row for this effect; it is shared table data, so HurtLogic's write to
    /// its power field affects every user of the row.
    /// </summary>
    private JDNSkillEffectDamage m_effect_data = null;
    /// <summary>
    /// Seconds left of the main duration; a positive value means it is counting, and -1 means it
    /// has fired. Its expiry may deal the final hit and always marks the effect finished.
    /// </summary>
    private ObscuredFloat m_tick = 0.0f;
    /// <summary>
    /// Seconds until the next repeated hit; -1 means no repeat is scheduled.
    /// </summary>
    private ObscuredFloat m_hurt_tick = -1.0f;
    /// <summary>
    /// Hits still owed, including the one about to be dealt; DamageOnce decrements it on every
    /// call.
    /// </summary>
    private ObscuredInt m_hurt_nums = 1;
    /// <summary>
    /// Seconds left before RealBegin runs; -1 means idle.
    /// </summary>
    private ObscuredFloat m_delay_tick = -1.0f;

    public SkillEffectDamage(SkillEffectInfo _info, int _lv)
        : base(_info, _lv)
    {
        // The effect id must exist in the damage table, because the dictionary indexer gives no
        // fallback.
        m_effect_data = StaticDatar.G.m_NSkillEffectDamage_dic[_info.e];
    }

    public override void Begin(List<IAction> _list)
    {
        // m_begin is set even when the real start is deferred, so the effect counts as begun
        // during its delay.
        m_begin = true;
        // begin_time is in milliseconds; for example, 300 gives a 0.3 s countdown that LogicUpdate
        // runs down before calling RealBegin.
        m_delay_tick = m_effect_data.begin_time * 0.001f;
        if (m_delay_tick <= 0.0f)
        {
            RealBegin(_list);
        }
    }

    /// <summary>
    /// Works out how many hits the effect deals, deals the first one immediately, and then starts
    /// the main duration countdown.
    /// </summary>
    private void RealBegin(List<IAction> _list)
    {
        // Types not listed in the switch always get a single hit.
        m_hurt_nums = 1;
        SkillDamageType st = (SkillDamageType)m_effect_data.type;
        switch (st)
        {
            case SkillDamageType.ATTACK_HURT:
            case SkillDamageType.ATTACK_ZHILIAO:
            case SkillDamageType.HURT_ZHILIAO:
            case SkillDamageType.ZHILIAO_HURT:
                {
                    if (m_effect_data.time > 0 && m_effect_data.frequency > 0)
                    {
                        // Integer division plus one counts both ends of the duration. For example,
                        // time 1000 and frequency 500 give 3 hits: one now, one after 0.5 s
                        // through m_hurt_tick, and the last when m_tick runs out.
                        m_hurt_nums = m_effect_data.time / m_effect_data.frequency + 1;
                    }
                }
                break;
        }

        DamageOnce(m_core_engine, _list);
        // m_tick has to be started after DamageOnce so the first hit is not counted against the
        // duration.
        m_tick = GetCostTime();
    }

    /// <summary>
    /// Reads a level-scaled number from a config string. A string without '+' is parsed as a plain
    /// float. Otherwise the text before the first '+' is the base value, the text between the last
    /// '/' and the last ')' of the second part is read as a divisor, and the text after the last
    /// '*' is read as a multiplier. Any text after a second '+' is ignored, and float.Parse throws
    /// if a piece is not numeric.
    /// </summary>
    private float ParseValue(string _info, int _level)
    {
        if (_info.Contains("+"))
        {
            string[] values = _info.Split('+');

            float base_value = float.Parse(values[0]);

            int last_index = values[1].LastIndexOf(')');
            int last_index1 = values[1].LastIndexOf('/');
            string simpy = values[1].Substring(last_index1 + 1, last_index - last_index1 - 1);
            float last = float.Parse(simpy);
            int last_index2 = values[1].LastIndexOf('*');
            string simpy1 = values[1].Substring(last_index2 + 1);
            float ret = float.Parse(simpy1);

            return base_value + ((_level - 1f) / last) * ret;
        }
        return float.Parse(_info);
    }

    private float GetDamageOffset()
    {
        // The percent field is stored so that 10000 means 1.0; for example, 15000 scales the
        // attack attribute by 1.5.
        return ParseValue(m_effect_data.pecent, (int)m_lv) * 0.0001f;
    }

    private float GetDamageAdd()
    {
        return ParseValue(m_effect_data.ext_value, (int)m_lv);
    }

    /// <summary>
    /// Handles one hit pass. It selects the sprite targets, sends an UnhitMsg to the AI brain for
    /// each sprite left out, and works out a fixed share of total_damage if one is set. It then
    /// hits each target that can be attacked and is not immune, applies props, and schedules the
    /// next repeat.
    /// </summary>
    private void DamageOnce(CoreEngine _core_engine, List<IAction> _list)
    {
        int damage = 0;

        // A positive value is an extra talent effect id that is applied to every target actually
        // hit in this pass.
        int ext_e = m_self.GetTalentDamageExternEffect((int)m_skill_id, m_effect_data.id);

        List<CoreSprite> realTarget = R3SkillDef.SelectTargetList(_core_engine, m_self, m_base_target, m_current_target, m_effect_data.target_info, m_share_data);

        if (God.GetSingle() != null && _core_engine != null)
        {
            // This iterates the global engine's sprite list, so it sends one UnhitMsg for every
            // sprite that is not in realTarget, not just one per pass.
            for (int i = 0; i < God.GetSingle().GetEngine().Core.GetSpriteList().Count; i++)
            {
                CoreSprite als = God.GetSingle().GetEngine().Core.GetSpriteList()[i];
                if (!realTarget.Contains(als))
                {
                    _core_engine.GetAiBrain().UnhitMsg(m_self, (int)m_skill_id);
                }
            }
        }
        if (m_effect_data.total_damage > 0 && realTarget.Count > 0)
        {
            // A positive total_damage is split evenly, and integer division drops the remainder.
            // For example, 900 over 4 targets gives 225 each. With no targets the split is skipped
            // and the damage stays 0.
            damage = m_effect_data.total_damage / realTarget.Count;
        }

        for (int i = 0; i < realTarget.Count; ++i)
        {
            bool b_can = true;
            List<int> types = realTarget[i].GetBufferTypeList();
            // If any buffer on the target lists this effect's id in its xDamage set, the target is
            // immune to this effect and also skips the talent extra effect.
            for (int b = 0; b < types.Count; b++)
            {
                int tmp = types[b];

                if (StaticDatar.G.m_NBufferXDamage_dic.ContainsKey(tmp))
                {
                    if (StaticDatar.G.m_NBufferXDamage_dic[tmp].xDamage.Contains(m_effect_data.id))
                    {
                        b_can = false;
                        break;
                    }
                }
            }
            if (realTarget[i].CanBeAttack() && b_can == true)
            {
                // A fixed share always takes the hurt path through HurtOneByDamage, whatever the
                // effect type; otherwise AttackOne dispatches on the type.
                if (damage > 0)
                {
                    AttackOneByDamage(_core_engine, realTarget[i], damage, _list);
                }
                else
                {
                    AttackOne(_core_engine, realTarget[i], _list);
                }
                if (ext_e > 0)
                {
                    TakeEffect(ext_e, realTarget[i], _list, m_share_data);
                }
            }
        }

        // Props are selected separately from sprites, and AttackProp only damages them for
        // ATTACK_HURT.
        List<CoreProp> realPropTarget = R3SkillDef.SelectPropList(_core_engine, m_self, m_effect_data.target_info, m_share_data);
        for (int i = 0; i < realPropTarget.Count; ++i)
        {
            AttackProp(_core_engine, realPropTarget[i], _list);
        }

        // The pass just dealt is subtracted here. A repeat is scheduled only while more than one
        // hit remains, because the last hit is left for the m_tick expiry in LogicUpdate. For
        // example, with 3 hits the count goes 3 to 2 (schedule), 2 to 1 (none), and then the
        // duration end deals the third.
        m_hurt_nums--;
        if (m_hurt_nums > 1)
        {
            m_hurt_tick = m_effect_data.frequency * 0.001f;
        }
    }

    /// <summary>
    /// Computes a heal roll for the target and applies it right away.
    /// </summary>
    private void ZhiliaoOne(CoreEngine _core_engine, CoreSprite _target, List<IAction> _list)
    {
        SkillDamageInfo sdi = MakeZhiLiao(_core_engine, _target, _list);
        ZhiliaoLogic(_core_engine, m_self, _target, sdi, m_effect_data, _list, (int)m_skill_id);
    }

    /// <summary>
    /// Computes a heal amount. It starts from the caster's attack stat for the damage type, scaled
    /// by the percent and flat values plus the talent extra. It then multiplies by the caster's
    /// skill and heal bonuses and by the target's received-heal bonus plus the talent offset. After
    /// that it rolls a crit and applies any on-hit effects.
    /// </summary>
    private SkillDamageInfo MakeZhiLiao(CoreEngine _core_engine, CoreSprite _target, List<IAction> _list)
    {
        SkillDamageInfo sdi = new SkillDamageInfo();

        float base_v = 0.0f;
        HurtValueType hvt = (HurtValueType)m_effect_data.damage_type;
        switch (hvt)
        {
            case HurtValueType.PHY:
            case HurtValueType.TRUE:
                base_v = m_self.GetAtt(AttType.PHY_ATTACK);
                break;
            case HurtValueType.MAGIC:
                base_v = m_self.GetAtt(AttType.MAGIC_ATTACK);
                break;
        }
        // The 0.0001 factors read attributes so that 10000 means +100%; for example,
        // SKILL_DAMAGE_UP 1000 plus MAKE_ZHILIAO 1500 gives a multiplier of 1.25.
        float damage = (base_v * GetDamageOffset() + GetDamageAdd() + m_self.GetTalentZhiliaoExtern(_target, (int)m_skill_id)) * (1.0f + (m_self.GetAtt(AttType.SKILL_DAMAGE_UP) + m_self.GetAtt(AttType.MAKE_ZHILIAO)) * 0.0001f) * (1.0f + _target.GetAtt(AttType.BE_ZHILIAO) * 0.0001f + m_self.GetTalentZhiliaoOffset(_target, (int)m_skill_id));

        // One roll from 1 to 100 is compared with the crit chance in percent.
        int base_rand = DRandomer.Single().Range(1, 101);

        AttackState as_ = AttackState.NORMAL;
        int c_crit = 0;
        if (m_effect_data.b_must_crit == 1)
        {
            c_crit = 100;
        }
        else
        {
            // The ratings are scaled by 0.01 into whole percents and truncated. For example,
            // CRIT_RATING 1500 plus critical_rating 500 gives 20, so rolls 1 to 20 crit. Unlike
            // the hurt path, the target's crit resistance is not subtracted here.
            c_crit = (int)(m_self.GetAtt(AttType.CRIT_RATING) * 0.01f + m_effect_data.critical_rating * 0.01f + m_self.GetTalentCritOffset(_target, (int)m_skill_id) * 0.01f + m_self.GetTalentCritExtern(_target, (int)m_skill_id) * 0.01f);
        }
        sdi.crit_rate = c_crit;

        // The crit multiplier is stored in sdi even when no crit happens, so DotZhiliaoOne can
        // pass it on for later ticks.
        float real_crit_damage = sdi.crit_offset = (1.0f + m_self.GetAtt(AttType.CRIT_DAMAGE) * 0.0001f);
        if (base_rand <= c_crit)
        {
            // A crit multiplies the heal, adds the flat crit bonus, and truncates to int; for
            // example, 400 × 1.5 + 50 gives 650.
            damage = (int)(damage * real_crit_damage + m_effect_data.critical_strike_demage);
            as_ = AttackState.CRIT;
            m_self.SkillEventNotify(CoreSkillEvent.SKILL_CRIT_TO_SELF, (int)m_skill_id, _core_engine, m_self, _list);
            m_self.SkillEventNotify(CoreSkillEvent.SKILL_CRIT_TO_OTHER, (int)m_skill_id, _core_engine, _target, _list);
        }
        // Any heal of 1 or less, including a negative one, becomes exactly 1.
        if (damage <= 1.0f)
        {
            damage = 1.0f;
        }

        // Each positive id in damage_hit_effect builds a new effect at this skill's level, bound
        // to this target, and runs it through the engine; zero and negative ids are skipped.
        for (int i = 0; i < m_effect_data.damage_hit_effect.Count; ++i)
        {
            int hit_effect = m_effect_data.damage_hit_effect[i];
            if (hit_effect > 0)
            {
                SkillEffectInfo sei = new SkillEffectInfo();
                sei.e = hit_effect;
                SkillEffect ef = SkillEffectPlayer.BuildSkillEffect(sei, (int)m_lv);
                ef.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _target, m_share_data);
                m_core_engine.TakeEffect((int)m_skill_id, ef, _target, _list);
            }
        }

        sdi.attack_state = as_;
        // raw_damage is the post-crit amount here, unlike MakeHurt, where it is taken before
        // immunity and crit.
        sdi.damage = sdi.raw_damage = damage;
        sdi.damage_type = hvt;

        return sdi;
    }

    /// <summary>
    /// Applies a computed heal. It informs the AI brain if there is one, records the heal for the
    /// caster's stats, and raises the target's HP through the engine. It then queues the hit effect
    /// and sound. Being static, it can also be called for heals that do not come from an instance.
    /// </summary>
    public static void ZhiliaoLogic(CoreEngine _core, CoreSprite _self, CoreSprite _target, SkillDamageInfo _sdi, JDNSkillEffectDamage _effect_data, List<IAction> _list, int _skill_id)
    {
        if (_core.GetAiBrain() != null)
        {
            _core.GetAiBrain().HealMsg(_self, _target, _sdi.damage, _skill_id);
        }

        _self.AddTjZhiliao(_skill_id, _target.GetID(), _target.GetGlobalId(), (int)_sdi.damage, (_sdi.attack_state == AttackState.CRIT));

        // The new HP passed is the current HP plus the truncated heal; any limit on the result is
        // left to HpChange.
        _core.HpChange(_target.GetID(), (int)_sdi.damage, _target.GetHp() + (int)_sdi.damage, _sdi.attack_state, _self.GetID(), _list, new Vector3(_effect_data.power.x, _effect_data.power.y, _effect_data.power.z), true, false);
        // The effect is skipped if the target recently showed the same one, which avoids stacking
        // repeats. The ids are indexed directly here, so they must exist in their tables.
        if (_effect_data.hit_fx > 0 && !_target.CheckRecentFx(_effect_data.hit_fx))
        {
            // The direction points from the target back toward the caster and is normalised for
            // the effect's orientation.
            Vector3 dir = _self.GetPos() - _target.GetPos();
            RaPlayFxByHero fx = new RaPlayFxByHero(_target.GetID(), Single<FightState>.Instance.GetFxGId(), StaticDatar.G.m_NSkillEffectFx_dic[_effect_data.hit_fx], _self.GetID(), _skill_id, dir.normalized);
            _list.Add(fx);
        }
        if (_effect_data.hit_se > 0)
        {
            JDNSkillEffectSe se = StaticDatar.G.m_NSkillEffectSe_dic[_effect_data.hit_se];
            RaPlaySound ps = new RaPlaySound(se.file_name, se.delay, _target.GetPos());
            _list.Add(ps);
        }
    }

    /// <summary>
    /// Builds a hit from a fixed damage amount, as split in DamageOnce. It applies only type
    /// immunity and shield absorption; there is no defence, crit, dodge or block.
    /// </summary>
    private SkillDamageInfo MakeHurtByDamage(CoreEngine _core_engine, CoreSprite _target, int _damage, List<IAction> _list)
    {
        SkillDamageInfo sdi = new SkillDamageInfo();

        HurtValueType hvt = (HurtValueType)m_effect_data.damage_type;
        Vector3 dir = _target.GetPos() - m_self.GetPos();
        dir.Normalize();

        // raw_damage keeps the amount before immunity or shield reduce it.
        sdi.raw_damage = (float)_damage;

        AttackState as_ = AttackState.NORMAL;
        switch (hvt)
        {
            case HurtValueType.PHY:
            // TRUE damage is checked against physical immunity, the same as PHY; invincibility
            // blocks every type.
            case HurtValueType.TRUE:
                {
                    if (_target.StateCheck(AttType.WULI_MIANYI) ||
                        _target.StateCheck(AttType.WU_DI))
                    {
                        _damage = 0;
                        as_ = AttackState.MIAN_YI;
                    }
                    break;
                }
            case HurtValueType.MAGIC:
                {
                    if (_target.StateCheck(AttType.MAGIC_MIANYI) ||
                        _target.StateCheck(AttType.WU_DI))
                    {
                        _damage = 0;
                        as_ = AttackState.MIAN_YI;
                    }
                    break;
                }
        }

        if (_target.GetDun() > 0)
        {
            // A shield absorbs after the immunity check and overrides the state to XI_SHOU, even
            // when immunity already made the damage 0.
            _damage = _target.CostDun(_damage, _list);
            as_ = AttackState.XI_SHOU;
        }

        for (int i = 0; i < m_effect_data.damage_hit_effect.Count; ++i)
        {
            int hit_effect = m_effect_data.damage_hit_effect[i];
            if (hit_effect > 0)
            {
                SkillEffectInfo sei = new SkillEffectInfo();
                sei.e = hit_effect;
                SkillEffect ef = SkillEffectPlayer.BuildSkillEffect(sei, (int)m_lv);
                ef.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _target, m_share_data);
                m_core_engine.TakeEffect((int)m_skill_id, ef, _target, _list);
            }
        }

        sdi.damage = (float)_damage;
        sdi.attack_state = as_;
        sdi.damage_type = hvt;

        return sdi;
    }

    /// <summary>
    /// Computes one full damage roll against a target. The steps run in order: base damage with
    /// defence, facing reduction, random spread, immunity, then a single roll for dodge, block or
    /// crit. Next come life steal and rebound, shield absorption, on-hit effects, and finally the
    /// heal or damage to the caster. Each later step works on the amount left by the earlier ones.
    /// </summary>
    private SkillDamageInfo MakeHurt(CoreEngine _core_engine, CoreSprite _target, List<IAction> _list)
    {
        SkillDamageInfo sdi = new SkillDamageInfo();

        float base_value = 0.0f;
        float def_offset = 1.0f;
        HurtValueType hvt = (HurtValueType)m_effect_data.damage_type;
        switch (hvt)
        {
            case HurtValueType.PHY:
            case HurtValueType.TRUE:
                {
                    base_value = m_self.GetAtt(AttType.PHY_ATTACK);
                    if (m_effect_data.b_ignore_defence != 1)
                    {
                        // PRICK_EFFECT cuts the target's defence by its share in ten-thousandths,
                        // and the result is clamped at 0 so high penetration cannot raise damage.
                        float phy_defence = _target.GetAtt(AttType.PHY_DEFENCE) * (1.0f - m_self.GetAtt(AttType.PRICK_EFFECT) * 0.0001f);
                        phy_defence = Mathf.Max(0.0f, phy_defence);
                        // The defence factor falls as defence grows against a curve set by the
                        // caster's level; for example, defence 1000 against a level term of 1000
                        // gives 1 - 1000/2000 = 0.5. When b_ignore_defence is 1, the factor stays
                        // at 1.
                        def_offset = 1.0f - phy_defence / (phy_defence + StaticDatar.G.m_gontshi_config_dic["phy_defence_M"].val * m_self.GetLv() + StaticDatar.G.m_gontshi_config_dic["phy_defence_N"].val);
                    }
                    break;
                }
            case HurtValueType.MAGIC:
                {
                    base_value = m_self.GetAtt(AttType.MAGIC_ATTACK);
                    if (m_effect_data.b_ignore_defence != 1)
                    {
                        float mag_defence = _target.GetAtt(AttType.MAGIC_DEFENCE) * (1.0f - m_self.GetAtt(AttType.PRICK_EFFECT) * 0.0001f);
                        mag_defence = Mathf.Max(0.0f, mag_defence);
                        def_offset = 1.0f - mag_defence / (mag_defence + StaticDatar.G.m_gontshi_config_dic["mag_defence_M"].val * m_self.GetLv() + StaticDatar.G.m_gontshi_config_dic["phy_defence_N"].val);
                    }
                    break;
                }
        }

        Vector3 dir = _target.GetPos() - m_self.GetPos();
        dir.Normalize();

        // dir points from the caster to the target, so a dot of -0.5 or less means the target's
        // forward points back at the caster within 60 degrees. Only then is the target's face
        // reduction applied.
        float dot = Vector3.Dot(dir, _target.GetFowrad());
        float damage = (base_value * GetDamageOffset() + GetDamageAdd() + m_self.GetTalentDamageExtern(_target, (int)m_skill_id)) * def_offset * (1.0f + (m_self.GetAtt(AttType.SKILL_DAMAGE_UP) + m_self.GetAtt(AttType.MAKE_HURT)) * 0.0001f) * (1.0f + _target.GetAtt(AttType.BE_HURT)*0.0001f + m_self.GetTalentDamageOffset(_target, (int)m_skill_id));
        if (dot <= -0.5f)
        {
            damage *= (1.0f - _target.GetFaceMianShang());
        }


        float floatValupper = float.Parse(StaticDatar.G.m_base_dic["DamageFlowMin"].val);
        float floatValdown = float.Parse(StaticDatar.G.m_base_dic["DamageFlowMax"].val);
        // Rolls a percent spread between the negative of the first config value and the second;
        // for example, values 5 and 5 scale damage by somewhere in 0.95 to 1.05.
        float yuzhishang = DRandomer.Single().Range(-floatValupper, floatValdown);
        damage *= (1.0f + yuzhishang*0.01f);
        // raw_damage keeps the amount before immunity, dodge, block, crit and shield.
        sdi.raw_damage = damage;

        float ext_hurt = 0.0f;
        float fan_tan = 0.0f;
        // This single roll is reused for dodge, block and crit, so those outcomes depend on each
        // other and cannot all happen at once.
        int base_rand = DRandomer.Single().Range(1, 101);

        AttackState as_ = AttackState.NORMAL;
        switch (hvt)
        {
            case HurtValueType.PHY:
            case HurtValueType.TRUE:
                {
                    if (_target.StateCheck(AttType.WULI_MIANYI) ||
                        _target.StateCheck(AttType.WU_DI))
                    {
                        damage = 0.0f;
                        as_ = AttackState.MIAN_YI;
                    }
                    break;
                }
            case HurtValueType.MAGIC:
                {
                    if (_target.StateCheck(AttType.MAGIC_MIANYI) ||
                        _target.StateCheck(AttType.WU_DI))
                    {
                        damage = 0.0f;
                        as_ = AttackState.MIAN_YI;
                    }
                    break;
                }
        }

        // An immune hit skips crit, dodge and block entirely, so it raises no hit or miss events.
        if (as_ != AttackState.MIAN_YI)
        {
            int c_crit = 0;

            if (m_effect_data.b_must_crit == 1)
            {
                c_crit = 100;
            }
            else
            {
                // Works like the heal crit chance, except that the target's DE_CRIT_RATING is
                // subtracted, which can push the chance to 0 or below so that no roll crits.
                c_crit = (int)(m_self.GetAtt(AttType.CRIT_RATING) * 0.01f + m_effect_data.critical_rating * 0.01f - _target.GetAtt(AttType.DE_CRIT_RATING) * 0.01f + m_self.GetTalentCritOffset(_target, (int)m_skill_id) * 0.01f + m_self.GetTalentCritExtern(_target, (int)m_skill_id) * 0.01f);
            }
            sdi.crit_rate = c_crit;

            float real_crit_damage = sdi.crit_offset = (1.0f + m_self.GetAtt(AttType.CRIT_DAMAGE) * 0.0001f - _target.GetAtt(AttType.CRIT_DAMAGE_SUB) * 0.0001f);
            // When b_must_ig_doge is 1, the dodge check is skipped.
            if (m_effect_data.b_must_ig_doge != 1 && base_rand <= (_target.GetAtt(AttType.DODGE_RATING) - m_self.GetAtt(AttType.HIT_RATING) + 10000.0f) * 0.01f)
            {
                damage = 0.0f;
                as_ = AttackState.DODGE;
                // A dodge zeroes the damage, runs the optional miss effect on the target, raises
                // BE_MISS on the target, and queues the dodge action.
                if (m_effect_data.damage_miss_effect > 0)
                {
                    SkillEffectInfo sei = new SkillEffectInfo();
                    sei.e = m_effect_data.damage_miss_effect;
                    SkillEffect ef = SkillEffectPlayer.BuildSkillEffect(sei, (int)m_lv);
                    ef.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _target, m_share_data);
                    _core_engine.TakeEffect((int)m_skill_id, ef, _target, _list);
                }
                _target.SkillEventNotify(CoreSkillEvent.BE_MISS, 0, _core_engine, null, _list);
                RaShanBi raSB = new RaShanBi(_target.GetID());
                _list.Add(raSB);
            }
            else
            {
                // Hit events fire for every non-dodged hit, before block or crit is decided.
                m_self.SkillEventNotify(CoreSkillEvent.SKILL_HIT_TO_SELF, (int)m_skill_id, _core_engine, m_self, _list);
                m_self.SkillEventNotify(CoreSkillEvent.SKILL_HIT_TO_OTHER, (int)m_skill_id, _core_engine, _target, _list);
                // Block is tested before crit, so a blocked hit can never crit. It subtracts the
                // truncated block value and skips the minimum-of-1 rule.
                if (base_rand <= _target.GetAtt(AttType.BLOCK_RATING) * 0.01f)
                {
                    damage = Mathf.Max(0.0f, damage - (int)_target.GetAtt(AttType.BLOCK_VALUE));
                    as_ = AttackState.BLOCK;
                }
                else if (base_rand <= c_crit)
                {
                    damage = (int)(damage * real_crit_damage + m_effect_data.critical_strike_demage);
                    as_ = AttackState.CRIT;
                    m_self.SkillEventNotify(CoreSkillEvent.SKILL_CRIT_TO_SELF, (int)m_skill_id, _core_engine, m_self, _list);
                    m_self.SkillEventNotify(CoreSkillEvent.SKILL_CRIT_TO_OTHER, (int)m_skill_id, _core_engine, _target, _list);
                }
                else if (damage <= 1.0f)
                {
                    damage = 1.0f;
                }
            }
        }
       
        // Life steal and rebound each use a fresh roll and are based on the damage before the
        // target's shield absorbs any of it.
        if (damage > 0)
        {
            base_rand = DRandomer.Single().Range(1, 101);
            if (base_rand <= m_self.GetAtt(AttType.SUCK_RATING) * 0.01f)
            {
                ext_hurt = damage * m_self.GetAtt(AttType.SUCK_EFFECT) * 0.0001f;
            }
            base_rand = DRandomer.Single().Range(1, 101);
            if (base_rand <= _target.GetAtt(AttType.REBOUND_RATING) * 0.01f)
            {
                fan_tan = damage * _target.GetAtt(AttType.REBOUND_EFFECT) * 0.0001f;
            }
        }

        // The target's shield takes damage after the steal and rebound amounts are fixed, and the
        // state becomes XI_SHOU.
        if (_target.GetDun() > 0)
        {
            damage = _target.CostDun((int)damage, _list);
            as_ = AttackState.XI_SHOU;
        }

        for (int i = 0; i < m_effect_data.damage_hit_effect.Count; ++i)
        {
            int hit_effect = m_effect_data.damage_hit_effect[i];
            if (hit_effect > 0)
            {
                SkillEffectInfo sei = new SkillEffectInfo();
                sei.e = hit_effect;
                SkillEffect ef = SkillEffectPlayer.BuildSkillEffect(sei, (int)m_lv);
                ef.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _target, m_share_data);
                m_core_engine.TakeEffect((int)m_skill_id, ef, _target, _list);
            }
        }

        // Nothing is given back to the caster if the caster is already dead.
        if (m_self.GetHp() > 0)
        {
            if (ext_hurt > 0)
            {
                AttackState est = AttackState.NORMAL;
                // Life steal raises the caster's HP; the target is passed as the source.
                _core_engine.HpChange(m_self.GetID(), (int)ext_hurt, m_self.GetHp() + (int)ext_hurt, est, _target.GetID(), _list, new Vector3(m_effect_data.power.x, m_effect_data.power.y, m_effect_data.power.z), true, false);
            }
            if (fan_tan > 0)
            {
                AttackState est = AttackState.NORMAL;
                if (m_self.GetDun() > 0)
                {
                    fan_tan = m_self.CostDun((int)fan_tan, _list);
                    est = AttackState.XI_SHOU;
                }
                // Rebound lowers the caster's HP by the truncated amount.
                _core_engine.HpChange(m_self.GetID(), -(int)fan_tan, m_self.GetHp() - (int)fan_tan, est, _target.GetID(), _list, new Vector3(m_effect_data.power.x, m_effect_data.power.y, m_effect_data.power.z), true, false);
            }
        }

        sdi.damage = damage;
        sdi.attack_state = as_;
        sdi.damage_type = hvt;

        return sdi;
    }

    /// <summary>
    /// Raises HIT_ENEMY on the caster and BE_HIT on the target before any roll is made, so those
    /// reactions happen even if the hit is later dodged. It then applies the result through
    /// HurtLogic.
    /// </summary>
    private void HurtOne(CoreEngine _core_engine, CoreSprite _target, List<IAction> _list)
    {
        m_self.SkillEventNotify(CoreSkillEvent.HIT_ENEMY, 0, _core_engine, _target, _list);
        if (_target != null)
        {
            _target.SkillEventNotify(CoreSkillEvent.BE_HIT, 0, _core_engine, m_self, _list);
        }
        SkillDamageInfo sdi = MakeHurt(_core_engine, _target, _list);
        HurtLogic(_core_engine, m_self, m_base_target, _target, _list, sdi.damage, sdi.damage_type, sdi.attack_state, m_effect_data, (int)m_lv, (int)m_skill_id, m_share_data);
    }

    /// <summary>
    /// Same event order as HurtOne, but with a fixed damage share instead of a full roll.
    /// </summary>
    private void HurtOneByDamage(CoreEngine _core_engine, CoreSprite _target, int _damage, List<IAction> _list)
    {
        m_self.SkillEventNotify(CoreSkillEvent.HIT_ENEMY, 0, _core_engine, _target, _list);
        if (_target != null)
        {
            _target.SkillEventNotify(CoreSkillEvent.BE_HIT, 0, _core_engine, m_self, _list);
        }
        SkillDamageInfo sdi = MakeHurtByDamage(_core_engine, _target, _damage, _list);
        HurtLogic(_core_engine, m_self, m_base_target, _target, _list, sdi.damage, sdi.damage_type, sdi.attack_state, m_effect_data, (int)m_lv, (int)m_skill_id, m_share_data);
    }

    /// <summary>
    /// Applies computed damage to a living target. It sets the last hitter, may interrupt a
    /// monster's skill, informs the AI brain, records the damage for stats and lowers HP through
    /// the engine. Effects and sounds are queued only if some damage was recorded.
    /// </summary>
    public static void HurtLogic(CoreEngine _core_engine, CoreSprite _self, CoreSprite _base_target, CoreSprite _target, List<IAction> _list, float _damage, HurtValueType damageType, AttackState _as, JDNSkillEffectDamage _effect_data, int _lv, int _skill_id, SkillShareData _share_data)
    {
        if (_target.GetHp() > 0)
        {
            _target.SetLastHiter(_self);
            // Only monsters are interrupted here, and only if they allow it and their table row
            // has b_no_hurt equal to 0.
            if (_target.CanCancleSkillByDamage() && _target.GetRawInfo().IsMonster() && StaticDatar.G.m_Monster_dic[_target.GetRawInfo().sid].b_no_hurt == 0)
            {
                _target.FinishSkill(false);
                _core_engine.GetSkillPlayer().Cancel(_target, _list, false);
            }

            if (_core_engine.GetAiBrain() != null)
            {
                _core_engine.GetAiBrain().AttackMsg(_self, _target, _damage, damageType, _as, _skill_id);
            }

            // A missing power is filled in on the shared effect row, so later calls reuse the same
            // object.
            if (_effect_data.power == null)
            {
                _effect_data.power = new SePowerInfo();
            }

            int tjvalue = 0;
            // The recorded damage is capped at the target's current HP; for example, 500 damage
            // against 300 HP records 300.
            if (_damage > _target.GetHp())
            {
                tjvalue = _target.GetHp();
            }
            else
            {
                tjvalue = (int)_damage;
            }
            _self.AddTjDamage(_skill_id, _target.GetID(), _target.GetGlobalId(), tjvalue, (_as == AttackState.CRIT));

            // The last flag depends on the b_s field of the skill's first Coll entry, so that
            // skill id must exist in the skill table with at least one Coll entry.
            _core_engine.HpChange(_target.GetID(), -(int)_damage, _target.GetHp() - (int)_damage, _as, _self.GetID(), _list, new Vector3(_effect_data.power.x, _effect_data.power.y, _effect_data.power.z), (StaticDatar.G.m_NSkill_dic[_skill_id].Coll[0].b_s == 0), false);


            // Zero or negative recorded damage, for example after immunity, dodge or full shield
            // absorption, queues no effect or sound.
            if (tjvalue > 0)
            {
                if (_effect_data.hit_fx > 0)
                {
                    if (StaticDatar.G.m_NSkillEffectFx_dic.ContainsKey(_effect_data.hit_fx))
                    {
                        Vector3 dir = _self.GetPos() - _target.GetPos();
                        if (!_target.CheckRecentFx(_effect_data.hit_fx))
                        {
                            RaPlayFxByHero fx = new RaPlayFxByHero(_target.GetID(), Single<FightState>.Instance.GetFxGId(), StaticDatar.G.m_NSkillEffectFx_dic[_effect_data.hit_fx], _self.GetID(), _skill_id, dir.normalized);
                            _list.Add(fx);
                        }
                    }
                    else
                    {
                        {
                            // Unlike ZhiliaoLogic, a missing effect or sound id only logs a
                            // warning here and does not stop the hit.
                            Debug.LogWarning("特效:" + _effect_data.hit_fx + " 为空，请检查");
                        }
                    }
                }
                if (_effect_data.hit_se > 0)
                {
                    if (StaticDatar.G.m_NSkillEffectSe_dic.ContainsKey(_effect_data.hit_se))
                    {
                        JDNSkillEffectSe se = StaticDatar.G.m_NSkillEffectSe_dic[_effect_data.hit_se];
                        RaPlaySound ps = new RaPlaySound(se.file_name, se.delay, _target.GetPos());
                        _list.Add(ps);
                    }
                    else
                    {
                        Debug.LogWarning("音效:" + _effect_data.hit_se + " 为空，请检查");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Props only take damage from ATTACK_HURT. It uses attack, percent, flat value and caster
    /// bonuses, with no defence, talent, crit or spread, and truncates to int before updating the
    /// prop and queuing its HP-change action.
    /// </summary>
    private void AttackProp(CoreEngine _core_engine, CoreProp _target, List<IAction> _list)
    {
        SkillDamageType st = (SkillDamageType)m_effect_data.type;
        if (st != SkillDamageType.ATTACK_HURT) return;

        // Starts as physical attack, so a damage type outside the switch still has a value.
        float base_v = m_self.GetAtt(AttType.PHY_ATTACK);
        HurtValueType hvt = (HurtValueType)m_effect_data.damage_type;
        switch (hvt)
        {
            case HurtValueType.PHY:
            case HurtValueType.TRUE:
                base_v = m_self.GetAtt(AttType.PHY_ATTACK);
                break;
            case HurtValueType.MAGIC:
                base_v = m_self.GetAtt(AttType.MAGIC_ATTACK);
                break;
        }
        float damage = (base_v * GetDamageOffset() + GetDamageAdd()) * (1.0f + (m_self.GetAtt(AttType.SKILL_DAMAGE_UP) + m_self.GetAtt(AttType.MAKE_HURT)) * 0.0001f);
        int final_damage = (int)damage;
        _target.UdpateHp(-final_damage);
        RaPropHpChange phc = new RaPropHpChange(_target.GetId(), -final_damage, m_self.GetID());
        _list.Add(phc);
    }

    /// <summary>
    /// Dead or null targets are skipped before anything is recorded.
    /// </summary>
    private void AttackOneByDamage(CoreEngine _core_engine, CoreSprite _target, int _damage, List<IAction> _list)
    {
        if (_target == null) return;
        if (_target.GetHp() <= 0) return;

        // The first target hit by the shared skill data fixes FirstHitPos; later hits from this or
        // other effects sharing the data leave it alone.
        if (m_share_data.HasHit == false)
        {
            m_share_data.HasHit = true;
            m_share_data.FirstHitPos = _target.GetCenter();
        }

        SkillDamageType st = (SkillDamageType)m_effect_data.type;
        HurtOneByDamage(_core_engine, _target, _damage, _list);
    }

    /// <summary>
    /// Dispatches on the effect type after recording the first hit. Only the five listed types act;
    /// any other type value leaves the target untouched.
    /// </summary>
    private void AttackOne(CoreEngine _core_engine, CoreSprite _target, List<IAction> _list)
    {
        if (_target == null) return;
        if (_target.GetHp() <= 0) return;

        if (m_share_data.HasHit == false)
        {
            m_share_data.HasHit = true;
            m_share_data.FirstHitPos = _target.GetCenter();
        }

        SkillDamageType st = (SkillDamageType)m_effect_data.type;
        switch (st)
        {
            case SkillDamageType.ATTACK_HURT:
                {
                    HurtOne(_core_engine, _target, _list);
                    break;
                }
            case SkillDamageType.ATTACK_ZHILIAO:
                {
                    ZhiliaoOne(_core_engine, _target, _list);
                    break;
                }
            case SkillDamageType.ATTACK_DOT_HURT:
                {
                    DotHurtOne(_core_engine, _target, _list);
                    break;
                }
            case SkillDamageType.ATTACK_DOT_ZHILIAO:
                {
                    DotZhiliaoOne(_core_engine, _target, _list);
                    break;
                }
            case SkillDamageType.ATTACK_DOT_XISHOU:
                {
                    XishouOne(_core_engine, _target, _list);
                    break;
                }
        }
    }

    /// <summary>
    /// Gives the target a shield built from the caster's attack, the percent and flat values, and
    /// talent bonuses. The shield lasts time milliseconds and carries the linked buffer row, or
    /// null if buffer_type is not in the table.
    /// </summary>
    private void XishouOne(CoreEngine _core, CoreSprite _target, List<IAction> _list)
    {
        if (_target.GetHp() <= 0) return;

        float base_v = 0.0f;
        HurtValueType hvt = (HurtValueType)m_effect_data.damage_type;
        switch (hvt)
        {
            case HurtValueType.PHY:
            case HurtValueType.TRUE:
                base_v = m_self.GetAtt(AttType.PHY_ATTACK);
                break;
            case HurtValueType.MAGIC:
                base_v = m_self.GetAtt(AttType.MAGIC_ATTACK);
                break;
        }
        float damage = (base_v * GetDamageOffset() + GetDamageAdd() + m_self.GetTalentSkilHunduExt((int)m_skill_id)) * (1.0f + (m_self.GetAtt(AttType.SKILL_DAMAGE_UP) * 0.0001f + m_self.GetTalentSkilHunduOffset((int)m_skill_id)));
       
        JDNBuffer tmp_buffer = null;
        if (StaticDatar.G.m_NBuffer_dic.ContainsKey(m_effect_data.buffer_type))
        {
            tmp_buffer = StaticDatar.G.m_NBuffer_dic[m_effect_data.buffer_type];
        }

        _target.PushDun(_core, (int)m_skill_id, m_effect_data.id, tmp_buffer, m_self, (int)damage, m_effect_data.time * 0.001f, _list);
    }

    /// <summary>
    /// Makes one full hurt roll now, including its dodge, crit, steal and rebound side effects, and
    /// hands the result to the target's damage-over-time handling.
    /// </summary>
    private void DotHurtOne(CoreEngine _core, CoreSprite _target, List<IAction> _list)
    {
        SkillDamageInfo sdi = MakeHurt(_core, _target, _list);
        _target.PushHurtDot(_core, m_self, m_base_target, _target, sdi, m_effect_data, m_share_data, _list);
    }

    /// <summary>
    /// Makes one heal roll now and passes the amount, crit chance and crit multiplier on to the
    /// target's heal-over-time handling.
    /// </summary>
    private void DotZhiliaoOne(CoreEngine _core, CoreSprite _target, List<IAction> _list)
    {
        SkillDamageInfo sdi = MakeZhiLiao(_core, _target, _list);
        _target.PushZhiliaoDot(_core, (int)m_skill_id, m_self, _target, (int)sdi.damage, sdi.crit_rate, sdi.crit_offset, m_effect_data, _list);
    }

    /// <summary>
    /// Runs the three countdowns in order: start delay, main duration, repeat interval. Because the
    /// delay comes first, a RealBegin fired here has its new m_tick and any m_hurt_tick reduced by
    /// the same _dtime in this call.
    /// </summary>
    public override void LogicUpdate(float _dtime, List<IAction> _list)
    {
        if (m_delay_tick > 0.0f)
        {
            m_delay_tick -= _dtime;
            if (m_delay_tick <= 0.0f)
            {
                m_delay_tick = -1.0f;
                RealBegin(_list);
            }
        }

        if (m_tick > 0.0f)
        {
            m_tick -= _dtime;
            if (m_tick <= 0.0f)
            {
                m_tick = -1.0f;
                // The duration end deals the final owed hit only if hits remain, repeats are
                // configured, and the caster is free to act. The effect is marked finished either
                // way.
                if (m_hurt_nums > 0 && m_effect_data.frequency > 0 && m_self.IsHeadFree())
                {
                    DamageOnce(m_core_engine, _list);
                }

                m_finish = true;
            }
        }

        if (m_hurt_tick > 0.0f)
        {
            m_hurt_tick -= _dtime;
            if (m_hurt_tick <= 0.0f)
            {
                m_hurt_tick = -1.0f;
                // If the caster cannot act when a repeat is due, the effect finishes early and no
                // further repeats are scheduled.
                if (m_self.IsHeadFree())
                {
                    DamageOnce(m_core_engine, _list);
                }
                else
                {
                    m_finish = true;
                }
            }
        }
    }

    public override void BuildCost()
    {
        // Duration comes from time in milliseconds, with a floor of 0.2 s; for example, time 50
        // gives 0.2 s and time 1500 gives 1.5 s.
        m_cost_time = m_effect_data.time * 0.001f;
        m_cost_time = Mathf.Max(m_cost_time, 0.2f);
    }

    public override float GetProgress()
    {
        // Rises from 0 toward 1 while m_tick counts down from the cost time to zero.
        return Mathf.Clamp01(1.0f - m_tick / m_cost_time);
    }
}
