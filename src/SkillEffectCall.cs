/*
 * Summons monsters for a skill: Begin spawns each listed monster at an offset from the caster, on
 * the caster's team, then marks the effect finished.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 技能召唤：按召唤表在释放者前后左右的偏移处生出怪物，与释放者同一方，然后结束。
/// </summary>
public class SkillEffectCall : SkillEffect
{
    private JDNSkillEffectCall m_effect_data;

    public SkillEffectCall(SkillEffectInfo _info, int _lv) : base(_info, _lv)
    {
        // An effect id with no call row marks the effect finished at once, so Begin spawns
        // nothing.
        if (StaticDatar.G.m_NSkillEffectCall_dic.ContainsKey(_info.e))
            m_effect_data = StaticDatar.G.m_NSkillEffectCall_dic[_info.e];
        else
            m_finish = true;
    }

    public override void Begin(List<IAction> _list)
    {
        if (m_finish)
            return;
        foreach (SkillCallInfo _call in m_effect_data.call_lis)
        {
            // Null entries and monster keys missing from the monster table are skipped, not fatal.
            if (_call == null || !StaticDatar.G.m_Monster_dic.ContainsKey(_call.monster))
                continue;
            // The caster's level is passed for both level arguments.
            R3HeroInfo _hi = new R3HeroInfo(StaticDatar.G.m_Monster_dic[_call.monster], m_self.GetLv(), m_self.GetLv());
            _hi.team = m_self.GetTeam();
            // Offsets are hundredths of a unit along the caster's right, up and forward: x = 100,
            // y = 0, z = 250 places the monster 1 unit right and 2.5 units ahead.
            _hi.position = m_self.GetPos() + (_call.x * m_self.GetRight() + _call.y * Vector3.up + _call.z * m_self.GetFowrad()) * 0.01f;
            _hi.rotate = Quaternion.LookRotation(m_self.GetFowrad());
            m_core_engine.BornSprite(_hi, _list, 1f);
        }
        // All the work happens here, so progress jumps straight from 0 to 1.
        m_finish = true;
    }

    public override void LogicUpdate(float _dtime, List<IAction> _list)
    {
    }

    public override void BuildCost()
    {
        m_cost_time = 0.2f;
    }

    public override float GetProgress()
    {
        return m_finish ? 1f : 0f;
    }
}
