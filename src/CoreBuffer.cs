/*
 * Defines the base state and lifecycle of a buff attached to a sprite, with its values held in
 * anti-cheat ObscuredTypes wrappers. IBuffer keeps its skill id, config id, maker and owner, and
 * takes an effect group id from FightState when it is constructed. Count-limited buffs tick down
 * on skill-use and attack messages and call End when a counter reaches zero, and Clear forces End.
 * Update reports the finished flag, which CoreBufferMgr.Update uses to queue the buff for removal.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BufferAttInfo {
    public ObscuredInt bvalue;
    /// <summary>
    /// Maker, skill and config ids default to -1 until they are assigned.
    /// </summary>
    public ObscuredInt m_b_maker = -1;
    public ObscuredInt m_b_sid = -1;
    public ObscuredInt m_b_cid = -1;
}

public abstract class IBuffer {
    protected ObscuredInt m_skill_id;
    protected ObscuredInt m_cid;
    protected JDNBuffer m_buffer_data;
    protected CoreSprite m_maker;
    protected CoreSprite m_owner;
    protected ObscuredInt m_fxgid;

    protected BufferType m_btype = BufferType.EFFECT;
    protected ObscuredBool m_debuff = false;

    protected ObscuredFloat m_end_time = -1;
    protected ObscuredInt m_diejia_num = 1;
    protected BufferOutType m_out_type = BufferOutType.TIME;

    protected ObscuredBool m_finish = false;

    /// <summary>
    /// A count of zero means the buff is not limited by that kind of event; a positive count drops
    /// by one per message.
    /// </summary>
    protected ObscuredInt m_attack_num = 0;
    protected ObscuredInt m_phy_attack_num = 0;
    protected ObscuredInt m_magic_attack_num = 0;
    protected ObscuredInt m_user_skill_num = 0;

    protected ObscuredBool m_can_quxiao = true;

    public IBuffer(int _skillid, int _cid, CoreSprite _maker, CoreSprite _owner) {
        m_skill_id = _skillid;
        m_cid = _cid;
        m_maker = _maker;
        m_owner = _owner;
        m_fxgid = Single<FightState>.Instance.GetFxGId();
    }
    /// <summary>
    /// Looks up the attribute's description by its enum value: etype 1 gives EFFECT, and any other
    /// value gives SPE.
    /// </summary>
    static public BufferType GetBufferTypeFromAttType(AttType _att_type) {
        if (StaticDatar.G.m_NAttrDesc_dic[(int)_att_type].etype == 1) {
            return BufferType.EFFECT;
        }
        return BufferType.SPE;
    }

    public float GetEndTime() {
        return m_end_time;
    }
    
    public JDNBuffer GetBufferData() {
        return m_buffer_data;
    }
    public bool IsDebuff() {
        return (bool)m_debuff;
    }
    public int GetSkillId() {
        return m_skill_id;
    }
    public int GetCid() {
        return m_cid;
    }

    /// <summary>
    /// Forced End followed by the finished flag, so the next Update reports the buff as done.
    /// </summary>
    public virtual void Clear(List<IAction> _list) {
        End(_list, true);
        m_finish = true;
    }

    public void UseSkillMsg(List<IAction> _list) {
        if ((bool)m_finish) {
            return;
        }

        // Only a positive counter is decremented; when it reaches zero the buff ends unforced and
        // is marked finished.
        if (m_user_skill_num > 0) {
            m_user_skill_num--;
            if (m_user_skill_num <= 0) {
                End(_list, false);
                m_finish = true;
            }
        }
    }

    public void AttackMsg(List<IAction> _list) {
        if ((bool)m_finish) {
            return;
        }

        // The three counters are checked independently, so one attack message can decrement
        // several of them and call End more than once.
        if (m_attack_num > 0) {
            m_attack_num--;
            if (m_attack_num <= 0) {
                End(_list, false);
            }
        }
        if (m_phy_attack_num > 0) {
            m_phy_attack_num--;
            if (m_phy_attack_num <= 0) {
                End(_list, false);
            }
        }
        if (m_magic_attack_num > 0) {
            m_magic_attack_num--;
            if (m_magic_attack_num <= 0) {
                End(_list, false);
            }
        }
    }

    public virtual void End(List<IAction> _list, bool _force) {
        m_finish = true;
    } 

    /// <summary>
    /// The base version only reports the finished flag; a true result makes CoreBufferMgr.Update
    /// queue the buff for removal.
    /// </summary>
    public virtual bool Update(float _dtime, List<IAction> _list) {
        return m_finish;
    }

    public int GetFxGid() {
        return m_fxgid;
    }
    public BufferType GetBufferType() {
        return m_btype;
    }
    public CoreSprite GetMaker() {
        return m_maker;
    }
    public int GetDiejiaNum() {
        return m_diejia_num;
    }

    public bool CanQuXiao() {
        return (bool)m_can_quxiao;
    }
    public void SetCanQuXiao(bool _can) {
        m_can_quxiao = _can;
    }

    public virtual void RebackTemp() {

    }

    public virtual void ResetTemp() {

    }
}
