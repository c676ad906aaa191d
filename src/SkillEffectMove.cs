/*
 * Moves one or two fighters over time as part of a skill. Begin resolves the sprites, validates
 * each with player_check, computes start and end points and a duration, and locks the sprites with
 * BeControlIn. LogicUpdate then counts m_tick down from that duration. On each tick it slides the
 * sprites by interpolation and tests collisions. At expiry it snaps them to their final spots,
 * syncs positions, releases control and fires the DIS_FINISH effects. The two flash types do not
 * slide; they teleport only at expiry. Hit effects and the collision-ending effects built in the
 * constructor go through the core engine, and m_hurted_list keeps a sprite from being hit twice in
 * one move.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillEffectMove : SkillEffect
{

    /// <summary>
    /// Gap kept between a sprite and the one it closes on or is called to. It is also subtracted
    /// from the travel distance in CLOSE_TARGET and CALL_TARGET.
    /// </summary>
    const float base_size = 1.5f;

    JDNSkillEffectMove m_effect_data;

    SkillEffectMoveType m_move_type;

    /// <summary>
    /// Start position captured in Begin. For CALL_TARGET this is sprite2's start, not sprite1's.
    /// </summary>
    Vector3 m_bpos;
    /// <summary>
    /// Nav-checked end point for the fixed-length moves. CALL_TARGET, FLASH_TARGET and zero-length
    /// CLOSE_TARGET do not use it; they work out their target from live positions.
    /// </summary>
    Vector3 m_epos;
    /// <summary>
    /// Direction from the anchor sprite toward the start point. The target-relative moves recompute
    /// it every tick, because the anchor sprite may move.
    /// </summary>
    Vector3 m_close_dir;
    /// <summary>
    /// Normalized move direction set in Begin. CARRY_FLY also uses it to push carried sprites ahead
    /// of the mover.
    /// </summary>
    Vector3 m_dir;
    /// <summary>
    /// Remaining move time, decremented in LogicUpdate. It is set to -1 once the move ends so that
    /// later updates do nothing.
    /// </summary>
    ObscuredFloat m_tick = 0;

    /// <summary>
    /// Maps each configured finish mode to the effect ids fired when that mode triggers. It is
    /// filled once in the constructor.
    /// </summary>
    Dictionary<MoveFinishMode, List<int>> m_finish_dic = new Dictionary<MoveFinishMode,List<int>>();

    /// <summary>
    /// Sprites already hit during this move. HitSprite skips them, and CARRY_FLY drags them along
    /// with the mover.
    /// </summary>
    List<CoreSprite> m_hurted_list = new List<CoreSprite>();
    /// <summary>
    /// One effect instance serves every teammate hit and one serves every enemy hit. BoundInfo
    /// rebinds the instance to each new target before it is applied.
    /// </summary>
    SkillEffect m_hit_team_effefct;
    SkillEffect m_hit_enemy_effect;
    /// <summary>
    /// Resolved in Begin from target1 and target2. Sprite1 is the one that travels, except in
    /// CALL_TARGET, where sprite2 is pulled to sprite1.
    /// </summary>
    CoreSprite m_op_sprite1;
    CoreSprite m_op_sprite2;



    public SkillEffectMove(SkillEffectInfo _info, int _lv) : base(_info, _lv)
    {
        m_effect_data = StaticDatar.G.m_NSkillEffectMove_dic[_info.e];
        m_move_type = (SkillEffectMoveType)m_effect_data.move_type;
        // Builds m_finish_dic. Null entries and entries with end_type <= 0 are skipped, and only
        // positive effect ids are kept, so [0, 12, -1, 7] becomes [12, 7]. Two entries with the
        // same end_type make Dictionary.Add throw an ArgumentException.
        for (int i = 0; i < m_effect_data.end_dep.Count; ++i )
        {
            if (m_effect_data.end_dep[i] != null)
            {
                List<int> _li = m_effect_data.end_dep[i].end_effect;
                List<int> _li_new = new List<int>();
                for (int j = 0; j < _li.Count; ++j )
                {
                    if (_li[j] > 0)
                    {
                        _li_new.Add(_li[j]);                        
                    }
                }
                if (m_effect_data.end_dep[i].end_type > 0)
                {
                    m_finish_dic.Add((MoveFinishMode)m_effect_data.end_dep[i].end_type, _li_new);
                }
            }
        }

        // Built once per move. HitSprite skips a side whose effect is null.
        m_hit_team_effefct = SkillEffectPlayer.BuildSkillEffect(m_effect_data.hit_teammate_effect, (int)m_lv);
        m_hit_enemy_effect = SkillEffectPlayer.BuildSkillEffect(m_effect_data.hit_enemy_effect, (int)m_lv);
    }

    /// <summary>
    /// Decides whether a sprite may be moved by this cast. It returns false for null, for a monster
    /// whose table row has b_no_lachi equal to 1, for a sprite in the WU_DI state, and for a sprite
    /// this caster already controls with this skill; otherwise it returns IsFootFree. The caster
    /// itself skips the monster and WU_DI checks but not the last two.
    /// </summary>
    bool player_check(CoreSprite _cs)
    {
        if (_cs != null && _cs != m_self)
        {
            if (_cs.GetRawInfo().IsMonster())
            {
                JDMonster _m = StaticDatar.G.m_Monster_dic[_cs.GetRawInfo().sid];
                if (_m.b_no_lachi == 1)
                {
                    return false;//巨大恶魔不能作为位移目标
                }
            }
            if (_cs.StateCheck(AttType.WU_DI))
            {
                return false;//无敌目标不能作为位移目标
            }            
        }
        // Stops the same caster and skill from taking control of a sprite it already holds.
        if (_cs == null || _cs.IsControl(m_self.GetID(), (int)m_skill_id))
        {
            return false;
        }
        return _cs.IsFootFree();
    }


    public override void Begin(List<IAction> _list)
    {
        // Target types other than JICHENG, SELF and TARGET leave the sprite null, and player_check
        // rejects a null sprite wherever it is applied.
        switch ((SKillTargetType)m_effect_data.target1)
        {
            case SKillTargetType.JICHENG: m_op_sprite1 = m_current_target; break;
            case SKillTargetType.SELF: m_op_sprite1 = m_self; break;
            case SKillTargetType.TARGET: m_op_sprite1 = m_base_target; break;
        }
        switch ((SKillTargetType)m_effect_data.target2)
        {
            case SKillTargetType.JICHENG: m_op_sprite2 = m_current_target; break;
            case SKillTargetType.SELF: m_op_sprite2 = m_self; break;
            case SKillTargetType.TARGET: m_op_sprite2 = m_base_target; break;
        }
        
        m_begin = true;

        // Each branch sets m_cost_time and the positions it needs, then puts the moving sprites
        // under control for that duration. If a sprite fails player_check, the effect finishes at
        // once and returns before m_tick is set.
        switch (m_move_type)
        {
            case SkillEffectMoveType.MOVE_POINT:
            case SkillEffectMoveType.CARRY_FLY:
                {
                    if (player_check(m_op_sprite1))
                    {
                        // Table length and speed are both scaled by 0.01. For example, length 600
                        // and speed 1200 give 6 units at 12 units per time unit, so the first
                        // duration is 0.5.
                        float _length = m_effect_data.length * 0.01f;                        
                        m_cost_time = Mathf.Abs(_length) / (m_effect_data.speed * 0.01f);
                        m_bpos = m_op_sprite1.GetPos();
                        m_dir = m_op_sprite1.GetFowrad();
                        m_dir.Normalize();
                        m_epos = m_op_sprite1.GetPos() + m_dir * _length;                        
                        // NavHelper may pull the end point short of a blocked spot. The duration
                        // is therefore recomputed from the real distance so the speed stays the
                        // same: if only 3 of the 6 units are reachable, the move takes 0.25
                        // instead of 0.5.
                        m_epos = NavHelper.GetSingle().Check(m_op_sprite1, m_bpos, m_epos, true, false, true);
                        m_cost_time = Vector3.Distance(m_bpos, m_epos) / (m_effect_data.speed * 0.01f);
                        // Locks the sprite under this caster and skill for the move's duration.
                        // LogicUpdate releases it with BeControlOut.
                        m_op_sprite1.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);
                    }
                    else
                    {
                        m_finish = true;
                        return;
                    }
                }
                break;
            case SkillEffectMoveType.SPEC_POINT:
                {
                    if (player_check(m_op_sprite1))
                    {
                        m_bpos = m_op_sprite1.GetPos();
                        float _length = m_effect_data.length * 0.01f;
                        // Travels toward the shared BombPos but never further than length. With
                        // length 800 (8 units) and the bomb 5 units away, the move covers 5 units
                        // and stops at the bomb.
                        _length = Mathf.Min(_length, Vector3.Distance(m_share_data.BombPos, m_bpos));
                        m_cost_time = Mathf.Abs(_length) / (m_effect_data.speed * 0.01f);
                        m_dir = m_share_data.BombPos - m_bpos;
                        m_dir.Normalize();
                        m_epos = m_op_sprite1.GetPos() + m_dir * _length;
                        m_epos = NavHelper.GetSingle().Check(m_op_sprite1, m_bpos, m_epos, true, false, true);
                        m_cost_time = Vector3.Distance(m_bpos, m_epos) / (m_effect_data.speed * 0.01f);
                        m_op_sprite1.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);
                    }
                    else
                    {
                        m_finish = true;
                        return;
                    }
                }
                break;
            case SkillEffectMoveType.CLOSE_TARGET:
                {
                    if (player_check(m_op_sprite1))
                    {
                        float _dis = 0;
                        m_bpos = m_op_sprite1.GetPos();
                        // Zero length means sprite1 closes in on sprite2 until base_size away.
                        // Only the time is fixed here, because the end point is recomputed every
                        // tick from sprite2's live position. For example, 6 units apart gives 4.5
                        // units of travel, and 1 unit apart gives 0 travel and a duration of 0.
                        if (m_effect_data.length == 0)
                        {
                            _dis = Vector3.Distance(m_bpos, m_op_sprite2.GetPos()) - base_size;
                            if (_dis < 0) { _dis = 0; }
                            m_cost_time = _dis / (m_effect_data.speed * 0.01f);
                            m_op_sprite1.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);
                        }
                        else
                        {
                            // A non-zero length is a fixed dash toward sprite2's position at cast
                            // time. Unlike MOVE_POINT, the duration comes from the configured
                            // length even when the nav check shortens the path.
                            _dis = m_effect_data.length*0.01f;
                            m_cost_time = Mathf.Abs(_dis) / (m_effect_data.speed * 0.01f);

                            Vector3 _dir = m_op_sprite2.GetPos() - m_op_sprite1.GetPos();
                            _dir.Normalize();
                            m_bpos = m_op_sprite1.GetPos();
                            m_epos = m_op_sprite1.GetPos() + _dir * _dis;
                            m_epos = NavHelper.GetSingle().Check(m_op_sprite1, m_bpos, m_epos, true, false, true);
                            m_op_sprite1.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);
                        }                        
                    }
                    else
                    {
                        m_finish = true;
                        return;
                    }
                }
                break;
            case SkillEffectMoveType.CALL_TARGET:
                {
                    // Both sprites must pass, since both are locked for the whole move.
                    if (!player_check(m_op_sprite1))
                    {
                        m_finish = true;
                        return;
                    }
                    if (!player_check(m_op_sprite2))
                    {
                        m_finish = true;
                        return;
                    }
                    // Sprite2 is the sprite that moves here. It slides from its own start toward
                    // sprite1 and stops base_size short, so the duration covers the gap minus 1.5,
                    // and never less than 0.
                    m_bpos = m_op_sprite2.GetPos();
                    float _dis = 0;                    
                    _dis = Vector3.Distance(m_bpos, m_op_sprite1.GetPos()) - base_size;
                    if (_dis < 0) { _dis = 0; }  
                    m_close_dir = m_bpos - m_op_sprite1.GetPos(); m_close_dir.Normalize();
                    m_cost_time = _dis / (m_effect_data.speed * 0.01f);
                    m_op_sprite1.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);
                    m_op_sprite2.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);                   
                }
                break;
            case SkillEffectMoveType.FLASH_POINT:
                {
                    if (player_check(m_op_sprite1))
                    {
                        // Flash durations are time scaled by 0.001, so 300 gives 0.3. The length
                        // only decides where the teleport lands at expiry.
                        m_cost_time = m_effect_data.time * 0.001f;
                        float _length = m_effect_data.length * 0.01f;
                        Vector3 _dir = Vector3.forward;
                        m_bpos = m_op_sprite1.GetPos(); 
                        _dir = m_op_sprite1.GetFowrad(); _dir.Normalize(); 
                        m_epos = m_op_sprite1.GetPos() + _dir * _length;                        
                        m_epos = NavHelper.GetSingle().Check(m_op_sprite1, m_bpos, m_epos, true, false, true);
                        m_op_sprite1.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);
                    }
                    else
                    {
                        m_finish = true;
                        return;
                    }
                }
                break;
            case SkillEffectMoveType.FLASH_TARGET:
                {
                    if (player_check(m_op_sprite1))
                    {
                        // Only the start is recorded here. Where sprite1 appears beside sprite2 is
                        // decided at expiry from sprite2's position at that moment.
                        m_cost_time = m_effect_data.time * 0.001f;
                        m_bpos = m_op_sprite1.GetPos();
                        m_op_sprite1.BeControlIn(m_self.GetID(), (int)m_skill_id, m_cost_time);
                    }
                    else
                    {
                        m_finish = true;
                        return;
                    }
                }
                break;            
        }
        m_tick = GetCostTime();   
    }

    public override void LogicUpdate(float _dtime, List<IAction> _list)
    {
        // A negative m_tick means the move already ended, so nothing runs.
        if (m_tick >= 0)
        {
            m_tick -= _dtime;
            // Expiry: every move type places its moved sprite at the final spot, then releases
            // control, marks the effect finished and runs the DIS_FINISH effects.
            if (m_tick <= 0)
            {                
                switch (m_move_type)
                {
                    case SkillEffectMoveType.MOVE_POINT:
                        {
                            m_op_sprite1.SetPos(m_epos);
                            // Position sync is sent only when the caster's m_type is 0 and
                            // FightState reports that a socket is needed. Every end-of-move branch
                            // repeats this same test.
                            if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                            {
                                DmSyncPos _msg = new DmSyncPos(m_op_sprite1.GetID(), m_epos);
                                OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                            }
                        }
                        break;
                    case SkillEffectMoveType.SPEC_POINT:
                        {
                            m_op_sprite1.SetPos(m_epos);
                            if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                            {
                                DmSyncPos _msg = new DmSyncPos(m_op_sprite1.GetID(), m_epos);
                                OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                            }
                        }
                        break;
                    case SkillEffectMoveType.CARRY_FLY:
                        {
                            m_op_sprite1.SetPos(m_epos);
                            if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                            {
                                DmSyncPos _msg = new DmSyncPos(m_op_sprite1.GetID(), m_epos);
                                OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                            }
                            // Carried sprites that allow X_BIAO_HU are placed just ahead of the
                            // final point, offset by their own radius along m_dir. Each is
                            // nav-checked, released from this cast's control and synced one by
                            // one.
                            for (int i = 0; i < m_hurted_list.Count; ++i)
                            {
                                if(m_hurted_list[i].EffectCanBe((int)CommonState.X_BIAO_HU))
                                {
                                    Vector3 _m_epos = NavHelper.GetSingle().Check(m_hurted_list[i], m_hurted_list[i].GetPos(), m_epos + m_dir * m_hurted_list[i].GetRadius(), true, false, true);
                                    m_hurted_list[i].SetPos(_m_epos);
                                    m_hurted_list[i].BeControlOut(m_self.GetID(), (int)m_skill_id);
                                    if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                                    {
                                        DmSyncPos _msg = new DmSyncPos(m_hurted_list[i].GetID(), m_hurted_list[i].GetPos());
                                        OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                                    }
                                }
                            }
                        }
                        break;
                    case SkillEffectMoveType.FLASH_POINT:
                        {
                            Vector3 _pos = m_epos;
                            Vector3 _old = m_op_sprite1.GetPos();
                            int _count = 0;
                            // Makes up to 5 attempts. Each attempt adds a random x/z offset of up
                            // to ±random_range*0.01, which accumulates because _pos is reused,
                            // then nav-checks the point. It retries while the checked point equals
                            // the sprite's current position; with random_range 0, every retry
                            // repeats the same check.
                            do
                            {
                                if (m_effect_data.random_range > 0)
                                {
                                    float _range = m_effect_data.random_range * 0.01f;
                                    _pos.x += DRandomer.Single().Range(-_range, _range);
                                    _pos.z += DRandomer.Single().Range(-_range, _range);
                                }
                                _pos = NavHelper.GetSingle().Check(m_op_sprite1, m_op_sprite1.GetPos(), _pos, true, false, true);
                                _count++;

                            } while (_old == _pos && _count < 5);                            

                            m_op_sprite1.SetPos(_pos);
                            // Besides setting the position, the teleport is reported to the caller
                            // as an action appended to _list.
                            RaSkillFlashPos _ra = new RaSkillFlashPos(m_op_sprite1.GetID(), _pos);
                            _list.Add(_ra);                            
                            if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                            {
                                DmSyncPos _msg = new DmSyncPos(m_op_sprite1.GetID(), _pos);
                                OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                            }
                        }
                        break;
                    case SkillEffectMoveType.CLOSE_TARGET:
                        {
                            if (m_effect_data.length == 0)
                            {
                                // Recomputed from sprite2's live position, so sprite1 ends
                                // base_size away on the side it came from.
                                m_close_dir = m_bpos - m_op_sprite2.GetPos(); m_close_dir.Normalize();
                                m_op_sprite1.SetPos(m_op_sprite2.GetPos() + m_close_dir * base_size);
                                if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                                {
                                    DmSyncPos _msg = new DmSyncPos(m_op_sprite1.GetID(), m_op_sprite2.GetPos() + m_close_dir * base_size);
                                    OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                                }
                            }
                            else
                            {
                                m_op_sprite1.SetPos(m_epos);
                                if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                                {
                                    DmSyncPos _msg = new DmSyncPos(m_op_sprite1.GetID(), m_epos);
                                    OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                                }
                            }
                        }
                        break;
                    case SkillEffectMoveType.CALL_TARGET:
                        {
                            // Sprite2 ends base_size from sprite1, on the side of sprite2's start.
                            // Sprite2 is released here; sprite1 is released by the shared
                            // BeControlOut below.
                            m_close_dir = m_bpos - m_op_sprite1.GetPos(); m_close_dir.Normalize();
                            m_op_sprite2.SetPos(m_op_sprite1.GetPos() + m_close_dir * base_size);
                            if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                            {
                                DmSyncPos _msg = new DmSyncPos(m_op_sprite2.GetID(), m_op_sprite2.GetPos());
                                OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                            }
                            m_op_sprite2.BeControlOut(m_self.GetID(), (int)m_skill_id);
                        }
                        break;
                    case SkillEffectMoveType.FLASH_TARGET:
                        {
                            // With apper_pos 0, sprite1 appears on the side of sprite2 that faces
                            // sprite1's start. Any other value puts it on the far side, base_size
                            // beyond sprite2.
                            if (m_effect_data.apper_pos == 0)
                            {
                                m_close_dir = m_bpos - m_op_sprite2.GetPos();
                            }
                            else {
                                m_close_dir = m_op_sprite2.GetPos() - m_bpos;
                            }
                            m_close_dir.Normalize();
                            Vector3 _pos = m_op_sprite2.GetPos() + m_close_dir * base_size;
                            Vector3 _old = m_op_sprite1.GetPos();
                            int _count = 0; 
                            do
                            {
                                if (m_effect_data.random_range > 0)
                                {
                                    float _range = m_effect_data.random_range * 0.01f;
                                    _pos.x += DRandomer.Single().Range(-_range, _range);
                                    _pos.z += DRandomer.Single().Range(-_range, _range);
                                }
                                _pos = NavHelper.GetSingle().Check(m_op_sprite1, m_op_sprite1.GetPos(), _pos, true, false, true); 
                                _count++;

                            } while (_old == _pos && _count < 5);                            
                            m_op_sprite1.SetPos(_pos);
                            RaSkillFlashPos _ra = new RaSkillFlashPos(m_op_sprite1.GetID(), m_op_sprite1.GetPos());
                            _list.Add(_ra);                            
                            if (m_self.GetRawInfo().m_type == 0 && Single<FightState>.Instance.NeedSocket())//本身类型是玩家时发送数据
                            {
                                DmSyncPos _msg = new DmSyncPos(m_op_sprite1.GetID(), m_op_sprite1.GetPos());
                                OnlineMgr.GetSingle().SendSyncInfo(_msg.GetMsg(), _msg);
                            }
                        }
                        break;
                }
                // This releases sprite1 for every move type.
                if (m_op_sprite1 != null)
                {
                    m_op_sprite1.BeControlOut(m_self.GetID(), (int)m_skill_id);
                }
                // Set to -1 rather than 0 so the m_tick >= 0 test blocks any further runs.
                m_tick = -1;
                m_finish = true;
                DisFinishLogic(_list);                
            }
            else
            {
                // Sliding phase. The fraction 1 - m_tick / m_cost_time rises from 0 to 1, so with
                // a cost of 0.5 and 0.2 left the sprite is 60% of the way. The flash types have no
                // case here and stay put until expiry.
                switch (m_move_type)
                {
                    case SkillEffectMoveType.MOVE_POINT:
                        {
                            Vector3 _pos = Vector3.Lerp(m_bpos, m_epos, 1f - m_tick / m_cost_time);
                            m_op_sprite1.SetPos(_pos);
                        }
                        break;
                    case SkillEffectMoveType.SPEC_POINT:
                        {
                            Vector3 _pos = Vector3.Lerp(m_bpos, m_epos, 1f - m_tick / m_cost_time);
                            m_op_sprite1.SetPos(_pos);
                        }
                        break;
                    case SkillEffectMoveType.CARRY_FLY:
                        {
                            Vector3 _pos = Vector3.Lerp(m_bpos, m_epos, 1f - m_tick / m_cost_time);
                            m_op_sprite1.SetPos(_pos);
                            // Carried sprites are kept just ahead of the mover every tick, offset
                            // by their radius along m_dir.
                            for (int i = 0; i < m_hurted_list.Count; ++i)
                            {
                                if (m_hurted_list[i].EffectCanBe((int)CommonState.X_BIAO_HU))
                                {
                                    Vector3 _m_epos = NavHelper.GetSingle().Check(m_hurted_list[i], m_hurted_list[i].GetPos(), _pos + m_dir * m_hurted_list[i].GetRadius(), true, false, true);
                                    m_hurted_list[i].SetPos(_m_epos);
                                }
                            }
                        }
                        break;
                    case SkillEffectMoveType.CLOSE_TARGET:
                        {
                            // The target point follows sprite2's current position every tick, so
                            // the path bends if sprite2 moves.
                            if (m_effect_data.length == 0)
                            {
                                Vector3 _pos = Vector3.zero;
                                m_close_dir = m_bpos - m_op_sprite2.GetPos(); m_close_dir.Normalize();
                                _pos = m_op_sprite2.GetPos() + m_close_dir * base_size;
                                Vector3 _epos = Vector3.Lerp(m_bpos, _pos, 1f - m_tick / m_cost_time);
                                m_op_sprite1.SetPos(_epos);
                            }
                            else
                            {
                                Vector3 _epos = Vector3.Lerp(m_bpos, m_epos, 1f - m_tick / m_cost_time);
                                m_op_sprite1.SetPos(_epos);
                            }
                        }
                        break;
                    case SkillEffectMoveType.CALL_TARGET:
                        {
                            Vector3 _pos = Vector3.zero;
                            // Sprite2's target is recomputed from sprite1's live position, so
                            // sprite2 follows sprite1 if sprite1 moves.
                            m_close_dir = m_bpos - m_op_sprite1.GetPos(); m_close_dir.Normalize();
                            _pos = m_op_sprite1.GetPos() + m_close_dir * base_size;
                            Vector3 _epos = Vector3.Lerp(m_bpos, _pos, 1f - m_tick / m_cost_time);
                            m_op_sprite2.SetPos(_epos);
                        }
                        break;
                }

                // Tests every living sprite except sprite1 for overlap, meaning the centre
                // distance is at most the sum of the radii. Each overlap first applies hit
                // effects. The finish modes are then tried in order: COL_TARGET (only when the
                // sprite is sprite2), then COL_TEAM, then COL_ENEMY. The first match fires its
                // effects on the collided sprite and ends the move at once, skipping the expiry
                // branch.
                for (int i = 0; i < m_core_engine.GetSpriteList().Count; ++i)
                {
                    CoreSprite _sprite = m_core_engine.GetSpriteList()[i];
                    if (_sprite.GetHp() > 0 && _sprite != m_op_sprite1)
                    {
                        if (Vector3.Distance(_sprite.GetCenter(), m_op_sprite1.GetCenter()) <= _sprite.GetRadius() + m_op_sprite1.GetRadius())
                        {
                            HitSprite(_sprite, _list);
                            if (m_finish_dic.ContainsKey(MoveFinishMode.COL_TARGET) && m_op_sprite2 == _sprite)
                            {
                                for (int j = 0; j < m_finish_dic[MoveFinishMode.COL_TARGET].Count; ++j)
                                {
                                    // A fresh effect is built for each id and bound with the
                                    // collided sprite as its current target.
                                    SkillEffectInfo _info = new SkillEffectInfo();
                                    _info.e = m_finish_dic[MoveFinishMode.COL_TARGET][j];                                        
                                    SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, (int)m_lv);
                                    _se.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _sprite, m_share_data);
                                    m_core_engine.TakeEffect((int)m_skill_id, _se, _sprite, _list);
                                }
                                m_tick = -1;
                                m_finish = true;
                                return;
                            }
                            if (m_finish_dic.ContainsKey(MoveFinishMode.COL_TEAM) && _sprite.GetTeam() == m_op_sprite1.GetTeam())
                            {
                                for (int j = 0; j < m_finish_dic[MoveFinishMode.COL_TEAM].Count; ++j)
                                {
                                    SkillEffectInfo _info = new SkillEffectInfo();
                                    _info.e = m_finish_dic[MoveFinishMode.COL_TEAM][j];                                    
                                    SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, (int)m_lv);
                                    _se.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _sprite, m_share_data);
                                    m_core_engine.TakeEffect((int)m_skill_id, _se, _sprite, _list);
                                }
                                m_tick = -1;
                                m_finish = true;
                                return;
                            }
                            if (m_finish_dic.ContainsKey(MoveFinishMode.COL_ENEMY) && _sprite.GetTeam() != m_op_sprite1.GetTeam())
                            {
                                for (int j = 0; j < m_finish_dic[MoveFinishMode.COL_ENEMY].Count; ++j)
                                {
                                    SkillEffectInfo _info = new SkillEffectInfo();
                                    _info.e = m_finish_dic[MoveFinishMode.COL_ENEMY][j];                                    
                                    SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, (int)m_lv);
                                    _se.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _sprite, m_share_data);
                                    m_core_engine.TakeEffect((int)m_skill_id, _se, _sprite, _list);
                                }
                                m_tick = -1;
                                m_finish = true;
                                return;
                            }
                        }
                    }
                }
            }            
        }
    }
    

    /// <summary>
    /// Applies the teammate or enemy hit effect at most once per sprite per move, choosing the side
    /// by comparing the sprite's team with sprite1's. Adding the sprite to m_hurted_list blocks
    /// repeat hits and, for CARRY_FLY, makes the sprite get carried.
    /// </summary>
    void HitSprite(CoreSprite _sprite, List<IAction> _list)
    {
        if (m_hit_team_effefct != null && _sprite.GetTeam() == m_op_sprite1.GetTeam() && !m_hurted_list.Contains(_sprite))
        {
            m_hit_team_effefct.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _sprite, m_share_data);
            m_core_engine.TakeEffect((int)m_skill_id, m_hit_team_effefct, _sprite, _list);
            m_hurted_list.Add(_sprite);
        }
        if (m_hit_enemy_effect != null && _sprite.GetTeam() != m_op_sprite1.GetTeam() && !m_hurted_list.Contains(_sprite))
        {
            m_hit_enemy_effect.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, _sprite, m_share_data);
            m_core_engine.TakeEffect((int)m_skill_id, m_hit_enemy_effect, _sprite, _list);
            m_hurted_list.Add(_sprite);
        }
    }

    /// <summary>
    /// Runs only when the move reaches the end of its duration. Each DIS_FINISH effect is fired at
    /// m_current_target rather than at the moved sprite.
    /// </summary>
    void DisFinishLogic(List<IAction> _list)
    {
        if (m_finish_dic.ContainsKey(MoveFinishMode.DIS_FINISH) && m_finish_dic[MoveFinishMode.DIS_FINISH] != null)
        {
            for (int i = 0; i < m_finish_dic[MoveFinishMode.DIS_FINISH].Count; ++i)
            {
                SkillEffectInfo _info = new SkillEffectInfo();
                _info.e = m_finish_dic[MoveFinishMode.DIS_FINISH][i];                
                SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, (int)m_lv);
                _se.BoundInfo(m_core_engine, (int)m_skill_id, m_self, m_base_target, m_current_target, m_share_data);
                m_core_engine.TakeEffect((int)m_skill_id, _se, m_current_target, _list);
            }
        }
    }

    /// <summary>
    /// Default duration. Begin overwrites m_cost_time in every move type whose checks pass.
    /// </summary>
    public override void BuildCost()
    {
        m_cost_time = 0.1f;
    }

    /// <summary>
    /// The clamp is needed because m_tick becomes -1 after expiry. With a cost of 0.5 the raw value
    /// would be 3, which clamps to 1.
    /// </summary>
    public override float GetProgress()
    {
        return Mathf.Clamp01(1 - m_tick / m_cost_time); 
    }
}
