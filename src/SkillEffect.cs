/*
 * Runs timed skill effects. Each effect counts down a start delay, calls Begin once, then calls
 * LogicUpdate on later ticks until it marks itself finished, adding the actions it produces to a
 * list the caller supplies. BoundInfo must run before Update so that the engine, caster and
 * targets are set. The animation subclass reads its timing from a static data table, emits a
 * play-animation action when it begins, and then counts down an idle timer that covers the
 * animation time, its pauses and a short tail.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public abstract class SkillEffect
{
    protected ObscuredInt m_lv;

    protected ObscuredFloat m_begin_time;

    public static ObscuredFloat mc_tool_guide_time = 0.1f;

    protected ObscuredFloat m_progress = 0f;
    /// <summary>
    /// A value of -1 means the cost is not computed yet, so GetCostTime builds it on the first
    /// request.
    /// </summary>
    protected ObscuredFloat m_cost_time = -1f;

    protected ObscuredBool m_finish = false;
    protected ObscuredBool m_begin = false;
    protected ObscuredInt m_index = 0;

    private SkillEffectInfo m_raw_info;

    protected JDNSkillSub m_skill_info;

    protected CoreEngine m_core_engine;
    protected CoreSprite m_self;
    protected CoreSprite m_base_target;
    protected CoreSprite m_current_target;
    protected SkillShareData m_share_data;
    protected ObscuredInt m_skill_id;


    public void SetIndex(int _index)
    {
        m_index = _index;
    }

    public int GetIndex()
    {
        return m_index;
    }


    public SkillEffectInfo GetRawInfo()
    {
        return m_raw_info;
    }

    public SkillEffect(SkillEffectInfo _raw_info, int _lv)
    {
        m_raw_info = _raw_info;
        m_lv = _lv;
    }


    /// <summary>
    /// A non-negative time starts the delay countdown in Update. Once the delay expires, Update
    /// sets it to -1, which switches later ticks to LogicUpdate.
    /// </summary>
    public void SetBeginTime(float _btime)
    {
        m_begin_time = _btime;
        m_progress = 0f;
    }

    public float GetBeginTime()
    {
        return m_begin_time;
    }

    public float GetCostTime()
    {
        if (m_cost_time == -1f)
        {
            BuildCost();
        }

        return m_cost_time;
    }


    public virtual bool CanCancel()
    {
        return true;
    }

    public virtual void Cancel(List<IAction> _list)
    {
    }




    public abstract void LogicUpdate(float _dtime, List<IAction> _list);

    /// <summary>
    /// Returns true once finished. For example, a delay of 0.05 with 0.02 steps leaves 0.03, then
    /// 0.01, then -0.01, so Begin runs on the third tick and LogicUpdate starts on the fourth.
    /// </summary>
    public bool Update(float _dtime, List<IAction> _list)
    {
        if (m_finish == true)
        {
            return m_finish;
        }


        if (m_begin_time >= 0f)
        {
            m_begin_time -= _dtime;
            if (m_begin_time <= 0f)
            {
                m_begin = true;
                m_begin_time = -1f;
                Begin(_list);
            }
        }
        else
        {

            LogicUpdate(_dtime, _list);
        }





        return m_finish;
    }

    public abstract void Begin(List<IAction> _list);

    public abstract void BuildCost();

    public abstract float GetProgress();


    public void BoundInfo(CoreEngine _core_engine, int _skill_id, CoreSprite _self, CoreSprite _base_target, CoreSprite _current_target,
        SkillShareData _shara_data)
    {
        m_core_engine = _core_engine;
        m_skill_id = _skill_id;

        m_self = _self;
        m_base_target = _base_target;
        m_current_target = _current_target;
        m_share_data = _shara_data;
    }

    /// <summary>
    /// Ids of zero or below do nothing. Otherwise it builds a new effect at the shared data's level
    /// and binds it to this effect's caster and base target but to the given target. It then hands
    /// that effect to the engine and also replaces this effect's own share data.
    /// </summary>
    public void TakeEffect(int _effect_id, CoreSprite _target, List<IAction> _list, SkillShareData _shara_data)
    {
        if (_effect_id > 0)
        {
            m_share_data = _shara_data;


            SkillEffectInfo _info = new SkillEffectInfo();
            _info.e = _effect_id;


            SkillEffect _effect = SkillEffectPlayer.BuildSkillEffect(_info, _shara_data.lv);
            _effect.BoundInfo(m_core_engine, m_skill_id, m_self, m_base_target, _target, m_share_data);

            m_core_engine.TakeEffect(_shara_data.skill_id, _effect, _target, _list);
        }
    }

    public SkillShareData GetShareData()
    {
        return m_share_data;
    }
}
public class SkillEffectAnimation : SkillEffect
{


    JDNSkillEffectAni m_effect_data;

    const float mc_idle_time = 0.1f;

    ObscuredFloat m_pasue_time;



    ObscuredFloat m_idle_tick = -1f;

    private ObscuredFloat m_pb_time = -1f;
    private ObscuredFloat m_pe_time = -1f;

    public SkillEffectAnimation(SkillEffectInfo _info, int _lv)
        : base(_info, _lv)
    {
        m_effect_data = StaticDatar.G.m_NSkillEffectAni_dic[_info.e];
    }

    public override void Begin(List<IAction> _list)
    {


        if (string.IsNullOrEmpty(m_effect_data.ani_name) == false)
        {
            Animation _ani = m_self.GetPureAni();
            if (_ani[m_effect_data.ani_name])
            {
                m_cost_time = _ani[m_effect_data.ani_name].length;
            }

            // The three pause times are in milliseconds; they are summed and converted to seconds.
            m_pasue_time = (m_effect_data.pause_info.pause_time1 + m_effect_data.pause_info.pause_time2 + m_effect_data.pause_info.pause_time3) * 0.001f;
            // For example, a time of 500 with pauses of 100, 0 and 0 gives 0.5 + 0.1 + 0.1 = 0.7
            // s. That value is both the countdown and the cost, so progress runs from 0 to 1 over
            // it.
            m_cost_time = m_idle_tick = m_effect_data.time * 0.001f + m_pasue_time + mc_idle_time;

            RaPlayAni _action = new RaPlayAni(
                m_self.GetID(),
                m_effect_data.ani_name,
                m_effect_data.mode == 1,
                m_effect_data.pause_info, m_share_data.skill_data.hy * 0.001f);

            _list.Add(_action);
        }
        else
        {
            // With no animation name, the effect finishes at once and emits nothing.
            m_finish = true;
        }


    }

    public override void LogicUpdate(float _dtime, List<IAction> _list)
    {
        // A value of -1 means no countdown is running; only Begin sets it to a non-negative value.
        if (m_idle_tick >= 0f)
        {
            m_idle_tick -= _dtime;

            if (m_idle_tick <= 0f)
            {
                m_idle_tick = -1f;

                // A force_stop of 1 returns the caster to idle when the countdown ends.
                if (m_effect_data.force_stop == 1)
                {
                    RaResetIdle _resetIdle = new RaResetIdle(m_self.GetID(), true);
                    _list.Add(_resetIdle);
                }

                m_finish = true;
            }
        }
    }




    /// <summary>
    /// Gives an estimate before Begin runs: the data time in seconds, but at least 0.2 s, so 100 ms
    /// yields 0.2.
    /// </summary>
    public override void BuildCost()
    {
        m_cost_time = m_effect_data.time * 0.001f;
        m_cost_time = Mathf.Max(m_cost_time, 0.2f);
    }

    /// <summary>
    /// For example, a cost of 0.7 with 0.35 left gives 0.5. While the tick is -1, before Begin or
    /// after finishing, the result is capped at 1.
    /// </summary>
    public override float GetProgress()
    {
        return Mathf.Min(1f, 1f - m_idle_tick / m_cost_time);
    }


    /// <summary>
    /// Always resets the caster to idle and finishes, however far the effect has progressed.
    /// </summary>
    public override void Cancel(List<IAction> _list)
    {
        RaResetIdle _resetIdle = new RaResetIdle(m_self.GetID(), true);
        _list.Add(_resetIdle);

        m_finish = true;
    }
}
