/*
 * Holds one battle unit's logic state, built from its R3HeroInfo: attributes, hp and mp, position
 * and straight-line movement, skills, control and immunity lists, targets, damage statistics and
 * talent bonuses. Attributes are base values in m_att, with buffer values added in place and
 * scaled by offsets in ten-thousandths. Buffer values are remembered by key so they can be taken
 * back exactly. Update, called each frame, ticks the buffer manager, the valkyrie cooldown, every
 * skill, the jingu timer, movement and the reborn tick in that order, and buffers, shields and
 * dots are passed on to CoreBufferMgr.
 */
using System.Collections.Generic;
using UnityEngine;

//
// 战斗单位（逻辑层）：属性、血蓝、位置移动、技能、buffer、目标与状态
//
public class CoreSprite
{
    /// <summary>
    /// The same radius for every sprite, returned by GetRadius.
    /// </summary>
    const float mc_radius = 0.5f;
    /// <summary>
    /// Speed for sprites with no monster row when no static speed is set.
    /// </summary>
    const float mc_hero_speed = 5f;
    R3HeroInfo m_info;
    int m_id;
    /// <summary>
    /// The engine counts true as the left side.
    /// </summary>
    bool m_team;
    public enum Type
    {
        Main = SpriteType.SELF,
    }
    bool m_on_line = true;

    /// <summary>
    /// Base values per (int)AttType, filled for every AttType at construction; UpdateAtt and
    /// SetState add into the same entries.
    /// </summary>
    Dictionary<int, float> m_att = new Dictionary<int, float>();
    /// <summary>
    /// Offsets in ten-thousandths. GetAtt returns base × (1 + offset × 0.0001), so base 200 with
    /// offset 1500 gives 230.
    /// </summary>
    Dictionary<int, float> m_att_offset = new Dictionary<int, float>();
    /// <summary>
    /// Each buffer value is kept under its Key, so removal subtracts exactly what was added;
    /// m_buffer_offset does the same for offsets.
    /// </summary>
    Dictionary<string, float> m_buffer_att = new Dictionary<string, float>();
    Dictionary<string, float> m_buffer_offset = new Dictionary<string, float>();
    int m_hp;
    int m_mp;
    /// <summary>
    /// Int copy of GetAtt(MAX_HEALTH), recomputed only when UpdateAtt changes MAX_HEALTH. It is the
    /// cap in UpdateHp.
    /// </summary>
    int m_max_hp;

    Vector3 m_pos;
    Vector3 m_forward = Vector3.forward;
    Vector3 m_move_target;
    bool m_moving;
    /// <summary>
    /// When above 0 it replaces the normal speed.
    /// </summary>
    float m_static_speed;

    List<CoreSkill> m_skill_list = new List<CoreSkill>();
    CoreBufferMgr m_buffer_mgr;
    CoreGirlGod m_girl_god;
    CoreSprite m_target, m_enemy, m_follower, m_lover, m_last_hiter;
    /// <summary>
    /// State ids with duplicates kept. List.Remove takes out one entry, so a state pushed twice
    /// stays blocked until it is popped twice.
    /// </summary>
    List<int> m_mian_yi = new List<int>();
    /// <summary>
    /// Keyed by maker × 100000 + skill id, so maker 7 with skill 1203 gives 701203. Any entry
    /// blocks moving, rotating and skills.
    /// </summary>
    Dictionary<int, float> m_controls = new Dictionary<int, float>();
    /// <summary>
    /// The last Time.time at which each fx id was let through by CheckRecentFx.
    /// </summary>
    Dictionary<int, float> m_recent_fx = new Dictionary<int, float>();
    /// <summary>
    /// While set, CanMove is false; Update drops it when its tick runs out.
    /// </summary>
    SkillEffectJinGu m_jingu;

    int m_area_id, m_path_id, m_reborn_num, m_may_zb_num;
    float m_reborn_tick, m_face_mian_shang, m_dili_hp;
    bool m_awake = true, m_net_ditry;
    FrPlayerInfo m_fr_info = new FrPlayerInfo();
    /// <summary>
    /// Total damage per skill id, summed by GetTongjiInfo; m_tj_zhiliao does the same for healing.
    /// </summary>
    Dictionary<int, int> m_tj_damage = new Dictionary<int, int>();
    Dictionary<int, int> m_tj_zhiliao = new Dictionary<int, int>();
    /// <summary>
    /// Talent reads x as the bonus and y as an hp-rate threshold.
    /// </summary>
    Dictionary<string, Vector3> m_talent = new Dictionary<string, Vector3>();

    public CoreSprite(R3HeroInfo _info)
    {
        m_info = _info;
        m_id = _info.id;
        m_team = _info.team;
        m_pos = _info.position;
        m_forward = _info.rotate * Vector3.forward;
        foreach (AttType t in System.Enum.GetValues(typeof(AttType)))
        {
            m_att[(int)t] = _info.GetAtt(t);
        }
        // Read after every attribute is set and before any offset exists, so it is the base
        // MAX_HEALTH, and hp starts full.
        m_max_hp = (int)GetAtt(AttType.MAX_HEALTH);
        m_hp = m_max_hp;
        m_mp = _info.init_mp;
        m_buffer_mgr = new CoreBufferMgr(this);
        // A valkyrie handler exists only for a non-empty god list. Otherwise GetGirlGod returns
        // null and UseGod does nothing.
        if (_info.god_list != null && _info.god_list.Count > 0)
            m_girl_god = new CoreGirlGod(_info.god_list);
        m_fr_info.id = _info.uid;
        for (int i = 0; i < _info.skill_list.Count; i++)
        {
            R3FightSkillInfo si = _info.skill_list[i];
            // fw picks the row of the skill's Coll. A skill id missing from the table, or a row
            // past the end, is skipped.
            JDNSkillSub sub = SkillSub(si.id, (int)si.fw);
            if (sub != null)
                m_skill_list.Add(new CoreSkill(si, sub, this));
        }
    }

    public void Update(float _dtime, List<IAction> _list)
    {
        m_buffer_mgr.Update(_dtime, _list);
        if (m_girl_god != null)
            m_girl_god.Update(_dtime);
        for (int i = 0; i < m_skill_list.Count; i++)
            m_skill_list[i].Update(_dtime);
        if (m_jingu != null)
        {
            m_jingu.tick -= _dtime;
            if (m_jingu.tick <= 0) m_jingu = null;
        }
        if (m_moving)
        {
            // Moves straight ahead at GetSpeed, and snaps and stops when the remaining distance
            // fits in this frame's step. For example, speed 5 and dt 0.1 give a step of 0.5, so
            // 0.3 left ends the move.
            Vector3 dir = m_move_target - m_pos;
            float step = GetSpeed() * _dtime;
            if (dir.magnitude <= step) { m_pos = m_move_target; m_moving = false; }
            else { m_pos += dir.normalized * step; m_forward = dir.normalized; }
        }
        // Counts down only while above 0, and GetRebornTick truncates it.
        if (m_reborn_tick > 0) m_reborn_tick -= _dtime;
    }

    // ---- 基本信息
    public int GetID() { return m_id; }
    public int GetGlobalId() { return m_info.sid; }
    public bool GetTeam() { return m_team; }
    public R3HeroInfo GetRawInfo() { return m_info; }
    public int GetLv() { return m_info.level; }
    public float GetIOE() { return m_info.ioe; }
    public bool IsHero() { return !m_info.IsMonster(); }
    public float GetRadius() { return mc_radius; }
    /// <summary>
    /// A point half the ioe value above the feet.
    /// </summary>
    public Vector3 GetCenter() { return m_pos + new Vector3(0, m_info.ioe * 0.5f, 0); }
    public FrPlayerInfo GetFrPlayerInfo() { return m_fr_info; }
    public Animation GetPureAni() { return null; }
    public CoreGirlGod GetGirlGod() { return m_girl_god; }
    public bool IsAwake() { return m_awake; }
    public bool IsNetDitry() { return m_net_ditry; }
    public void SetNetClean() { m_net_ditry = false; }
    public void SetOnLine(bool _on) { m_on_line = _on; }
    public bool IsOnLine() { return m_on_line; }
    // 状态计数：>0 即处于该状态
    public void SetState(AttType _type, int _change, CoreSprite _maker) { UpdateAtt((int)_type, _change); }

    // ---- 属性
    public float GetAtt(AttType _type)
    {
        int k = (int)_type;
        // Missing keys read as 0, so an attribute that was never set yields 0 whatever its offset.
        float v = m_att.ContainsKey(k) ? m_att[k] : 0;
        float o = m_att_offset.ContainsKey(k) ? m_att_offset[k] : 0;
        return v * (1f + o * 0.0001f);
    }
    public void UpdateAtt(int _id, float _val)
    {
        m_att[_id] = (m_att.ContainsKey(_id) ? m_att[_id] : 0) + _val;
        // Only MAX_HEALTH refreshes m_max_hp, and current hp is not changed here.
        if (_id == (int)AttType.MAX_HEALTH) m_max_hp = (int)GetAtt(AttType.MAX_HEALTH);
    }
    public void UpdateAttOffset(int _id, float _val)
    {
        m_att_offset[_id] = (m_att_offset.ContainsKey(_id) ? m_att_offset[_id] : 0) + _val;
    }
    /// <summary>
    /// Joins the four ids with underscores, so 3, 105, 2 and 17 give "3_105_2_17".
    /// </summary>
    static string Key(int _m, int _s, int _c, int _e) { return _m + "_" + _s + "_" + _c + "_" + _e; }
    public void PushBufferAttValue(int _maker_id, int _sid, int _cid, int _eid, float _val)
    {
        string k = Key(_maker_id, _sid, _cid, _eid);
        // The old value under the same key is taken out first, so pushing 50 and then 80 leaves
        // +80, not +130.
        RemoveBufferAttValue(_maker_id, _sid, _cid, _eid);
        m_buffer_att[k] = _val;
        UpdateAtt(_eid, _val);
    }
    public void RemoveBufferAttValue(int _maker_id, int _sid, int _cid, int _eid)
    {
        string k = Key(_maker_id, _sid, _cid, _eid);
        // An unknown key leaves the attribute unchanged, so removing twice subtracts only once.
        if (!m_buffer_att.ContainsKey(k)) return;
        UpdateAtt(_eid, -m_buffer_att[k]);
        m_buffer_att.Remove(k);
    }
    public void PushBufferAttOffset(int _maker_id, int _sid, int _cid, int _eid, float _val)
    {
        string k = Key(_maker_id, _sid, _cid, _eid);
        RemoveBufferAttOffset(_maker_id, _sid, _cid, _eid);
        m_buffer_offset[k] = _val;
        UpdateAttOffset(_eid, _val);
    }
    public void RemoveBufferAttOffset(int _maker_id, int _sid, int _cid, int _eid)
    {
        string k = Key(_maker_id, _sid, _cid, _eid);
        if (!m_buffer_offset.ContainsKey(k)) return;
        UpdateAttOffset(_eid, -m_buffer_offset[k]);
        m_buffer_offset.Remove(k);
    }
    /// <summary>
    /// Checks the offset-scaled value, so a state with base 0 stays off.
    /// </summary>
    public bool StateCheck(AttType _type) { return GetAtt(_type) > 0; }
    /// <summary>
    /// True unless the state id has been pushed and not yet popped.
    /// </summary>
    public bool EffectCanBe(int _state) { return !m_mian_yi.Contains(_state); }
    public void PushMianYi(int _state) { m_mian_yi.Add(_state); }
    public void PopMianYi(int _state) { m_mian_yi.Remove(_state); }

    // ---- 血蓝
    public int GetHp() { return m_hp; }
    public int GetMaxHp() { return m_max_hp; }
    public int GetMp() { return m_mp; }
    // 设置血量、蓝量（绝对值）
    public void UpdateHp(int _hp) { m_hp = Mathf.Clamp(_hp, 0, m_max_hp); }
    public void UpdateMp(int _mp) { m_mp = Mathf.Clamp(_mp, 0, m_info.max_mp); }
    /// <summary>
    /// Integer mp × 3 / max_mp: with max 300, mp 250 gives 2 and full mp gives 3. The result is 0
    /// when max_mp is 0.
    /// </summary>
    public int GetSlot(int _mp) { return m_info.max_mp > 0 ? _mp * 3 / m_info.max_mp : 0; }
    public void SetDiliHp(float _hp) { m_dili_hp = _hp; }
    public int GetDun() { return m_buffer_mgr.GetDun(); }
    public int CostDun(int _damage, List<IAction> _list) { return m_buffer_mgr.CostDun(_damage, _list); }
    public void SetLastHiter(CoreSprite _cs) { m_last_hiter = _cs; }
    public float GetFaceMianShang() { return m_face_mian_shang; }
    public void SetFaceMianShang(float _v) { m_face_mian_shang = _v; }
    /// <summary>
    /// WU_DI blocks attacks but not AI selection (see CanBeAiSelect), while CAN_NO_BE_ATTACK blocks
    /// both.
    /// </summary>
    public bool CanBeAttack() { return m_hp > 0 && !StateCheck(AttType.CAN_NO_BE_ATTACK) && !StateCheck(AttType.WU_DI); }
    public bool CanBeAiSelect() { return m_hp > 0 && !StateCheck(AttType.CAN_NO_BE_ATTACK); }
    public bool CanCancleSkillByDamage() { return m_hp > 0; }

    // ---- 位置移动
    public Vector3 GetPos() { return m_pos; }
    public void SetPos(Vector3 _pos) { m_pos = _pos; }
    /// <summary>
    /// Unlike SetPos, this also cancels the move.
    /// </summary>
    public void RebackPos(Vector3 _pos) { m_pos = _pos; m_moving = false; }
    public Vector3 GetFowrad() { return m_forward; }
    /// <summary>
    /// A zero vector is ignored and the old facing is kept.
    /// </summary>
    public void SetFoward(Vector3 _f) { if (_f != Vector3.zero) m_forward = _f.normalized; }
    public Vector3 GetRight() { return Vector3.Cross(Vector3.up, m_forward); }
    /// <summary>
    /// Static speed comes first, then the monster's move_speed, then mc_hero_speed.
    /// </summary>
    public float GetSpeed() { return m_static_speed > 0 ? m_static_speed : (m_info.monster != null ? m_info.monster.move_speed : mc_hero_speed); }
    public float GetStaticSpeedValue() { return m_static_speed; }
    public void SetStaticSpeedValue(float _v) { m_static_speed = _v; }
    public void ClearStaticSpeedValue() { m_static_speed = 0; }
    /// <summary>
    /// Needs hp left, no control entry and no jingu. The position overload gives the same answer
    /// for every point.
    /// </summary>
    public bool CanMove() { return m_hp > 0 && m_controls.Count == 0 && m_jingu == null; }
    public bool CanMove(Vector3 _pos) { return CanMove(); }
    public void Move(Vector3 _pos) { m_move_target = _pos; m_moving = true; }
    public void StopMove() { m_moving = false; }
    /// <summary>
    /// The target is set 1000 units along _dir, so the sprite keeps going until StopMove,
    /// FinishMove or RebackPos.
    /// </summary>
    public void BeginMove(Vector3 _pos, Vector3 _dir) { m_pos = _pos; SetFoward(_dir); m_move_target = _pos + _dir.normalized * 1000f; m_moving = true; }
    public bool IsMoving() { return m_moving; }
    public bool IsMoveBegin() { return m_moving; }
    public bool CanRotate() { return IsHeadFree(); }
    public void KeepMove(Vector3 _pos, Vector3 _dir) { BeginMove(_pos, _dir); }
    public void CloseTo(CoreSprite _target, float _dis, int _skill_id)
    {
        if (_target == null) return;
        Vector3 dir = _target.GetPos() - m_pos;
        // Moves to the point _dis short of the target on the line between them: 10 apart with _dis
        // 3 means a 7-unit walk. Nothing changes if the sprite is already within _dis.
        if (dir.magnitude > _dis) Move(_target.GetPos() - dir.normalized * _dis);
    }
    public void FinishMove() { m_moving = false; }
    /// <summary>
    /// Returns whether the snap changed the position.
    /// </summary>
    public bool FinishMove(Vector3 _pos) { m_moving = false; bool moved = m_pos != _pos; m_pos = _pos; return moved; }
    public int GetAreaId() { return m_area_id; }
    public void SetAreaId(int _id) { m_area_id = _id; }
    public Vector3 GetAreaPos() { return m_pos; }
    public bool IsInFightArea() { return true; }
    public int GetPathId() { return m_path_id; }
    public void SetPathId(int _id) { m_path_id = _id; }
    public void PushJinGu(SkillEffectJinGu _je) { m_jingu = _je; }
    public bool IsFootFree() { return CanMove(); }
    public bool IsHeadFree() { return m_hp > 0 && m_controls.Count == 0; }

    // ---- 控制
    public bool IsControl(int _maker, int _skill_id) { return m_controls.ContainsKey(_maker * 100000 + _skill_id); }
    public void BeControlIn(int _maker, int _skill_id, float _time) { m_controls[_maker * 100000 + _skill_id] = _time; }
    public void BeControlOut(int _maker, int _skill_id) { m_controls.Remove(_maker * 100000 + _skill_id); }

    // ---- 技能
    static JDNSkillSub SkillSub(int _id, int _fw)
    {
        if (!StaticDatar.G.m_NSkill_dic.ContainsKey(_id)) return null;
        JDNSkill skill = StaticDatar.G.m_NSkill_dic[_id];
        return skill.Coll.Count > _fw ? skill.Coll[_fw] : null;
    }
    public CoreSkill GetSkill(int _id) { return m_skill_list.Find(s => s.GetId() == _id); }
    public List<CoreSkill> GetSkillList() { return m_skill_list; }
    public void AddTalentSkill(int _id)
    {
        // Talent skills always use row 0.
        JDNSkillSub sub = SkillSub(_id, 0);
        if (sub != null)
            m_skill_list.Add(new CoreSkill(_id, sub, this));
    }
    public bool CanUseSkill() { return m_hp > 0 && IsHeadFree(); }
    /// <summary>
    /// With null data only the unit's state is checked; otherwise mp must reach c_m.
    /// </summary>
    public bool CanUseSkill(JDNSkillSub _data) { return CanUseSkill() && (_data == null || m_mp >= _data.c_m); }
    public void UseSkill(int _id, float _cd, int _mp_change, JDNSkillSub _data, List<IAction> _list)
    {
        CoreSkill skill = GetSkill(_id);
        // A skill id not in the list still changes mp, and UpdateMp clamps the result to
        // 0..max_mp.
        if (skill != null) { skill.SetCD(_cd); skill.Use(); }
        UpdateMp(m_mp + _mp_change);
        m_buffer_mgr.UseSkillMsg(_list);
    }
    public void FinishSkill(bool _cancle) { }
    public void SkillEventNotify(CoreSkillEvent _event, int _arg, CoreEngine _core, CoreSprite _target, List<IAction> _list)
    {
        for (int i = 0; i < m_skill_list.Count; i++)
            m_skill_list[i].NotifyEvent(_event, _arg, _core, _target, _list);
    }
    public bool CheckRecentFx(int _fx)
    {
        float now = Time.time;
        // Returns false for a repeat within 0.1 s without moving the timestamp: calls at 5.00,
        // 5.05 and 5.12 give true, false, true.
        if (m_recent_fx.ContainsKey(_fx) && now - m_recent_fx[_fx] < 0.1f) return false;
        m_recent_fx[_fx] = now;
        return true;
    }

    // ---- buffer
    public IBuffer PushEffect(CoreEngine _core, int _skill_id, CoreSprite _attacker, bool _debuff, JDNSkillEffectSpe _spe, List<IAction> _list)
    {
        return m_buffer_mgr.Push(_core, _skill_id, _attacker, _debuff, _spe, _list);
    }
    public void PushDun(CoreEngine _core, int _skill_id, int _cid, JDNBuffer _data, CoreSprite _attacker, int _dun, float _time, List<IAction> _list)
    {
        m_buffer_mgr.PushDun(_core, _skill_id, _cid, _data, _attacker, _dun, _time, _list);
    }
    public void RemoveBuffer(IBuffer _buffer, List<IAction> _list) { m_buffer_mgr.Remove(_buffer, _list); }
    public void ClearBuffer(List<IAction> _list) { m_buffer_mgr.Clear(_list); }
    public void RemoveBufferByBufferType(int _id, bool _only_debuf, List<IAction> _list) { m_buffer_mgr.RemoveBufferByBufferType(_id, _only_debuf, _list); }
    public IBuffer GetBufferByMSC(int _m, int _s, int _c) { return m_buffer_mgr.GetBufferByMSC(_m, _s, _c); }
    public List<int> GetBufferTypeList() { return m_buffer_mgr.GetBufferTypeList(); }
    public bool HasBufferType(int _type) { return GetBufferTypeList().Contains(_type); }
    public List<int> GetFlagList() { return m_buffer_mgr.GetFlagList(); }

    // ---- 目标
    public CoreSprite GetTarget() { return m_target; }
    public void SetTarget(CoreSprite _cs) { m_target = _cs; }
    public CoreSprite GetEnemy() { return m_enemy; }
    public void SetEnemy(CoreSprite _cs) { m_enemy = _cs; }
    public CoreSprite GetFollower() { return m_follower; }
    public void SetFollower(CoreSprite _cs) { m_follower = _cs; }
    public CoreSprite GetLover() { return m_lover; }
    public void SetLover(CoreSprite _cs) { m_lover = _cs; }

    // ---- 复活与统计
    public int GetRebornNum() { return m_reborn_num; }
    public void SetRebornNum(int _n) { m_reborn_num = _n; }
    public int GetRebornTick() { return (int)m_reborn_tick; }
    /// <summary>
    /// Gives full or half of max hp by integer division, so 101 gives 50. It also counts the
    /// rebirth and clears the tick, and leaves mp as it is.
    /// </summary>
    public void Reborn(List<IAction> _list, bool _full) { m_hp = _full ? m_max_hp : m_max_hp / 2; m_reborn_num++; m_reborn_tick = 0; }
    public int GetMaxShowHp() { return m_max_hp; }
    public void SetReborn(int _tick) { m_reborn_tick = _tick; }
    public int GetMayZbNum() { return m_may_zb_num; }
    public void AddMayZbNum() { m_may_zb_num++; }
    // 伤害统计，同时记入战报：每个技能对每个目标的命中、暴击、最高与总伤害
    public void AddTjDamage(int _skill_id, int _tid, int _gid, int _v, bool _crit)
    {
        // Running total per skill, across all targets.
        m_tj_damage[_skill_id] = (m_tj_damage.ContainsKey(_skill_id) ? m_tj_damage[_skill_id] : 0) + _v;
        // The report keeps one FrSkillInfo per skill and, inside it, one FsDamageInfo per target
        // id, each created on its first hit. _gid is stored as text.
        FrSkillInfo skill = m_fr_info.skill_list.Find(s => s.id == _skill_id);
        if (skill == null) m_fr_info.skill_list.Add(skill = new FrSkillInfo { id = _skill_id });
        FsDamageInfo hurt = skill.damage_list.Find(d => d.id == _tid);
        if (hurt == null) skill.damage_list.Add(hurt = new FsDamageInfo { id = _tid, sid = _gid.ToString() });
        hurt.hit++;
        if (_crit) hurt.crit++;
        // Hits of 120 and 90 give hit 2, top_damage 120 and damage 210.
        hurt.top_damage = Mathf.Max(hurt.top_damage, _v);
        hurt.damage += _v;
    }
    /// <summary>
    /// Healing keeps only the per-skill total, with no report entry.
    /// </summary>
    public void AddTjZhiliao(int _skill_id, int _tid, int _gid, int _v, bool _crit) { m_tj_zhiliao[_skill_id] = (m_tj_zhiliao.ContainsKey(_skill_id) ? m_tj_zhiliao[_skill_id] : 0) + _v; }

    public FightTongjiInfo GetTongjiInfo()
    {
        FightTongjiInfo info = new FightTongjiInfo();
        info.id = m_id;
        info.name = m_info.name;
        // occ is 0 when the info has no jd.
        info.occ = m_info.jd != null ? m_info.jd.id : 0;
        int hurt = 0, zhiliao = 0;
        // hurt and zhi_liao are sums over all skills.
        foreach (int v in m_tj_damage.Values) hurt += v;
        foreach (int v in m_tj_zhiliao.Values) zhiliao += v;
        info.hurt = hurt;
        info.zhi_liao = zhiliao;
        return info;
    }

    // ---- 天赋加成：按键存 (值, 比例, 固定)
    float Talent(string _k, float _hp_rate)
    {
        // Returns the stored x when the key exists and either y is 0 or less or the rate reaches
        // y; y 0.5 with rate 0.4 gives 0.
        if (!m_talent.ContainsKey(_k)) return 0;
        Vector3 t = m_talent[_k];
        if (t.y > 0 && _hp_rate < t.y) return 0;
        return t.x;
    }
    void SetTalent(string _k, float _a, float _b, float _c) { m_talent[_k] = new Vector3(_a, _b, _c); }
    /// <summary>
    /// A sprite's share of hp left, or 1 for null or zero max hp.
    /// </summary>
    float HpRate(CoreSprite _cs) { return _cs != null && _cs.GetMaxHp() > 0 ? (float)_cs.GetHp() / _cs.GetMaxHp() : 1f; }
    public void SetHightHpCritOffset(float _a, float _b, float _c) { SetTalent("hhc", _a, _b, _c); }
    public void SetHightHpDamgeOffset(float _a, float _b, float _c) { SetTalent("hhd", _a, _b, _c); }
    public void SetLowHpCritOffset(float _a, float _b, float _c) { SetTalent("lhc", _a, _b, _c); }
    public void SetLowHpDamageOffset(float _a, float _b, float _c) { SetTalent("lhd", _a, _b, _c); }
    public void SetLowHpRecoverCritOffset(float _a, float _b, float _c) { SetTalent("lrc", _a, _b, _c); }
    public void SetLowHpRecoverOffset(float _a, float _b, float _c) { SetTalent("lr", _a, _b, _c); }
    /// <summary>
    /// _a is part of the key, so each value of _a has its own entry.
    /// </summary>
    public void SetTalentBufferCritUp(float _a, float _b, float _c) { SetTalent("bc" + _a, _a, _b, _c); }
    public void SetTalentBufferHurtUp(float _a, float _b, float _c) { SetTalent("bh" + _a, _a, _b, _c); }
    public void SetTalentSkillCritUp(float _a, float _b, float _c) { SetTalent("sc", _a, _b, _c); }
    public void SetTalentSkillDamageUp(float _a, float _b, float _c) { SetTalent("sd", _a, _b, _c); }
    public void SetTalentSkillHudunUp(float _a, float _b, float _c) { SetTalent("sh", _a, _b, _c); }
    /// <summary>
    /// Stores only _c, under a key built from _a and _b, which GetTalentDamageExternEffect rebuilds
    /// from the skill id and effect id.
    /// </summary>
    public void SetTalentDamageExternEffect(float _a, float _b, float _c) { SetTalent("de" + _a + "_" + _b, _c, 0, 0); }
    public void SetTalentEffectExternEffect(float _a, float _b) { SetTalent("ee" + _a, _b, 0, 0); }
    public void SetTelentEffectTimeExtern(float _a, float _b, float _c) { SetTalent("te" + _a + "_" + _b, _c, 0, 0); }
    /// <summary>
    /// hhc is tested against the target's share of hp left, and lhc against the share this sprite
    /// has lost. lhc with y 0.6 applies at 30% own hp, since 1 − 0.3 = 0.7.
    /// </summary>
    public float GetTalentCritOffset(CoreSprite _target, int _skill_id) { return Talent("hhc", HpRate(_target)) + Talent("lhc", 1f - HpRate(this)); }
    /// <summary>
    /// A rate of 0 means these apply only when y is 0 or less.
    /// </summary>
    public float GetTalentCritExtern(CoreSprite _target, int _skill_id) { return Talent("sc", 0); }
    public float GetTalentDamageOffset(CoreSprite _target, int _skill_id) { return Talent("hhd", HpRate(_target)) + Talent("lhd", 1f - HpRate(this)); }
    public float GetTalentDamageExtern(CoreSprite _target, int _skill_id) { return Talent("sd", 0); }
    public int GetTalentDamageExternEffect(int _skill_id, int _eid) { return (int)Talent("de" + _skill_id + "_" + _eid, 0); }
    public float GetTalemtEffectTimeExtern(int _skill_id, int _bid) { return Talent("te" + _skill_id + "_" + _bid, 0); }
    public float GetTalentSkilHunduExt(int _skill_id) { return Talent("sh", 0); }
    public float GetTalentSkilHunduOffset(int _skill_id) { return 0; }
    public float GetTalentZhiliaoExtern(CoreSprite _target, int _skill_id) { return Talent("lrc", 1f - HpRate(this)); }
    public float GetTalentZhiliaoOffset(CoreSprite _target, int _skill_id) { return Talent("lr", 1f - HpRate(this)); }

    public void PushHurtDot(CoreEngine _core, CoreSprite _self, CoreSprite _base_target, CoreSprite _target, SkillDamageInfo _sdi, JDNSkillEffectDamage _data, SkillShareData _share, List<IAction> _list)
    {
        m_buffer_mgr.PushHurtDot(_core, _self, _base_target, _target, _sdi, _data, _share, _list);
    }
    public void PushZhiliaoDot(CoreEngine _core, int _skill_id, CoreSprite _self, CoreSprite _target, int _v, int _crit_rate, float _crit_offset, JDNSkillEffectDamage _data, List<IAction> _list)
    {
        m_buffer_mgr.PushZhiliaoDot(_core, _skill_id, _self, _target, _v, _crit_rate, _crit_offset, _data, _list);
    }
    public void UseGod(CoreEngine _core, List<IAction> _list, Vector3 _pos, Vector3 _forward, int _target_id)
    {
        // Nothing happens without a valkyrie handler, or while her cooldown runs.
        if (m_girl_god == null || !m_girl_god.CanUse()) return;
        m_pos = _pos;
        SetFoward(_forward);
        // The valkyrie in turn casts her rank's skill from the hero's place, then the next one waits.
        int skill_id = m_girl_god.GetCurrentSkillId();
        // The skill id is read before Use, which moves on to the next valkyrie. An unknown target
        // id passes a null target.
        _core.TakeSkill(this, _core.GetSprite(_target_id), new CoreSkill(skill_id, StaticDatar.G.m_NSkill_dic[skill_id].Coll[0], this), 0, _list, true);
        _list.Add(new RaUseSkill(m_id, skill_id, _target_id, _pos, _forward));
        m_girl_god.Use();
    }
}
