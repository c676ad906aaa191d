/*
 * Tracks one skill: its table row, its cooldowns, a temporary swap to a linked skill, and the
 * checks that AI and event triggers run before casting. Construction loads the row through
 * SetSkillData, which resets both cooldown counters and recomputes the final maximum cooldown.
 * Update must run every frame. It ticks m_cd and its twin m_cd_b, the saved base cooldown and the
 * swap timer, and it restores the base row when the swap timer runs out. Event-triggered skills go
 * through NotifyEvent. It either sends a network message or calls TakeTalentSkill, which starts
 * the cooldown and casts through CoreEngine.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using UnityEngine;

public class CoreSkill
{
    private const float mc_max_skill_dis = 999999f;
    private ObscuredInt m_id;
    private ObscuredInt m_base_id;
    private ObscuredInt m_fw;
    private ObscuredInt m_lv;
    private JDNSkillSub m_skill_data;
    private CoreSprite m_owner;
    private ObscuredFloat m_cd;
    private ObscuredFloat m_cd_max;
    private ObscuredFloat m_cd_max_final;
    /// <summary>
    /// Second copy of m_cd that is moved in step with it everywhere. When ClientSelfCheatCheck is
    /// on, Update treats a gap of more than 0.5 seconds on a player sprite as tampering.
    /// </summary>
    private ObscuredFloat m_cd_b;
    /// <summary>
    /// Cooldown of the base skill, saved by Use while a linked skill is swapped in and handed back
    /// when the swap ends.
    /// </summary>
    private ObscuredFloat m_base_cd;
    private ObscuredFloat m_cd_c;
    private ObscuredBool m_base_skill = false;
    private ObscuredFloat m_cd_sub = 0;
    /// <summary>
    /// Seconds left before a swapped-in skill reverts to the base row; -1 means no timer is
    /// running.
    /// </summary>
    private ObscuredFloat m_parent_tick = -1;
    private ObscuredBool m_wait = false;

    public CoreSkill()
    {
    }

    public CoreSkill(R3FightSkillInfo _info, JDNSkillSub _skill_data, CoreSprite _sprite)
    {
        m_base_id = m_id = _info.id;
        m_fw = _info.fw;
        m_lv = _info.lv;
        m_skill_data = _skill_data;
        m_owner = _sprite;
        m_cd = m_cd_b = 0;

        // SetSkillData replaces m_skill_data with the row looked up by id and fw, so the passed-in
        // row is only read for b_s on the next line.
        SetSkillData((int)m_id, (int)m_fw, (float)m_cd);
        m_base_skill = _skill_data.b_s == 1;
    }

    public CoreSkill(int _id, JDNSkillSub _skill_data, CoreSprite _sprite)
    {
        m_base_id = m_id = _id;
        m_fw = 0;
        m_lv = 1;
        m_skill_data = _skill_data;
        m_owner = _sprite;
        m_cd = m_cd_b = 0;

        SetSkillData((int)m_id, (int)m_fw, (float)m_cd);
        m_base_skill = _skill_data.b_s == 1;
    }

    public JDNSkillSub GetRawdata()
    {
        return m_skill_data;
    }

    
    /// <summary>
    /// True only when the skill is off cooldown, the owner accepts this row and ResOk passes.
    /// </summary>
    public bool AiBaseFit()
    {
        if (m_cd > 0) return false;
        if (!m_owner.CanUseSkill(m_skill_data)) return false;
        if (!ResOk()) return false;
        return true;
    }

    public int GetRealId()
    {
        return m_id;
    }

    public int GetId()
    {
        return m_base_id;
    }

    public int GetFw()
    {
        return m_fw;
    }
    public int GetLv()
    {
        return m_lv;
    }

    


    public bool AiDisFit()
    {
        CoreSprite enemy = m_owner.GetEnemy();
        float dis = 0 ;
        if ( enemy != null )
        {
            dis = Vector3.Distance(m_owner.GetPos(), enemy.GetPos() );
            // Reach is a_a in hundredths plus the enemy radius: a_a 350 gives 3.5, so with a 0.5
            // radius an enemy at 3.9 is in range.
            if (dis <= GetSkillDis() + enemy.GetRadius() ) return true;
        }
        return false;
    }

    public CoreSprite AiGetTarget()
    {
        // Only TEAM picks the ally from GetLover; every other value of t_a[0], unknown ones
        // included, targets the enemy.
        switch ((SkillTakeTargetLimit)m_skill_data.t_a[0])
        {
            case SkillTakeTargetLimit.ANY:
                return m_owner.GetEnemy();
            case SkillTakeTargetLimit.ENEMY:
                return m_owner.GetEnemy();
            case SkillTakeTargetLimit.TEAM:
                return m_owner.GetLover();
            default:
                return m_owner.GetEnemy();
        }
    }

    public float GetSkillDis()
    {
        return m_skill_data.a_a * 0.01f;
    }

    /// <summary>
    /// If the row links a skill in p, the current cooldown is saved and that skill's fw 0 row is
    /// loaded with zero cooldown. Otherwise, if a swap is active, the base row comes back with the
    /// saved cooldown, which Update kept ticking meanwhile.
    /// </summary>
    public void Use()
    {
        if (m_skill_data.p > 0)
        {
            m_base_cd = m_cd;

            SetSkillData(m_skill_data.p, 0, 0 );
        }
        else if (m_id != m_base_id)
        {
            SetSkillData(m_base_id, m_fw, m_base_cd);
        }
    }

    public void PreUse()
    {
        if (m_skill_data.p > 0)
        {
            // p_t is in milliseconds, so 2000 gives a 2 second revert timer; every other case
            // clears the timer to -1.
            m_parent_tick = m_skill_data.p_t * 0.001f;
        }
        else if (m_id != m_base_id)
        {
            m_parent_tick = -1;
        }
        else
        {
            m_parent_tick = -1;
        }
    }

    /// <summary>
    /// Lowers both counters together and clamps them at zero, so a 5 s cut on 3 s left gives 0.
    /// </summary>
    public void ResetCD(float _sub)
    {
        m_cd -= _sub;
        m_cd_b -= _sub;
        m_cd = Mathf.Max((float)m_cd, 0);
        m_cd_b = Mathf.Max((float)m_cd_b, 0);
    }

    // 设置技能CD
    public void SetCD(float _cd)
    {
        if (_cd > m_cd) m_cd = _cd;
        if (_cd > m_cd_b) m_cd_b = _cd;
    }

    /// <summary>
    /// The reduction applies to the maximum cooldown used by the next cast, not to a cooldown
    /// already running.
    /// </summary>
    public void SetSubCD(float _sub)
    {
        m_cd_sub = _sub;
        RefreshCdMax();
    }

    // 计算技能CD
    public void Update(float _dtime)
    {
        if (m_cd > 0)
        {
            m_cd -= _dtime;
            if (m_cd <= 0)
            {
                m_cd = 0;
            }
        }

        if (m_cd_b > 0)
        {
            m_cd_b -= _dtime;
            if (m_cd_b <= 0)
            {
                m_cd_b = 0;
            }
        }

        if (m_base_cd > 0)
        {
            m_base_cd -= _dtime;
            if (m_base_cd < 0)
            {
                m_base_cd = 0;
            }
        }

        if (m_parent_tick > 0)
        {
            m_parent_tick -= _dtime;
            if (m_parent_tick <= 0)
            {
                m_parent_tick = -1;
                // Reverts to the base row with whatever base cooldown is left after ticking.
                SetSkillData(m_base_id, m_fw, m_base_cd);
            }
        }
        
        if (SyncDef.ClientSelfCheatCheck && m_owner.GetRawInfo().m_type == SpriteType.SPLAYER && Mathf.Abs(m_cd - m_cd_b) > 0.5f)
        {
            Cheat();
        }
    }

    private void Cheat()
    {
        Debug.LogWarning("做人啊，要走正路啊");
        Single<EventManager>.Instance.SendEvent<string>("TimeInvalid", "cd");
    }

    private void CheatDel(uint id, object msg)
    {
       
    }

    private void SetSkillData(int _id,int _fw, float _cd)
    {
        m_id = _id;
        // The dictionary indexer throws if the id is not in the table.
        m_skill_data = StaticDatar.G.m_NSkill_dic[m_id].Coll[_fw];

        // cd is stored in milliseconds, so 8000 becomes 8 seconds.
        m_cd_max = m_skill_data.cd / 1000f;
        RefreshCdMax();

        // Both counters get the same value so the check in Update sees no gap.
        m_cd = m_cd_b = (_cd);
    }

    private void RefreshCdMax()
    {
        // The reduced maximum never drops below zero: a 3 s maximum with a 5 s reduction gives 0.
        m_cd_max_final = m_cd_max - m_cd_sub;
        m_cd_max_final = Mathf.Max((float)m_cd_max_final, (float)0);
    }

    public void NotifyEvent(CoreSkillEvent _event, int _arg, CoreEngine _core, CoreSprite _target, List<IAction> _alist)
    {
        // Proceeds only for an event-triggered row (t_t 0) that listens for this event in t_a[0]
        // and is off cooldown; the cases below can still return early to veto the trigger.
        if (m_skill_data.t_t != 0) return;
        if (m_skill_data.t_a[0] != (int)_event) return;
        if (m_cd != 0) return;
        switch (_event)
        {
            case CoreSkillEvent.ALLAWY:
                break;
            case CoreSkillEvent.HIT_ENEMY:
                break;
            case CoreSkillEvent.BE_HIT:
                break;
            case CoreSkillEvent.KILL_ENEMY:
                break;
            case CoreSkillEvent.USE_SKILL:
                if (skill_base_check(_arg)) return;
                break;
            case CoreSkillEvent.SKILL_CRIT_TO_SELF:
                if (skill_base_check(_arg)) return;
                break;
            case CoreSkillEvent.SKILL_HIT_TO_SELF:
                if (skill_base_check(_arg)) return;
                break;
            case CoreSkillEvent.BE_MISS:
                break;
            case CoreSkillEvent.HP_DIYU:
                // Fires only below t_a[1] percent of max HP: t_a[1] 30 with 1000 max HP needs HP
                // under 300.
                if (m_owner.GetHp() >= m_owner.GetMaxHp() * m_skill_data.t_a[1] * 0.01f)return;
                break;
            case CoreSkillEvent.BE_ZHI_MING:
                {
                    // Here t_a[1] is in hundredths of a percent: 1500 on 10000 max HP gives 1500.
                    int end_hurt = (int)(m_owner.GetMaxHp() * (m_skill_data.t_a[1] * 0.0001f));
                    m_owner.SetDiliHp(end_hurt);
                    break;
                }
            case CoreSkillEvent.AREA_NO_ENEMY:
                break;
            case CoreSkillEvent.COST_RES:
                // A t_a[1] of 0 accepts any amount; otherwise _arg must reach it.
                if (m_skill_data.t_a[1] != 0)
                {
                    if (_arg < m_skill_data.t_a[1])
                    {
                        return;    
                    }
                }
                break;
            case CoreSkillEvent.BE_EFFECT:
                if (!m_owner.HasBufferType(m_skill_data.t_a[1]))
                {
                    return;
                }
                break;
            case CoreSkillEvent.SKILL_CRIT_TO_OTHER:
                if (skill_base_check(_arg)) return;
                if (target_check(_target)) return;
                break;
            case CoreSkillEvent.SKILL_HIT_TO_OTHER:
                if (skill_base_check(_arg)) return;
                if (target_check(_target)) return;
                break;
            default:
                break;
        }

        // In networked fights only the master sends the trigger, and nothing is cast locally here;
        // player_id stays -1 when there is no target.
        if (Single<FightState>.Instance.NeedSocket())
        {
            int player_id = -1;
            if( _target != null )
            {
                player_id = _target.GetID();
            }

            if (Single<FightState>.Instance.isMaster)
            {
                DmUseTalentSkill msg = new DmUseTalentSkill(m_owner.GetID(), m_base_id, player_id);
                OnlineMgr.GetSingle().SendSyncInfo(msg.GetMsg(), msg);    
            }
        }
        else
        {
            TakeTalentSkill(_core, _target, _alist);  
        }
    }

    public void TakeTalentSkill(CoreEngine _core, CoreSprite _target, List<IAction> _alist)
    {
        // Starts the full reduced cooldown on both counters before casting; with no target the
        // owner becomes its own target.
        m_cd = m_cd_b = m_cd_max_final;
        if (_target == null)
        {
            _core.TakeSkill(m_owner, m_owner, this, 0, _alist, false);
        }
        else
        {
            _core.TakeSkill(m_owner, _target, this, 0, _alist, false);
        }
    }

    /// <summary>
    /// Returns true to veto when the id is unknown or does not match t_a[1]: 0 accepts any skill, 1
    /// only basic attacks (b_s 1), 2 only non-basic skills, and any other value must equal _arg.
    /// </summary>
    private bool skill_base_check(int _arg)
    {
        if (!StaticDatar.G.m_NSkill_dic.ContainsKey(_arg))
        {
            return true;
        }
        var _skill = StaticDatar.G.m_NSkill_dic[_arg];
        if (_skill == null) return true;
        if (m_skill_data.t_a[1] == 0)
        {
            // 空的
        }
        else if (m_skill_data.t_a[1] == 1)
        {
            // 普通攻击

            if (_skill.Coll[0].b_s != 1) return true;
        }
        else if (m_skill_data.t_a[1] == 2)
        {
            // 绝技
            if (_skill.Coll[0].b_s == 1) return true;
        }
        else
        {
            // 具体技能 id
            if (m_skill_data.t_a[1] != _arg) return true;
        }

        return false;
    }

    private bool target_check( CoreSprite _target)
    {
        // Returns true to veto based on t_a[2]: 0 accepts all targets, 1 only the owner's team, 2
        // only other teams, and other values accept.
        if (m_skill_data.t_a[2] == 0)
        {
            //全部
            return false;
        }
        else if (m_skill_data.t_a[2] == 1)
        {
            //自己
            if (_target.GetTeam() != m_owner.GetTeam())
            {
                return true;    
            }
        }
        else if (m_skill_data.t_a[2] == 2)
        {
            //敌人
            if (_target.GetTeam() == m_owner.GetTeam())
            {
                return true;
            }
        }

        return false;
    }

    public float GetCD()
    {
        return m_cd;
    }

    public float GetMaxCD()
    {
        return m_cd_max_final;
    }

    public bool ResOk()
    {
        // Blocked while waiting. Rows with r_f 1 need no resource; otherwise the owner's MP must
        // cover c_m.
        if (m_wait) return false;
        if (m_skill_data.r_f == 1) return true;
        return m_owner.GetMp() >= m_skill_data.c_m;
    }

    public bool NeedRes()
    {
        if (m_skill_data.r_f == 1) return false;
        return true;
    }

    public void SwitchWait(bool _wait)
    {
        m_wait = _wait;
    }

    public bool IsBaseSkill()
    {
        return m_base_skill;
    }
}
