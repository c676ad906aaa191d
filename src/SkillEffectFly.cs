/*
 * Spawns, moves and resolves skill projectiles from a JDNSkillEffectFly table row. Begin fires the
 * first round through DamageOnce, and LogicUpdate fires later rounds every indev interval until
 * the round count runs out. Each round, ParaLogci creates init_num SkillFlyObjInfo records, fanned
 * by angle, with a matching RaCreateFlyObject action. Every update moves each live record, tests
 * it against every living sprite and the terrain, applies hit and finish effects, then either
 * turns REBACK projectiles toward the caster or clears them with RaClearFlyObj. The effect
 * finishes once every record is dead and no rounds remain. SkillEffectFx emits a single play-fx
 * action in Begin and finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Logic-side state of one projectile, shared with the view through the RaCreateFlyObject and
/// RaClearFlyObj actions that take this same object.
/// </summary>
public class SkillFlyObjInfo
{
    public ObscuredInt maker_id;//创建者id

    /// <summary>
    /// Set by BackFlyObj; it stops a projectile from being sent back a second time and selects the
    /// back effect lists in HitSprite.
    /// </summary>
    public ObscuredBool is_back=false;
    public ObscuredInt id;
    public ObscuredInt id1;
    public SkillEffectFlyType fly_type;
    public SkillEffectFlyMode fly_mode;
    public CoreSprite target;
    public Vector3 pos;
    public Vector3 dir;
    public Vector3 begin_pos;
    public Vector3 end_pos;
    public ObscuredFloat time;
    public ObscuredFloat tick;
    public ObscuredBool dead = false;
    /// <summary>
    /// While above zero, LogicUpdate only counts it down and skips collision and movement, which
    /// holds a returning projectile in place for the configured pause.
    /// </summary>
    public ObscuredFloat delay = -1f;
    /// <summary>
    /// Non-null only for the three parabolic modes; LogicUpdate then samples position and direction
    /// from it instead of lerping in a straight line.
    /// </summary>
    public DynCollInitStruct dcis = null;
    /// <summary>
    /// Sprite ids already hit on this flight; a sprite is hit at most once per flight, and
    /// BackFlyObj may clear the list so the return leg can hit the same sprites again.
    /// </summary>
    public List<int> hurted_list = new List<int>();

    public SkillFlyObjInfo(int _maker_id,SkillEffectFlyType _type)
    {
        maker_id = _maker_id;
        fly_type = _type;
    }

}

public class SkillEffectFly : SkillEffect 
{
    public const float mc_arrow_hit_area = 0.5f;
    private JDNSkillEffectFly m_effect_data;
    private SkillEffectFx m_sub_fx;
    private SkillEffectFlyType m_fly_mode;
    /// <summary>
    /// Collision box size, with table values in hundredths, so box_x 100 gives a width of 1.0.
    /// </summary>
    private Vector3 m_size;
    private ObscuredFloat m_tick=0f;
    private List<int> m_hit_effefct_list = new List<int>();
    private List<int> m_back_effect_list = new List<int>();
    private List<int> m_hit_team_effect_list = new List<int>();
    private List<int> m_back_team_effect_list = new List<int>();

    /// <summary>
    /// Maps each finish mode to the effect ids it triggers; built in the constructor and read in
    /// LogicUpdate.
    /// </summary>
    private Dictionary<FlyFinishMode, List<int>> m_finish_dic = new Dictionary<FlyFinishMode, List<int>>();

    private List<SkillFlyObjInfo> m_fly_obj_list = new List<SkillFlyObjInfo>();
    /// <summary>
    /// Rounds still to fire; Begin loads init_max_num and each DamageOnce call uses up one.
    /// </summary>
    private ObscuredInt m_lunci = 1;
    /// <summary>
    /// Countdown to the next round, or -1 when no round is pending.
    /// </summary>
    private ObscuredFloat m_lunci_tick = -1f;

    /// <summary>
    /// True when any collision-based finish mode is configured; it turns on the terrain check in
    /// LogicUpdate.
    /// </summary>
    private ObscuredBool m_col_finish = false;

    /// <summary>
    /// Reads the table row for _info.e and pre-filters every effect id list, so later hits only
    /// build ids already known to build.
    /// </summary>
    public SkillEffectFly(SkillEffectInfo _info, int _lv)
        : base(_info, _lv)
    {
        m_effect_data = StaticDatar.G.m_NSkillEffectFly_dic[_info.e];
        m_size = new Vector3(m_effect_data.init_info.box_x*0.01f, m_effect_data.init_info.box_y*0.01f, m_effect_data.init_info.box_z * 0.01f);
        m_fly_mode = (SkillEffectFlyType)m_effect_data.fly_mode;
        for (int i = 0; i < m_effect_data.finish_list.Count; i++)
        {
            if (m_effect_data.finish_list[i]!=null)
            {
                List<int> _list = m_effect_data.finish_list[i].effect;
                List<int> _list1 = new List<int>();
                for (int j = 0; j < _list.Count; j++)
                {
                    // An id is kept only if it is positive and BuildSkillEffect returns an effect
                    // for it; the test instance is thrown away and a fresh one is built on each
                    // hit.
                    if (_list[j]>0 && SkillEffectPlayer.BuildSkillEffect(new SkillEffectInfo() { e = _list[j] }, m_lv) != null)
                    {
                        _list1.Add(_list[j]);
                    }
                }
                // Entries whose ftype is zero or less are dropped. Each ftype may appear only
                // once, since Dictionary.Add throws on a repeated key.
                if (m_effect_data.finish_list[i].ftype > 0)
                {
                    m_finish_dic.Add((FlyFinishMode)m_effect_data.finish_list[i].ftype, _list1);
                    switch ((FlyFinishMode)m_effect_data.finish_list[i].ftype)
                    {
                        case FlyFinishMode.COL_ENEMY_FINISH:
                        case FlyFinishMode.COL_TEAM_FINISH:
                        case FlyFinishMode.COL_ANY:
                            m_col_finish = true;
                            break;
                    }
                }
            }

        }
        // The four loops below apply the same filter as the finish lists to the enemy, team,
        // enemy-return and team-return hit lists.
        for (int i = 0; i < m_effect_data.hit_effect.Count; i++)
        {
            if (m_effect_data.hit_effect[i]>0)
            {
                SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(new SkillEffectInfo() { e= m_effect_data.hit_effect[i] }, m_lv);
                if (_se!=null)
                {
                    m_hit_effefct_list.Add(m_effect_data.hit_effect[i]);
                }
            }
        }
        for (int i = 0; i < m_effect_data.hit_team_effect.Count; i++)
        {
            if (m_effect_data.hit_team_effect[i]>0)
            {
                SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(new SkillEffectInfo() { e = m_effect_data.hit_team_effect[i] }, m_lv);
                if (_se != null)
                {
                    m_hit_team_effect_list.Add(m_effect_data.hit_team_effect[i]);
                }
            }
        }
        for (int i = 0; i < m_effect_data.back_effect.Count; i++)
        {
            if (m_effect_data.back_effect[i] > 0)
            {
                SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(new SkillEffectInfo() { e = m_effect_data.back_effect[i] }, m_lv);
                if (_se != null)
                {
                    m_back_effect_list.Add(m_effect_data.back_effect[i]);
                }
            }
        }
        for (int i = 0; i < m_effect_data.back_team_effect.Count; i++)
        {
            if (m_effect_data.back_team_effect[i] > 0)
            {
                SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(new SkillEffectInfo() { e = m_effect_data.back_team_effect[i] }, m_lv);
                if (_se != null)
                {
                    m_back_team_effect_list.Add(m_effect_data.back_team_effect[i]);
                }
            }
        }
    }

    /// <summary>
    /// Fires the first round at once; with init_max_num 3, DamageOnce leaves m_lunci at 2 and arms
    /// the timer, and LogicUpdate fires the two rounds left.
    /// </summary>
    public override void Begin(List<IAction> _list)
    {
        m_begin = true;
        m_lunci = m_effect_data.fly_info.init_max_num;
        m_lunci_tick = m_effect_data.fly_info.indev*0.001f;
        DamageOnce(_list);
        // Runs after DamageOnce because ParaLogci overwrites m_cost_time, which GetProgress
        // divides by.
        m_tick = GetCostTime();
    }

    /// <summary>
    /// Once Begin has run, the effect can no longer be cancelled this way.
    /// </summary>
    public override bool CanCancel()
    {
        return !m_begin;
    }
    /// <summary>
    /// Spawns init_num projectiles from _bpos, each aimed along the _bpos to _epos direction turned
    /// by its own yaw, and all flying the same distance _dis.
    /// </summary>
    private void ParaLogci(List<IAction> _list,Vector3 _bpos,Vector3 _epos,float _dis)
    {
        for (int i = 0; i < m_effect_data.fly_info.init_num; i++)
        {
            SkillFlyObjInfo _obj = new SkillFlyObjInfo(m_self.GetID(),SkillEffectFlyType.FLY_POINT);
            _obj.fly_mode = (SkillEffectFlyMode)m_effect_data.fly_info.fly_type;
            _obj.pos = _obj.begin_pos = _bpos;
            Vector3 _end_dir = _epos - _bpos;
            _end_dir.Normalize();
            int _base_angle = m_effect_data.init_info.base_rotate;
            // A random spread of random_int_rotate, for example 5, moves the base angle by an
            // amount drawn from -5 to 5, once per projectile.
            if (m_effect_data.init_info.random_int_rotate>0)
            {
                _base_angle += DRandomer.Single().Range(-m_effect_data.init_info.random_int_rotate, m_effect_data.init_info.random_int_rotate);
            }
            // Yaw is base plus add_rotate times the index, so base 10, add 15 and three
            // projectiles give 10, 25 and 40 degrees from the aim direction.
            Quaternion _init_quad = Quaternion.LookRotation(_end_dir)*Quaternion.Euler(0f, (float)(_base_angle + m_effect_data.init_info.add_rotate * i), 0f);
            Matrix4x4 _trs_mat = Matrix4x4.TRS(_bpos, _init_quad, Vector3.one);
            // MultiplyVector ignores the translation, so this is the turned forward direction
            // alone.
            Vector3 _new_end_dir = _trs_mat.MultiplyVector(Vector3.forward);
            // Scaling the turned direction by _dis keeps every projectile in the fan at the same
            // range.
            _obj.end_pos = _obj.pos + _new_end_dir * _dis;
            _obj.dir = _obj.end_pos - _obj.begin_pos;
            int _fx_id1 = Single<FightState>.Instance.GetFxGId();
            int _fx_id2 = Single<FightState>.Instance.GetFxGId();
            RaCreateFlyObject _create = null;
            switch ((SkillEffectFlyMode)m_effect_data.fly_info.fly_type)
            {
                case SkillEffectFlyMode.LOW_PAOWU:
                case SkillEffectFlyMode.MID_PAOWU:
                case SkillEffectFlyMode.HIGH_PAOWU:
                    // Parabolic shots land on the ground plane at height 0.
                    _obj.end_pos.y = 0f;
                    float _deg = 45f;
                    // Launch angle is 20 degrees for low, 45 for mid and 65 for high arcs; flight
                    // time then comes from the solved arc, not from speed.
                    if (m_effect_data.fly_info.fly_type == (int)SkillEffectFlyMode.HIGH_PAOWU)
                    {
                        _deg = 65f;
                    }
                    else if (m_effect_data.fly_info.fly_type == (int)SkillEffectFlyMode.LOW_PAOWU)
                    {
                        _deg = 20f;   
                    }
                    _obj.dcis = PhyMath.make_dcis_from_target_deg(_bpos, _obj.end_pos, _deg, false);
                    m_cost_time = _obj.dcis.finish_time;
                    _create = new RaCreateFlyObject(_obj, _fx_id1, _fx_id2, m_effect_data.fx_id, m_effect_data.fx2_id, m_self.GetID(), -1, _obj.begin_pos, _obj.end_pos, m_cost_time,m_size, _obj.dcis);
                    break;
                default:
                    // Straight flight time is distance over speed in hundredths, so distance 10 at
                    // speed 500 gives 10 / 5 = 2.
                    m_cost_time = _dis / (m_effect_data.init_info.speed * 0.01f);
                    _create = new RaCreateFlyObject(_obj, _fx_id1, _fx_id2, m_effect_data.fx_id, m_effect_data.fx2_id, m_self.GetID(), -1, _obj.begin_pos, _obj.end_pos, m_cost_time, m_size, _obj.fly_mode == SkillEffectFlyMode.REBACK, m_effect_data.fly_info.arg*0.001f);
                    break;
            }
            
            _list.Add(_create);
            _obj.id = _fx_id1;
            _obj.id1 = _fx_id2;
            // Projectiles made here have no target, so their DIS_FINISH effects are bound to a
            // null target.
            _obj.target = null;
            // time keeps the full duration and tick counts down from it; LogicUpdate derives
            // progress from their ratio.
            _obj.tick = _obj.time = m_cost_time;
            m_fly_obj_list.Add(_obj);
          
        }
    }

    /// <summary>
    /// Fires one round, according to the row's fly mode, and then updates the round counter and
    /// timer.
    /// </summary>
    private void DamageOnce(List<IAction> _list)
    {
        float _area = 0f;
        switch (m_fly_mode)
        {
            case SkillEffectFlyType.FLY_POINT:
                // Range is in hundredths plus a random spread, so length 800 with no spread gives
                // 8 units.
                int _len = m_effect_data.init_info.length;
                if (m_effect_data.init_info.random_lenght>0)
                {
                    _len += DRandomer.Single().Range(-m_effect_data.init_info.random_lenght, m_effect_data.init_info.random_lenght);
                }
                _area = _len * 0.01f;
                // The point one range ahead of the caster is passed as the base for the POINT init
                // modes; the end point is another full range ahead of the start.
                Vector3 _begin_pos = GetInitPos(m_self.GetCenter() + m_self.GetFowrad() * _area, null);
                Vector3 _end_pos = m_self.GetFowrad() * _area + _begin_pos;
                ParaLogci(_list, _begin_pos, _end_pos, _area);
                break;
            // One fan is spawned per selected target; an empty selection spawns nothing but still
            // uses up the round.
            case SkillEffectFlyType.FLY_TARGET:
                List<CoreSprite> _target_list = R3SkillDef.SelectTargetList(m_core_engine, m_self, m_base_target, m_current_target, m_effect_data.target_info, m_share_data);
                for (int i = 0; i < _target_list.Count; i++)
                {
                    AttackOne(_target_list[i], _list);
                }
                break;
        }
        // With 2 rounds left this leaves 1 and re-arms the indev timer; at 0 the timer is set to
        // -1 so LogicUpdate fires no more.
        m_lunci--;
        if (m_lunci>0)
        {
            m_lunci_tick = m_effect_data.fly_info.indev*0.001f;
        }
        else
        {
            m_lunci_tick = -1f;
        }
    }

    /// <summary>
    /// Picks a base point from the init mode (caster, target or given point), then offsets it in a
    /// frame facing the caster's forward; unmatched modes return the caster centre.
    /// </summary>
    private Vector3 GetInitPos(Vector3 _target_pos,CoreSprite _target)
    {
        Vector3 _pos = m_self.GetCenter();
        switch ((FlyInitPosMode)m_effect_data.init_info.pos)
        {
            case FlyInitPosMode.SELF_PINAYI:
            case FlyInitPosMode.SELF_RANDOM:
                _pos = m_self.GetCenter();
                break;
            case FlyInitPosMode.TARGET_PIANYI:
            case FlyInitPosMode.TARGET_RANDOM:
                _pos = _target.GetCenter();
                break;
            case FlyInitPosMode.POINT_PIANYI:
            case FlyInitPosMode.POINT_RANDOM:
                _pos = _target_pos;
                break;
        }
        Matrix4x4 _trs_mat;
        _trs_mat = new Matrix4x4();
        _trs_mat.SetTRS(_pos, Quaternion.LookRotation(m_self.GetFowrad()), Vector3.one);
        switch ((FlyInitPosMode)m_effect_data.init_info.pos)
        {
            case FlyInitPosMode.SELF_PINAYI:
            case FlyInitPosMode.POINT_PIANYI:
            case FlyInitPosMode.TARGET_PIANYI:
                // Fixed offset in hundredths along right, up and forward, so arg 0, 100, 50 puts
                // the start 1 unit up and 0.5 ahead of the base.
                _pos = _trs_mat.MultiplyPoint(new Vector3(m_effect_data.init_info.arg[0] * 0.01f, m_effect_data.init_info.arg[1] * 0.01f, m_effect_data.init_info.arg[2] * 0.01f));
                break;
            case FlyInitPosMode.SELF_RANDOM:
            case FlyInitPosMode.POINT_RANDOM:
            case FlyInitPosMode.TARGET_RANDOM:
                // Random offset with each axis drawn from 0 to its arg, then scaled by 0.01 in the
                // same caster-facing frame.
                _pos = _trs_mat.MultiplyPoint(new Vector3(DRandomer.Single().Range(0, m_effect_data.init_info.arg[0]) * 0.01f, DRandomer.Single().Range(0, m_effect_data.init_info.arg[1]) * 0.01f, DRandomer.Single().Range(0, m_effect_data.init_info.arg[2]) * 0.01f));
                break;
        }
        return _pos;
    }

    /// <summary>
    /// Works out the start point and distance to the target and leaves the spawning to ParaLogci.
    /// </summary>
    private void AttackOne(CoreSprite _target, List<IAction> _list)
    {
        SkillFlyObjInfo _obj = new SkillFlyObjInfo(m_self.GetID(),m_fly_mode);
        _obj.pos = _obj.begin_pos = GetInitPos(m_self.GetCenter(),_target);
        _obj.end_pos = _target.GetCenter();
        _obj.fly_mode = (SkillEffectFlyMode)m_effect_data.fly_info.fly_type;
        _obj.dir = _obj.end_pos - _obj.pos;
        float _dis = Vector3.Distance(_obj.begin_pos, _target.GetCenter());
        m_cost_time = _dis / (m_effect_data.init_info.speed*0.01f);

        // ParaLogci makes point-flight projectiles aimed at the target's centre at this moment, so
        // they do not follow it as it moves.
        ParaLogci(_list, _obj.begin_pos, _obj.end_pos, _dis);
    }

    /// <summary>
    /// Turns a REBACK projectile into a homing one that flies from where it is back to the caster.
    /// </summary>
    private void BackFlyObj(SkillFlyObjInfo _obj)
    {
        _obj.is_back = true;
        _obj.dead = false;
        _obj.fly_mode = SkillEffectFlyMode.NORMAL;
        _obj.fly_type = SkillEffectFlyType.FLY_TARGET;
        _obj.delay = m_effect_data.fly_info.arg * 0.001f;
        // With arg1 0 the hit list is emptied so sprites hit on the way out can be hit again on
        // the way back.
        if (m_effect_data.fly_info.arg1==0)
        {
            _obj.hurted_list.Clear();
        }
        _obj.target = m_self;
        _obj.begin_pos = _obj.pos;
        _obj.end_pos = m_self.GetPos();
        // Return duration is distance to the caster's centre over speed; FLY_TARGET movement then
        // re-aims at the caster every update.
        _obj.tick = _obj.time = Vector3.Distance(_obj.pos, _obj.target.GetCenter()) / (m_effect_data.init_info.speed *0.01f);
    }
    /// <summary>
    /// Order per update: progress clock, round timer, then for each live projectile the sprite
    /// collisions at its current position, then movement and the terrain check.
    /// </summary>
    public override void LogicUpdate(float _dtime, List<IAction> _list)
    {
        // Clamped at zero so GetProgress never goes above 1.
        m_tick = Mathf.Max(0f, m_tick - _dtime);
        if (m_lunci_tick>0f)
        {
            m_lunci_tick -= _dtime;
            if (m_lunci_tick<=0f)
            {
                // The timer is re-armed here, and DamageOnce then sets it again from the updated
                // round count.
                if (m_lunci > 0)
                {
                    m_lunci_tick = m_effect_data.fly_info.indev * 0.001f;
                    DamageOnce(_list);
                }
                else
                {
                    m_lunci_tick = -1f;
                }
            }
        }
        // Counts dead projectiles so the effect can finish once none are live.
        int _dead_count = 0;    
        for (int i = 0; i < m_fly_obj_list.Count; i++)
        {
            SkillFlyObjInfo _obj = m_fly_obj_list[i];
            if (!_obj.dead)
            {
                if (_obj.delay>0)
                {
                    _obj.delay -= _dtime;
                }
                else
                {
                    // Every sprite is tested, whatever its team; team only decides which effects
                    // apply.
                    for (int j = 0; j < m_core_engine.GetSpriteList().Count; j++)
                    {
                        CoreSprite _target = m_core_engine.GetSpriteList()[j];
                        if (_target.GetHp() > 0)
                        {
                            Vector3 _oobb_pos = _obj.pos;
                            Vector3 _target_pos = _target.GetPos() + new Vector3(0f, _target.GetRadius(), 0f);
                            Matrix4x4 _trs_mat =new Matrix4x4();
                            // Maps the target into the projectile's own frame, with origin at its
                            // position and z along its flight line, so the box test can use an
                            // axis-aligned box of m_size.
                            _trs_mat.SetTRS(_obj.pos, Quaternion.LookRotation((_obj.end_pos - _obj.begin_pos).normalized), Vector3.one);
                            _trs_mat = _trs_mat.inverse;
                            _target_pos = _trs_mat.MultiplyPoint(_target_pos);
                            _oobb_pos = _trs_mat.MultiplyPoint(_oobb_pos);
                            // The target is taken as a sphere of its radius centred one radius
                            // above its feet; the dead check stops a projectile that ended on an
                            // earlier sprite this update.
                            if (!_obj.dead && GeometryMath.gm_round_rect_test3d(_oobb_pos, m_size, _target_pos, _target.GetRadius()) && !_obj.hurted_list.Contains(_target.GetID()))
                            {
                                _obj.hurted_list.Add(_target.GetID());
                                // Sets the contact point on R3SkillDef before HitSprite and the
                                // finish effects are built.
                                R3SkillDef.ColidePos = _obj.pos;
                                HitSprite(_target, _list, _obj.is_back);
                                // COL_ANY is checked before the team-specific modes; each block
                                // runs only while the projectile is still live.
                                if (m_finish_dic.ContainsKey(FlyFinishMode.COL_ANY) && !_obj.dead)
                                {
                                    if (m_finish_dic[FlyFinishMode.COL_ANY]!=null)
                                    {
                                        for (int k = 0; k < m_finish_dic[FlyFinishMode.COL_ANY].Count; k++)
                                        {
                                            SkillEffectInfo _info = new SkillEffectInfo();
                                            _info.e = m_finish_dic[FlyFinishMode.COL_ANY][k];
                                            SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                                            _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _target, m_share_data);
                                            m_core_engine.TakeEffect(m_skill_id, _se, _target, _list);
                                        }
                                    }
                                    // A REBACK projectile on its outward leg turns around instead
                                    // of being cleared.
                                    if (_obj.fly_mode == SkillEffectFlyMode.REBACK && !_obj.is_back)
                                    {
                                        BackFlyObj(_obj);
                                    }
                                    else
                                    {
                                        _obj.dead = true;
                                        RaClearFlyObj _rm = new RaClearFlyObj(_obj);
                                        _list.Add(_rm);
                                    }
                                }
                                // COL_ENEMY_FINISH triggers only on sprites of another team, and
                                // COL_TEAM_FINISH below only on the caster's team.
                                if (m_finish_dic.ContainsKey(FlyFinishMode.COL_ENEMY_FINISH) && !_obj.dead && _target.GetTeam()!=m_self.GetTeam())
                                {
                                    if (m_finish_dic[FlyFinishMode.COL_ENEMY_FINISH] != null)
                                    {
                                        for (int k = 0; k < m_finish_dic[FlyFinishMode.COL_ENEMY_FINISH].Count; k++)
                                        {
                                            SkillEffectInfo _info = new SkillEffectInfo();
                                            _info.e = m_finish_dic[FlyFinishMode.COL_ENEMY_FINISH][k];
                                            SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                                            _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _target, m_share_data);
                                            m_core_engine.TakeEffect(m_skill_id, _se, _target, _list);
                                        }
                                    }
                                    if (_obj.fly_mode == SkillEffectFlyMode.REBACK && !_obj.is_back)
                                    {
                                        BackFlyObj(_obj);
                                    }
                                    else
                                    {
                                        _obj.dead = true;
                                        RaClearFlyObj _rm = new RaClearFlyObj(_obj);
                                        _list.Add(_rm);
                                    }
                                }
                                if (m_finish_dic.ContainsKey(FlyFinishMode.COL_TEAM_FINISH) && !_obj.dead && _target.GetTeam() == m_self.GetTeam())
                                {
                                    if (m_finish_dic[FlyFinishMode.COL_TEAM_FINISH] != null)
                                    {
                                        for (int k = 0; k < m_finish_dic[FlyFinishMode.COL_TEAM_FINISH].Count; k++)
                                        {
                                            SkillEffectInfo _info = new SkillEffectInfo();
                                            _info.e = m_finish_dic[FlyFinishMode.COL_TEAM_FINISH][k];
                                            SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                                            _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _target, m_share_data);
                                            m_core_engine.TakeEffect(m_skill_id, _se, _target, _list);
                                        }
                                    }
                                    if (_obj.fly_mode == SkillEffectFlyMode.REBACK && !_obj.is_back)
                                    {
                                        BackFlyObj(_obj);
                                    }
                                    else
                                    {
                                        _obj.dead = true;
                                        RaClearFlyObj _rm = new RaClearFlyObj(_obj);
                                        _list.Add(_rm);
                                    }
                                }
                            }
                        }

                    }
                    // Movement runs only while flight time remains; tick is set to -1 at expiry so
                    // this branch is not entered again.
                    if (_obj.tick > 0f && !_obj.dead)
                    {
                        _obj.tick -= _dtime;
                        if (_obj.tick <= 0f)
                        {
                            _obj.tick = -1f;
                            // When flight time runs out, an outward REBACK projectile turns
                            // around; any other is cleared and runs its DIS_FINISH effects.
                            if (_obj.fly_mode == SkillEffectFlyMode.REBACK && !_obj.is_back)
                            {
                                BackFlyObj(_obj);
                            }
                            else
                            {
                                _obj.dead = true;
                                RaClearFlyObj _rm = new RaClearFlyObj(_obj);
                                _list.Add(_rm);
                                // Stores the end point on R3SkillDef before the DIS_FINISH effects
                                // are built.
                                R3SkillDef.OutPos = _obj.pos;
                                if (m_finish_dic.ContainsKey(FlyFinishMode.DIS_FINISH) && m_finish_dic[FlyFinishMode.DIS_FINISH]!=null)
                                {
                                    for (int k = 0; k < m_finish_dic[FlyFinishMode.DIS_FINISH].Count; k++)
                                    {
                                        SkillEffectInfo _info = new SkillEffectInfo();
                                        _info.e = m_finish_dic[FlyFinishMode.DIS_FINISH][k];
                                        SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                                        // The target is null for projectiles from ParaLogci and
                                        // the caster for returning ones.
                                        _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _obj.target, m_share_data);
                                        m_core_engine.TakeEffect(m_skill_id, _se, _obj.target, _list);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Fraction of the flight done, so time 2 with tick 0.5 gives 0.75.
                            float _p = 1f-_obj.tick / _obj.time;
                            Vector3 _p_pos = _obj.pos;
                            switch (_obj.fly_type)
                            {
                                case SkillEffectFlyType.FLY_POINT:
                                    if (_obj.dcis != null)
                                    {
                                        // Parabolic position and direction come from the arc data
                                        // at the elapsed time, time minus tick.
                                        _obj.pos = PhyMath.plerp(_obj.dcis, _obj.time - _obj.tick);
                                        _obj.dir = PhyMath.get_v2_from_v1_a_dt(_obj.dcis.init_speed, _obj.time - _obj.tick);
                                    }
                                    else
                                    {
                                        _obj.pos = Vector3.Lerp(_obj.begin_pos, _obj.end_pos, _p);
                                    }
                                    break;
                                case SkillEffectFlyType.FLY_TARGET:
                                    // Homing: the end tracks the target's current centre, so the
                                    // lerp follows a moving target.
                                    _obj.end_pos = _obj.target.GetCenter();
                                    _obj.pos = Vector3.Lerp(_obj.begin_pos, _obj.target.GetCenter(), _p);
                                    break;
                            }
                            // When the step from the old to the new position crosses terrain, the
                            // projectile is put back at the old position, then turned around or
                            // cleared.
                            if (m_col_finish && NavHelper.GetSingle().FlyColide(_p_pos, _obj.pos))
                            {
                                _obj.pos = _p_pos;
                                if (_obj.fly_mode == SkillEffectFlyMode.REBACK && !_obj.is_back)
                                {
                                    BackFlyObj(_obj);
                                }
                                else
                                {
                                    _obj.dead = true;
                                    RaClearFlyObj _rm = new RaClearFlyObj(_obj);
                                    _list.Add(_rm);
                                }
                            }
                        }
                    }
                }


                
            }
            else
            {
                _dead_count++;
            }
        }
        // Needs both all projectiles dead and no rounds left; with none spawned and no rounds left
        // it finishes at once.
        if (_dead_count>=m_fly_obj_list.Count && m_lunci<=0)
        {
            m_finish = true;
        }
    }

    /// <summary>
    /// Marks every live projectile dead and sends a clear action for each; rounds still pending are
    /// left as they are.
    /// </summary>
    public override void Cancel(List<IAction> _list)
    {
        for (int i = 0; i < m_fly_obj_list.Count; i++)
        {
            SkillFlyObjInfo _obj = m_fly_obj_list[i];
            if (!_obj.dead)
            {
                _obj.dead = true;
                RaClearFlyObj _rm = new RaClearFlyObj(_obj);
                _list.Add(_rm);
            }
        }
    }

    /// <summary>
    /// Applies the enemy or team hit list by comparing teams, and the matching back list as well
    /// when _back is set.
    /// </summary>
    private void HitSprite(CoreSprite _sprite,List<IAction> _list,bool _back)
    {
        if (_sprite.GetTeam()!= m_self.GetTeam())
        {
            if (m_hit_effefct_list != null)
            {
                for (int i = 0; i < m_hit_effefct_list.Count; i++)
                {
                    SkillEffectInfo _info = new SkillEffectInfo();
                    _info.e = m_hit_effefct_list[i];
                    SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                    _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _sprite, m_share_data);
                    m_core_engine.TakeEffect(m_skill_id, _se, _sprite, _list);
                }
            }
            if (_back)
            {
                if (m_back_effect_list != null)
                {
                    for (int i = 0; i < m_back_effect_list.Count; i++)
                    {
                        SkillEffectInfo _info = new SkillEffectInfo();
                        _info.e = m_back_effect_list[i];
                        SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                        _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _sprite, m_share_data);
                        m_core_engine.TakeEffect(m_skill_id, _se, _sprite, _list);
                    }
                }
            }
        }
        else
        {
            if (m_hit_team_effect_list != null)
            {
                for (int i = 0; i < m_hit_team_effect_list.Count; i++)
                {
                    SkillEffectInfo _info = new SkillEffectInfo();
                    _info.e = m_hit_team_effect_list[i];
                    SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                    _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _sprite, m_share_data);
                    m_core_engine.TakeEffect(m_skill_id, _se, _sprite, _list);
                }
            }
            if (_back)
            {
                if (m_back_team_effect_list != null)
                {
                    for (int i = 0; i < m_back_team_effect_list.Count; i++)
                    {
                        SkillEffectInfo _info = new SkillEffectInfo();
                        _info.e = m_back_team_effect_list[i];
                        SkillEffect _se = SkillEffectPlayer.BuildSkillEffect(_info, m_lv);
                        _se.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _sprite, m_share_data);
                        m_core_engine.TakeEffect(m_skill_id, _se, _sprite, _list);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A fixed cost time, which ParaLogci replaces once projectiles are spawned.
    /// </summary>
    public override void BuildCost()
    {
        m_cost_time = 0.1f;
    }

    /// <summary>
    /// Counts up from 0 to 1 as m_tick counts down.
    /// </summary>
    public override float GetProgress()
    {
        return 1f - m_tick / m_cost_time;
    }
}
/// <summary>
/// 其实没啥用，都没有持续时间的概念，只能拿来做技能特效
/// </summary>
public class SkillEffectFx : SkillEffect
{
    private JDNSkillEffectFx m_effect_data;
    private ObscuredFloat m_life = -1f;
    /// <summary>
    /// Reads the fx table row for _info.e.
    /// </summary>
    public SkillEffectFx(SkillEffectInfo _info, int _lv) :base(_info,_lv)
    {
        m_effect_data = StaticDatar.G.m_NSkillEffectFx_dic[_info.e];
    }

    /// <summary>
    /// Emits one play-fx action and finishes in the same call; an empty file_name emits nothing but
    /// still finishes.
    /// </summary>
    public override void Begin(List<IAction> _list)
    {
        if (!string.IsNullOrEmpty(m_effect_data.file_name))
        {
            int _id = m_self.GetID();
            // Chooses which sprite the fx attaches to; any unlisted target value falls back to the
            // caster.
            switch ((SKillTargetType)m_effect_data.target)
            {
                case SKillTargetType.SELF:
                default:
                    _id = m_self.GetID();
                    break;
                case SKillTargetType.TARGET:
                    _id = m_base_target.GetID();
                    break;
                case SKillTargetType.JICHENG:
                    _id = m_current_target.GetID();
                    break;
            }
            // One-shot fx with shared data plays at the shared origin position and direction;
            // otherwise the fx attaches to the chosen sprite.
            if (m_effect_data.one_shot==1 && m_share_data!=null)
            {
                RaPlayFxByPosDir _rapf = new RaPlayFxByPosDir(Single<FightState>.Instance.GetFxGId(), m_self.GetID(), m_skill_id, -1, m_effect_data, m_share_data.OrnPos, m_share_data.OrnDir, true);
                _list.Add(_rapf);
            }
            else
            {
                RaPlayFxByHero _rapf = new RaPlayFxByHero(_id, Single<FightState>.Instance.GetFxGId(), m_effect_data, m_self.GetID(), m_skill_id, Vector3.zero);
                _list.Add(_rapf);
            }
        }
        // A life of 0 makes GetProgress return 1 once Begin has run.
        m_life = 0f;
        m_finish = true;
        
    }
    /// <summary>
    /// Nothing to do because Begin already sets the finish flag.
    /// </summary>
    public override void LogicUpdate(float _dtime, List<IAction> _list)
    {
       
    }

    /// <summary>
    /// Life starts equal to the cost time, so progress reads 0 before Begin.
    /// </summary>
    public override void BuildCost()
    {
        m_cost_time = 0.2f;
        m_life = m_cost_time;
    }

    public override float GetProgress()
    {
        return 1f-m_life/m_cost_time;
    }
}
