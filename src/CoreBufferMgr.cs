/*
 * Holds the buffs on one sprite and runs their life: adding or refreshing them, forwarding
 * skill-use and attack messages, ticking them each frame and removing finished ones. Each Push
 * method first scans for a matching live buff and stacks or resets it instead of adding a
 * duplicate. A new buff is appended, announced with an RaPushBuffer action and fed through
 * PushBufferLogic. Removal happens in two phases: buffers go into m_remove_list and leave
 * m_buffer_list only in Update, which also emits RaRemoveBuffer. Effects are appended to the
 * caller's action list, not run here.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CoreBufferMgr {
    CoreSprite m_sprite;
   

    /// <summary>
    /// Buffers waiting for removal; the Push methods skip them when they look for a buff to stack
    /// onto.
    /// </summary>
    List<IBuffer> m_buffer_list = new List<IBuffer>();
    List<IBuffer> m_remove_list = new List<IBuffer>();
    /// <summary>
    /// Cached etype values of every buff's data, rebuilt by RefreshBufferTypeList after each change
    /// to the buffer list.
    /// </summary>
    List<int> m_buffer_type_list = new List<int>();

    List<int> m_flag_list = new List<int>();

    public CoreBufferMgr(CoreSprite _sprite) {
        m_sprite = _sprite;
    }

    /// <summary>
    /// Uses the first out_deps entry that is non-null with dep above zero. If that entry is TIME,
    /// its arg is read as milliseconds, so 2500 gives 2.5 seconds; any other type, or no such
    /// entry, gives 0.
    /// </summary>
    static public float GetSpeTime(JDNSkillEffectSpe _spe) {
        for (int index = 0; index < _spe.buffer.out_deps.Count; index++) {
            SkillBuffOutInfo info = _spe.buffer.out_deps[index];
            if (info != null && info.dep > 0) {
                BufferOutType type = (BufferOutType)info.dep;
                if (type == BufferOutType.TIME) {
                    return info.arg * 0.001f;
                }
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Looks for a matching buff before creating one. EFFECT buffs match on effect_id, on a config
    /// id equal to the effect's id and on the same maker; SPE buffs match on effect_id alone,
    /// whatever the maker. A match below the effect's die_jia limit stacks via DieJia; otherwise it
    /// is reset to the duration from GetSpeTime. Either way the before-logic actions replay and the
    /// existing buff is returned.
    /// </summary>
    public IBuffer Push(CoreEngine _core, int _skill_id, CoreSprite _attacker, bool _debuff, JDNSkillEffectSpe _effect, List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            switch (m_buffer_list[i].GetBufferType()) {
                case BufferType.EFFECT: {
                        CbEffect obj = m_buffer_list[i] as CbEffect;
                        if (obj != null && !m_remove_list.Contains(m_buffer_list[i])) {
                            if (obj.GetSpeInfo().effect_id == _effect.effect_id && obj.GetCid() == _effect.id && obj.GetMaker() == _attacker) {
                                if (obj.GetDiejiaNum() < _effect.buffer.die_jia) {
                                    obj.DieJia(_effect, _list);
                                    BufferBeforeLogic(obj, _list);
                                } else {
                                    obj.Reset(GetSpeTime(_effect));
                                    BufferBeforeLogic(obj, _list);
                                }
                                return obj;
                            }
                        } else {
                            if (_effect != null) {
                                Debug.Log(_effect.name + " 的效果为空");
                            } else {
                                Debug.Log("skill id:" + _skill_id + " 的效果为空");
                            }
                        }

                    }
                    break;
                case BufferType.SPE: {
                        CbEffect obj = m_buffer_list[i] as CbEffect;
                        if (obj.GetSpeInfo().effect_id == _effect.effect_id && !m_remove_list.Contains(m_buffer_list[i])) {
                            obj.Reset(GetSpeTime(_effect));
                            BufferBeforeLogic(obj, _list);
                            return obj;
                        }
                    }
                    break;
            }
        }

        // No match was found: the new buff is appended and announced, its events fire, and the
        // type cache is rebuilt last so it includes this buff.
        CbEffect info = new CbEffect(_core, _skill_id, _attacker, m_sprite, _debuff, _effect, _list);
        m_buffer_list.Add(info);

        RaPushBuffer ra = new RaPushBuffer(m_sprite.GetID(), info.GetFxGid(), info);
        _list.Add(ra);
        PushBufferLogic(_core, info, _list);

        RefreshBufferTypeList();

        return info;
    }

    /// <summary>
    /// Shield buffs match on config id and on the same maker. A match is reset rather than stacked.
    /// </summary>
    public void PushDun(CoreEngine _core, int _skill_id, int _cid, JDNBuffer _buffer_data, CoreSprite _attacker, int _dun, float _time, List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].GetBufferType() == BufferType.HUDUN) {
                CbHuDun info = m_buffer_list[i] as CbHuDun;
                if (info.GetCid() == _cid && !m_remove_list.Contains(m_buffer_list[i])) {
                    if (_attacker == info.GetMaker()) {
                        info.Reset();
                        BufferBeforeLogic(info, _list);
                        return;
                    }
                }
            }
        }

        CbHuDun buffer = new CbHuDun(_skill_id, _cid, _buffer_data, _attacker, m_sprite, _dun, _time, _list);
        m_buffer_list.Add(buffer);

        RaPushBuffer ra = new RaPushBuffer(m_sprite.GetID(), buffer.GetFxGid(), buffer);
        _list.Add(ra);
        PushBufferLogic(_core, buffer, _list);

        RefreshBufferTypeList();
    }

    /// <summary>
    /// Notifies the owning sprite of a BE_EFFECT skill event once for each etype in the buff's
    /// data, then queues the before-logic visuals. A buff with no data triggers neither.
    /// </summary>
    void PushBufferLogic(CoreEngine _core, IBuffer _buffer, List<IAction> _list) {
        JDNBuffer data = _buffer.GetBufferData();
        if (data != null) {
            for (int i = 0; i < data.etype.Count; ++i) {
                
                m_sprite.SkillEventNotify(CoreSkillEvent.BE_EFFECT, data.etype[i], _core,
                    null, _list);
            }
            BufferBeforeLogic(_buffer, _list);
        }
    }

    /// <summary>
    /// When caiying is 1, queues four RaCaiYing actions whose second float argument steps through
    /// 0.1, 0.2, 0.3 and 0.4 as i runs from 0 to 3.
    /// </summary>
    void BufferBeforeLogic(IBuffer _buffer, List<IAction> _list) {
        JDNBuffer data = _buffer.GetBufferData();
        if (data != null) {
            if (data.caiying == 1) {
                for (int i = 0; i < 4; i++) {
                    RaCaiYing ra_cai = new RaCaiYing(m_sprite.GetID(), 0.4f, 0.1f * i + 0.1f, "Hero_Status_Haste");
                    _list.Add(ra_cai);
                }

            }
        }
    }

    /// <summary>
    /// DOT buffs match on the same config id and maker, and stack up to the damage info's
    /// level_max. With level_max 3, an application on a buff holding 2 stacks adds one, and the
    /// next one resets it.
    /// </summary>
    public void PushHurtDot(CoreEngine _core, CoreSprite _self, CoreSprite _base_target, CoreSprite _target,
        SkillDamageInfo _sdi, JDNSkillEffectDamage _info, SkillShareData _share_data, List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].GetBufferType() == BufferType.DOT) {
                CbDot dot = m_buffer_list[i] as CbDot;
                if (dot.GetCid() == _info.id && dot.GetMaker() == _self && !m_remove_list.Contains(m_buffer_list[i])) {
                    
                    if (dot.GetDiejiaNum() < _info.level_max) {
                        dot.DieJia();
                    } else {
                        dot.Reset();
                    }
                    return;
                }
            }
        }

        CbDot info = new CbDot(_core, (int)_share_data.skill_id, _self, _base_target, _target, _sdi, _info, _share_data, _list);
        m_buffer_list.Add(info);

        RaPushBuffer ra = new RaPushBuffer(m_sprite.GetID(), info.GetFxGid(), info);
        _list.Add(ra);

        PushBufferLogic(_core, info, _list);
        RefreshBufferTypeList();
    }

    /// <summary>
    /// Follows the same match, stack-or-reset rule as PushHurtDot, but builds a new buff from a
    /// flat damage and crit values instead of shared skill data.
    /// </summary>
    public void PushZhiliaoDot(CoreEngine _core, int _skill_id, CoreSprite _self, CoreSprite _target,
        int _damage, int _crit_rate, float _crit_offset,
        JDNSkillEffectDamage _info,List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].GetBufferType() == BufferType.DOT) {
                CbDot dot = m_buffer_list[i] as CbDot;
                if (dot.GetCid() == _info.id && dot.GetMaker() == _self && !m_remove_list.Contains(m_buffer_list[i])) {
                    
                    if (dot.GetDiejiaNum() < _info.level_max) {
                        dot.DieJia();
                    } else {
                        dot.Reset();
                    }
                    return;
                }
            }
        }

        CbDot info = new CbDot(_core, _skill_id, _self, _target, _damage, _crit_rate, _crit_offset, _info, _list);
        m_buffer_list.Add(info);

        RaPushBuffer ra = new RaPushBuffer(m_sprite.GetID(), info.GetFxGid(), info);
        _list.Add(ra);

        PushBufferLogic(_core, info, _list);
        RefreshBufferTypeList();
    }

    /// <summary>
    /// Each buffer is cleared but stays in m_buffer_list; it leaves only if a later Update reports
    /// it finished.
    /// </summary>
    public void Clear(List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            IBuffer buffer = m_buffer_list[i];
            buffer.Clear(_list);
        }
        RefreshBufferTypeList();
    }

    public void ClearDebuffer(List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            IBuffer buffer = m_buffer_list[i];
            if (buffer.IsDebuff()) {
                buffer.Clear(_list);
            }
        }
    }

    /// <summary>
    /// Only clears the buff; taking it out of the list is left to Update.
    /// </summary>
    public void Remove(IBuffer _buffer, List<IAction> _action_list) {
        _buffer.Clear(_action_list);
    }

    /// <summary>
    /// Flattens every buff's etype list into m_buffer_type_list in list order and keeps duplicates,
    /// so two buffs that share a type add it twice.
    /// </summary>
    void RefreshBufferTypeList() {
        string s = string.Empty;
        m_buffer_type_list.Clear();
        for (int i = 0; i < m_buffer_list.Count; i++) {
            IBuffer buffer = m_buffer_list[i];
            JDNBuffer info = buffer.GetBufferData();

            if (info != null) {
                for (int j = 0; j < info.etype.Count; ++j) {
                    m_buffer_type_list.Add(info.etype[j]);
                    s = s + " " + info.etype[j].ToString();
                }
            }
        }
    }

    public void UseSkillMsg(List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            m_buffer_list[i].UseSkillMsg(_list);
        }
    }

    public void AttackMsg(List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            m_buffer_list[i].AttackMsg(_list);
        }
    }

    /// <summary>
    /// Finished buffs are collected first and removed after the loop, so m_buffer_list is not
    /// changed while it is being indexed. Every entry in m_remove_list is then removed with an
    /// RaRemoveBuffer action, including entries queued by RemoveBufferByBufferType. The type cache
    /// is rebuilt only if something was removed.
    /// </summary>
    public void Update(float _dtime, List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].Update(_dtime, _list)) {
                m_remove_list.Add(m_buffer_list[i]);
            }
        }
        if (m_remove_list.Count > 0) {
            for (int i = 0; i < m_remove_list.Count; ++i) {
                m_buffer_list.Remove(m_remove_list[i]);

                RaRemoveBuffer ra = new RaRemoveBuffer(m_sprite.GetID(), m_remove_list[i].GetFxGid(), m_remove_list[i]);
                _list.Add(ra);
            }
            m_remove_list.Clear();

            RefreshBufferTypeList();
        }
    }

    /// <summary>
    /// Skips buffs that cannot be cancelled, and skips non-debuffs when _only_debuf is set. A buff
    /// whose data lists etype _id is queued for removal and cleared at once; it leaves
    /// m_buffer_list on the next Update.
    /// </summary>
    public void RemoveBufferByBufferType(int _id, bool _only_debuf, List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].CanQuXiao()) {
                if (_only_debuf && !m_buffer_list[i].IsDebuff()) {
                    continue;
                }

                JDNBuffer info = m_buffer_list[i].GetBufferData();
                if (info != null) {
                    if (info.etype.Contains(_id)) {
                        m_remove_list.Add(m_buffer_list[i]);

                        Remove(m_buffer_list[i], _list);
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Calls RebackTemp on every SPE buff; ResetBufferByBufferTypeTemp below does the same with
    /// ResetTemp.
    /// </summary>
    public void RebackBufferByBufferTypeTemp(int _id) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].GetBufferType() == BufferType.SPE) {
                m_buffer_list[i].RebackTemp();
            }
        }
    }

    public void ResetBufferByBufferTypeTemp(int _id) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].GetBufferType() == BufferType.SPE) {
                m_buffer_list[i].ResetTemp();
            }
        }
    }

    /// <summary>
    /// Returns the cached list itself, so callers see it change on the next refresh.
    /// </summary>
    public List<int> GetBufferTypeList() {
        return m_buffer_type_list;
    }

    public List<int> GetFlagList() {
        return m_flag_list;
    }

    /// <summary>
    /// Sums the remaining shield of every HUDUN buff.
    /// </summary>
    public int GetDun() {
        int dun = 0;
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].GetBufferType() == BufferType.HUDUN) {
                CbHuDun buffer = m_buffer_list[i] as CbHuDun;
                dun += buffer.GetDun();
            }
        }
        return dun;
    }

    /// <summary>
    /// Passes damage through the shields in list order. Each CostDun returns what is left, and the
    /// loop stops once nothing remains, so later shields are untouched. The result is the damage
    /// the shields did not absorb.
    /// </summary>
    public int CostDun(int _damage, List<IAction> _list) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i].GetBufferType() == BufferType.HUDUN) {
                CbHuDun buffer = m_buffer_list[i] as CbHuDun;
                _damage = buffer.CostDun(_damage, _list);
                if (_damage <= 0) {
                    break;
                }
            }
        }
        return _damage;
    }

    /// <summary>
    /// Returns the first buff whose maker id, skill id and config id all match, or null if none
    /// does.
    /// </summary>
    public IBuffer GetBufferByMSC(int _mid, int _sid, int _cid) {
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            IBuffer buffer = m_buffer_list[i];
            if (buffer.GetMaker().GetID() == _mid && buffer.GetSkillId() == _sid && buffer.GetCid() == _cid) {
                return buffer;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds icon&amp;endMs pairs joined by ^ for CbEffect buffs with a non-empty icon. An end
    /// time of 2.5 gives 2500, so two buffs yield a&amp;2500^b&amp;1000. The trailing ^ is trimmed,
    /// and if no buff qualifies the result is an empty string.
    /// </summary>
    public string GetBufferStr() {
        string s = string.Empty;
        for (int i = 0; i < m_buffer_list.Count; ++i) {
            if (m_buffer_list[i] is CbEffect) {
                CbEffect buffer = m_buffer_list[i] as CbEffect;

                if (buffer.GetBufferData() != null && !string.IsNullOrEmpty(buffer.GetBufferData().icon)) {
                    s += buffer.GetBufferData().icon + "&" + (int)(buffer.GetEndTime() * 1000);
                    s += "^";
                }
            }
            
        }
        if (s.Length > 0) {
            s = s.Remove(s.Length - 1);
        }
        return s;
    }
}
