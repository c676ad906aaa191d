/*
 * Runs a skill effect that places an area on the ground, either straight away or after a trap is
 * first armed and then set off. Begin and LogicUpdate drive everything: an optional delay runs
 * first, then RealBegin builds either the trap or the ground area. Each later tick, TrapUpdate or
 * GroundUpdate runs, followed by the shared end timer. When that timer runs out, or on Cancel,
 * Finish removes the effects and the buffers this instance placed. The area shape lives in m_sti;
 * TrapTake swaps it from the trap's shape to the ground's shape and reuses BuildGround at the trap
 * position.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SkillEffectGround : SkillEffect {
    /// <summary>
    /// True while the trap is armed and waiting; TrapTake clears it, so LogicUpdate then routes to
    /// GroundUpdate.
    /// </summary>
    private bool m_trap;
    /// <summary>
    /// Seconds left before Finish; -1 means no time limit. BuildTrap or BuildGround sets it from
    /// config milliseconds.
    /// </summary>
    private ObscuredFloat m_end_tick = -1;
    private JDNSkillEffectGround m_effect_data;
    /// <summary>
    /// Sprites that were inside the area on the last GroundUpdate, kept so that only changes fire
    /// PlayInOut enter and exit calls.
    /// </summary>
    private List<CoreSprite> m_in_list = new List<CoreSprite>();
    private SkillTargetInfo m_sti = new SkillTargetInfo();
    private ObscuredBool m_enemy_col_finish = false;
    private ObscuredBool m_team_col_finish = false;
    private ObscuredFloat m_trap_tick = -1;
    /// <summary>
    /// Active entries: periodic "bomb" entries from BuildGround and per-target buffer entries from
    /// PlayInOut.
    /// </summary>
    private List<SegEffect> m_effect_list = new List<SegEffect>();
    /// <summary>
    /// Expired entries are collected here during the loop and removed afterwards, so m_effect_list
    /// is not changed while it is being indexed.
    /// </summary>
    private List<SegEffect> m_remove_effect_list = new List<SegEffect>();
    private Vector3 m_trap_pos;
    private Vector3 m_ground_pos;
    /// <summary>
    /// Effect and model ids, where -1 means nothing is spawned. Each id is reset to -1 once its
    /// remove or play-Take action is queued, so it is not queued twice.
    /// </summary>
    private int m_trap_fxgid = -1;
    private int m_trap_fxgid1 = -1;
    private int m_fx_take_gid = -1;
    private int m_fx_static_gid = -1;
    private int m_model_id = -1;
    /// <summary>
    /// Remaining start delay in seconds; -1 means no delay is pending.
    /// </summary>
    private float m_delay_tick = -1;
    public SkillEffectGround(SkillEffectInfo _info, int _lv) : base(_info, _lv) {
        m_effect_data = StaticDatar.G.m_NSkillEffectGround_dic[_info.e];
    }
    public override void Begin(List<IAction> _list) {
        // Delay is configured in milliseconds; for example 500 becomes 0.5 s, and RealBegin then
        // runs from LogicUpdate.
        if (m_effect_data.delay_time > 0) {
            m_delay_tick = m_effect_data.delay_time * 0.001f;
        } else {
            RealBegin(_list);
        }
    }
    private void RealBegin(List<IAction> _list) {
        m_begin = true;
        m_trap = (m_effect_data.is_trap == 1);
        if (m_trap) {
            BuildTrap(_list);
        } else {
            m_sti.area = m_effect_data.area;
            m_sti.area_arg = m_effect_data.area_arg;
            m_sti.origin_offset = m_effect_data.origin_offset;
            // 999 acts as an effectively unlimited target count for the area query.
            m_sti.target_max = 999;
            Vector3 _center = R3SkillDef.GetCenter(m_self, m_base_target, m_current_target, m_sti, m_share_data);
            Vector3 forward = m_share_data.OrnDir;
            Matrix4x4 tmp = new Matrix4x4();
            // A 90° turn about Y maps the facing direction to its right-hand side; for example
            // forward (0,0,1) gives right (1,0,0).
            tmp.SetTRS(Vector3.zero, Quaternion.Euler(0, 90, 0), Vector3.one);
            Vector3 right = tmp.MultiplyVector(forward);
            // Offsets are in hundredths of a unit: index 1 moves along forward and index 0 along
            // right. For example [50, 200] moves the centre 2 units forward and 0.5 units right.
            _center += ((float)m_sti.origin_offset[1]) * forward * 0.01f;
            _center += ((float)m_sti.origin_offset[0]) * right * 0.01f;
            BuildGround(_center, _list);
        }
    }
    private void BuildTrap(List<IAction> _list) {
        // The trap uses its own area settings, and these stay in m_sti until TrapTake replaces
        // them with the ground area. TrapUpdate's collision test therefore uses the trap shape.
        NseTrapInfo trap = m_effect_data.trap;
        m_sti.area = trap.area;
        m_sti.area_arg = trap.area_arg;
        m_sti.origin_offset = trap.origin_offset;
        m_sti.target_max = 999;
        Vector3 _center = R3SkillDef.GetCenter(m_self, m_base_target, m_current_target, m_sti, m_share_data);
        // Unlike the ground path, the offset here follows the caster's own facing, not
        // m_share_data.OrnDir.
        _center += ((float)m_sti.origin_offset[1]) * m_self.GetFowrad() * 0.01f;
        _center += ((float)m_sti.origin_offset[0]) * m_self.GetRight() * 0.01f;
        m_trap_pos = _center;
        GroundOutType outType = (GroundOutType)trap.out_type;
        switch (outType) {
            case GroundOutType.TIME:
                // Trap lifetime in seconds. BuildGround can overwrite it later if the ground
                // config also has a TIME dependency.
                m_end_tick = trap.out_arg * 0.001f;
                break;
        }
        TrapActionType take_type = (TrapActionType)trap.action_type;
        switch (take_type) {
            case TrapActionType.TIME:
                // Time-triggered traps fire after this many seconds, counted down in TrapUpdate.
                m_trap_tick = trap.action_arg * 0.001f;
                break;
        }
        if (!string.IsNullOrEmpty(trap.model)) {
            // The model id is kept so the "Take" animation can be played on it when the trap fires
            // or the area expires.
            m_model_id = Single<FightState>.Instance.GetFxGId();
            RaBuildProp build_prop = new RaBuildProp(m_model_id, trap.model, _center);
            _list.Add(build_prop);
        }
        if (trap.fx > 0) {
            JDNSkillEffectFx fx_df = StaticDatar.G.m_NSkillEffectFx_dic[trap.fx];
            if (fx_df != null) {
                m_trap_fxgid = Single<FightState>.Instance.GetFxGId();
                // The effect ids are stored so that TrapTake or Finish can remove these looping
                // effects.
                RaPlayFxByPosDir ppd = new RaPlayFxByPosDir(m_trap_fxgid, -1, -1, -1, fx_df, _center, m_self.GetFowrad(), false);
                _list.Add(ppd);
            }
        }
        if (trap.fx1 > 0) {
            JDNSkillEffectFx fx_df = StaticDatar.G.m_NSkillEffectFx_dic[trap.fx1];
            if (fx_df != null) {
                m_trap_fxgid1 = Single<FightState>.Instance.GetFxGId();
                RaPlayFxByPosDir ppd = new RaPlayFxByPosDir(m_trap_fxgid1, -1, -1, -1, fx_df, _center, m_self.GetFowrad(), false);
                _list.Add(ppd);
            }
        }
    }
    private void BuildGround(Vector3 _pos, List<IAction> _list) {
        m_ground_pos = _pos;
        // Publishes the area centre in the shared skill data for other effects of the same skill
        // to read.
        m_share_data.BombPos = _pos;
        for (int i = 0; i < m_effect_data.dep_coll.Count; ++i) {
            TegDepInfo deps = m_effect_data.dep_coll[i];
            GroundOutType dep_type = (GroundOutType)deps.dep;
            // Ending conditions: TIME sets a countdown, while the two collision kinds only set
            // flags that GroundUpdate checks after applying a periodic effect.
            switch (dep_type) {
                case GroundOutType.TIME:
                    m_end_tick = deps.arg * 0.001f;
                    break;
                case GroundOutType.ENEMY_COL:
                    m_enemy_col_finish = true;
                    break;
                case GroundOutType.TEAM_COL:
                    m_team_col_finish = true;
                    break;
            }
        }
        for (int i = 0; i < m_effect_data.dtarget_info.Count; ++i) {
            TegTargetInfo deps = m_effect_data.dtarget_info[i];
            if (deps.effect <= 0) {
                continue;
            }
            // Type 1 entries repeat on a timer over everyone inside. Type 0 entries are handled in
            // PlayInOut as enter and exit buffers.
            switch (deps.action_type) {
                case 1:
                    SegEffect se = new SegEffect();
                    se.t_type = (GroundTargetType)deps.target;
                    // bomb_tick starts at 0, so the first GroundUpdate fires at once, then it
                    // repeats every bomb_time seconds. For example 500 gives 0.5 s.
                    se.bomb_time = deps.atction_arg * 0.001f;
                    se.bomb_tick = 0;
                    se.effect = deps.effect;
                    // has_release = true keeps Finish from trying to remove a buffer that these
                    // periodic entries never own.
                    se.has_release = true;
                    m_effect_list.Add(se);
                    break;
            }
        }
        if (m_effect_data.base_fx > 0) {
            JDNSkillEffectFx fx_df = StaticDatar.G.m_NSkillEffectFx_dic[m_effect_data.base_fx];
            if (fx_df != null) {
                m_fx_static_gid = Single<FightState>.Instance.GetFxGId();
                RaPlayFxByPosDir ppd = new RaPlayFxByPosDir(m_fx_static_gid, -1, -1, -1, fx_df, _pos, m_self.GetFowrad(), false);
                _list.Add(ppd);
            }
        }
        if (m_effect_data.se > 0) {
            if (StaticDatar.G.m_NSkillEffectSe_dic.ContainsKey(m_effect_data.se)) {
                JDNSkillEffectSe se_df = StaticDatar.G.m_NSkillEffectSe_dic[m_effect_data.se];
                RaPlaySound ppd = new RaPlaySound(se_df.file_name, se_df.delay, _pos);
                _list.Add(ppd);
            } else {
                // A missing sound id only logs a warning; the area is still built.
                Debug.LogWarning("音效:" + m_effect_data.se + " 为空，请检查");
            }
        }
    }
    private void Finish(List<IAction> _list) {
        if (m_trap_fxgid != -1) {
            RaRemoveFx remove = new RaRemoveFx(m_trap_fxgid);
            _list.Add(remove);
            m_trap_fxgid = -1;
        }
        if (m_trap_fxgid1 != -1) {
            RaRemoveFx remove = new RaRemoveFx(m_trap_fxgid1);
            _list.Add(remove);
            m_trap_fxgid1 = -1;
        }
        if (m_fx_static_gid != -1) {
            RaRemoveFx remove = new RaRemoveFx(m_fx_static_gid);
            _list.Add(remove);
            m_fx_static_gid = -1;
        }
        // Only buffer entries still in place, with has_release false, get their buffer removed.
        // This stops buffers from outliving the area.
        for (int i = 0; i < m_effect_list.Count; ++i) {
            SegEffect se = m_effect_list[i];
            if (!se.has_release) {
                if (se.buffer != null) {
                    se.target.RemoveBuffer(se.buffer, _list);
                }
                se.has_release = true;
            }
        }
        m_finish = true;
    }
    public override bool CanCancel() {
        // Cancelling is only possible during the start delay, before RealBegin has run.
        return !m_begin;
    }
    public override void LogicUpdate(float _dtime, List<IAction> _list) {
        if (m_delay_tick > 0) {
            m_delay_tick -= _dtime;
            // This returns even on the tick that RealBegin runs, so the first trap or ground
            // update happens on the next tick.
            if (m_delay_tick <= 0) {
                m_delay_tick = -1;
                RealBegin(_list);
            }
            return;
        }
        if (m_trap) {
            TrapUpdate(_dtime, _list);
        } else {
            GroundUpdate(_dtime, _list);
        }
        if (m_end_tick >= 0) {
            m_end_tick -= _dtime;
            if (m_end_tick <= 0) {
                // If the model was not already triggered by TrapTake, it plays "Take" as the area
                // expires.
                if (m_model_id != -1) {
                    RaObjectPlayAni proa = new RaObjectPlayAni(m_model_id, "Take", true);
                    _list.Add(proa);
                    m_model_id = -1;
                }
                m_end_tick = -1;
                Finish(_list);
            }
        }
    }
    private void TrapTake(Vector3 _pos, List<IAction> _list) {
        if (m_trap_fxgid != -1) {
            RaRemoveFx remove = new RaRemoveFx(m_trap_fxgid);
            _list.Add(remove);
            m_trap_fxgid = -1;
        }
        if (m_trap_fxgid1 != -1) {
            RaRemoveFx remove = new RaRemoveFx(m_trap_fxgid1);
            _list.Add(remove);
            m_trap_fxgid1 = -1;
        }
        // Switches to ground mode. The area query from now on uses the ground's shape and offset
        // instead of the trap's.
        m_trap = false;
        m_sti.area = m_effect_data.area;
        m_sti.area_arg = m_effect_data.area_arg;
        m_sti.origin_offset = m_effect_data.origin_offset;
        m_sti.target_max = 999;
        if (m_model_id != -1) {
            RaObjectPlayAni proa = new RaObjectPlayAni(m_model_id, "Take", true);
            _list.Add(proa);
            m_model_id = -1;
        }
        if (m_effect_data.fx > 0) {
            JDNSkillEffectFx fx_df = StaticDatar.G.m_NSkillEffectFx_dic[m_effect_data.fx];
            if (fx_df != null) {
                m_fx_take_gid = Single<FightState>.Instance.GetFxGId();
                RaPlayFxByPos ppp = new RaPlayFxByPos(m_fx_take_gid, -1, -1, fx_df, _pos);
                _list.Add(ppp);
            }
        }
        // The ground is centred on the trap position, and its dependencies may replace the trap's
        // end timer.
        BuildGround(_pos, _list);
    }
    private void TrapUpdate(float _dtime, List<IAction> _list) {
        if (m_trap_tick >= 0) {
            m_trap_tick -= _dtime;
            if (m_trap_tick <= 0) {
                m_trap_tick = -1;
                TrapTake(m_trap_pos, _list);
                if (m_effect_data.trap.out_effect > 0) {
                    // out_effect is applied with no specific target, and only when the trap fires
                    // by timer.
                    TakeEffect(m_effect_data.trap.out_effect, null, _list, m_share_data);
                }
            }
        }
        // The collision check still runs on the tick a timer trap fires, but a TIME action type
        // matches neither case here, so nothing more happens.
        TrapActionType take_type = (TrapActionType)m_effect_data.trap.action_type;
        switch (take_type) {
            case TrapActionType.ENEMY_COL:
            case TrapActionType.TEAM_COL:
                for (int j = 0; j < m_core_engine.GetSpriteList().Count; ++j) {
                    CoreSprite _cs = m_core_engine.GetSpriteList()[j];
                    // Dead sprites cannot set off the trap.
                    if (_cs.GetHp() <= 0)
                        continue;
                    if (R3SkillDef.AreaFit(m_self, m_trap_pos, _cs, m_sti, m_share_data)) {
                        // Raw type 2 fires on an ally inside the trap shape and type 1 on an
                        // enemy. The first match fires the trap and stops the scan.
                        if ((m_self.GetTeam() == _cs.GetTeam()) && m_effect_data.trap.action_type == 2) {
                            TrapTake(m_trap_pos, _list);
                            return;
                        } else if ((m_self.GetTeam() != _cs.GetTeam()) && m_effect_data.trap.action_type == 1) {
                            TrapTake(m_trap_pos, _list);
                            return;
                        }
                    }
                }
                break;
        }
    }
    private void GroundUpdate(float _dtime, List<IAction> _list) {
        for (int j = 0; j < m_core_engine.GetSpriteList().Count; ++j) {
            CoreSprite _cs = m_core_engine.GetSpriteList()[j];
            // Unlike the trap scan, dead sprites are not skipped here, so a sprite standing inside
            // still counts as present.
            if (R3SkillDef.AreaFit(m_self, m_ground_pos, _cs, m_sti, m_share_data)) {
                if (!m_in_list.Contains(_cs)) {
                    m_in_list.Add(_cs);
                    PlayInOut(_cs, true, _list);
                }
            } else {
                if (m_in_list.Contains(_cs)) {
                    m_in_list.Remove(_cs);
                    PlayInOut(_cs, false, _list);
                }
            }
        }
        for (int i = 0; i < m_effect_list.Count; ++i) {
            SegEffect se = m_effect_list[i];
            // A buffer entry whose target has left counts down its grace time. At zero the buffer
            // is removed and the entry is queued for deletion.
            if (se.release_tick >= 0) {
                se.release_tick -= _dtime;
                if (se.release_tick <= 0) {
                    se.release_tick = -1;
                    if (se.buffer != null) {
                        se.target.RemoveBuffer(se.buffer, _list);
                    }
                    m_remove_effect_list.Add(se);
                }
            }
            if (se.bomb_tick >= 0) {
                se.bomb_tick -= _dtime;
                if (se.bomb_tick <= 0) {
                    // Applies the effect to every tracked sprite the entry targets. If a collision
                    // finish flag matches that sprite's team, the area finishes immediately.
                    for (int j = 0; j < m_in_list.Count; ++j) {
                        if (TargetFit(se.t_type, m_in_list[j])) {
                            TakeEffect(se.effect, m_in_list[j], _list, m_share_data);
                            if ((m_in_list[j].GetTeam() == m_self.GetTeam()) && m_team_col_finish) {
                                Finish(_list);
                                return;
                            } else if ((m_in_list[j].GetTeam() != m_self.GetTeam()) && m_enemy_col_finish) {
                                Finish(_list);
                                return;
                            }
                        }
                    }
                    // The timer restarts at the full period, dropping any overshoot. A bomb_time
                    // of 0 fires every tick.
                    se.bomb_tick = se.bomb_time;
                }
            }
        }
        if (m_remove_effect_list.Count > 0) {
            for (int j = 0; j < m_remove_effect_list.Count; ++j) {
                m_effect_list.Remove(m_remove_effect_list[j]);
            }
            m_remove_effect_list.Clear();
        }
    }
    public override void BuildCost() {
        // The effect reports a fixed 0.2 cost time and full progress, whatever its state.
        m_cost_time = 0.2f;
    }
    public override float GetProgress() {
        return 1.0f;
    }
    private void PlayInOut(CoreSprite _cs, bool _in, List<IAction> _list) {
        for (int j = 0; j < m_effect_data.dtarget_info.Count; ++j) {
            TegTargetInfo tti = m_effect_data.dtarget_info[j];
            if (tti.effect <= 0) {
                continue;
            }
            switch (tti.action_type) {
                case 0:
                    // Type 0 entries are auras: the buffer is added on entering and removed after
                    // a grace period once the target leaves.
                    SegEffect se = HasEffect(_cs, tti.effect);
                    if (_in) {
                        if (se == null) {
                            if (StaticDatar.G.m_NSkillEffectSpe_dic.ContainsKey(tti.effect)) {
                                if (TargetFit((GroundTargetType)tti.target, _cs)) {
                                    SegEffect se_new = new SegEffect();
                                    JDNSkillEffectSpe child_effect = StaticDatar.G.m_NSkillEffectSpe_dic[tti.effect];
                                    // The chance roll is compared against the configured rate, so
                                    // a rate at or above the roll's top value always passes.
                                    if (DRandomer.Single().Range(0, 101) < child_effect.rate) {
                                        if ((child_effect.take_fx > 0) && (!_cs.CheckRecentFx(child_effect.take_fx))) {
                                            int fx_gid = Single<FightState>.Instance.GetFxGId();
                                            RaPlayFxByHero ppd = new RaPlayFxByHero(_cs.GetID(), fx_gid, StaticDatar.G.m_NSkillEffectFx_dic[child_effect.take_fx], -1, -1, Vector3.zero);
                                            _list.Add(ppd);
                                        }
                                        BufferTypeDef buffer_type = (BufferTypeDef)child_effect.is_buffer;
                                        // DEFAULT effects apply instantly and are not tracked, so
                                        // they apply again each time the sprite re-enters.
                                        if (buffer_type == BufferTypeDef.DEFAULT) {
                                            R3SkillDef.DoSpecLogic(false, m_core_engine, m_self, _cs, child_effect, true, _list);
                                        } else {
                                            if (_cs != null) {
                                                // A debuff is skipped entirely when the caster is in
                                                // the WU_DI state; break leaves the switch for this
                                                // entry.
                                                if ((buffer_type == BufferTypeDef.DEBUFFER) && m_self.StateCheck(AttType.WU_DI)) {
                                                    break;
                                                }
                                                se_new.buffer = _cs.PushEffect(m_core_engine, (int)m_skill_id, m_self, buffer_type == BufferTypeDef.DEBUFFER, child_effect, _list);
                                                if (se_new.buffer != null) {
                                                    // The buffer is made non-cancellable and recorded
                                                    // with release_tick -1 and has_release unset. Only
                                                    // this area's release timer or Finish removes it.
                                                    se_new.buffer.SetCanQuXiao(false);
                                                    se_new.t_type = (GroundTargetType)tti.target;
                                                    se_new.effect = tti.effect;
                                                    se_new.target = _cs;
                                                    se_new.e_type = (SegEffectType)tti.action_type;
                                                    se_new.release_time = tti.atction_arg * 0.001f;
                                                    se_new.release_tick = -1;
                                                    m_effect_list.Add(se_new);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        } else {
                            // Re-entering during the grace period stops the countdown, so the
                            // existing buffer stays without being applied again.
                            se.release_tick = -1;
                        }
                    } else {
                        if (se != null) {
                            if (se.release_tick == -1) {
                                // Leaving starts the grace countdown only if it is not already
                                // running. For example 1000 ms gives the target 1 s to come back.
                                se.release_tick = se.release_time;
                            }
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Returns the first entry with this effect id on this sprite. Entries removed after their
    /// release expires no longer match, which allows a fresh application.
    /// </summary>
    private SegEffect HasEffect(CoreSprite _cs, int _effect_id) {
        for (int i = 0; i < m_effect_list.Count; ++i) {
            if (m_effect_list[i].effect == _effect_id && m_effect_list[i].target == _cs) {
                return m_effect_list[i];
            }
        }
        return null;
    }
    /// <summary>
    /// TEAMMATE and ENEMY compare teams only, so TEAMMATE also matches the caster. The _OCC
    /// variants also need the same sid as the caster. Unlisted types never match.
    /// </summary>
    public bool TargetFit(GroundTargetType _type, CoreSprite _cs) {
        switch (_type) {
            case GroundTargetType.SELF:
                if (_cs == m_self) {
                    return true;
                }
                break;
            case GroundTargetType.TEAMMATE:
                if (_cs.GetTeam() == m_self.GetTeam()) {
                    return true;
                }
                break;
            case GroundTargetType.TEAMMATE_OCC:
                if (_cs.GetTeam() == m_self.GetTeam() && _cs.GetRawInfo().sid == m_self.GetRawInfo().sid) {
                    return true;
                }
                break;
            case GroundTargetType.ENEMY:
                if (_cs.GetTeam() != m_self.GetTeam()) {
                    return true;
                }
                break;
            case GroundTargetType.ENEMY_OCC:
                if (_cs.GetTeam() != m_self.GetTeam() && _cs.GetRawInfo().sid == m_self.GetRawInfo().sid) {
                    return true;
                }
                break;
        }
        return false;
    }
    public override void Cancel(List<IAction> _list) {
        base.Cancel(_list);
        // Finish runs after the base cancel so the effects and held buffers are cleaned up as they
        // would be on normal expiry.
        Finish(_list);
    }
}
