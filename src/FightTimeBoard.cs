/*
 * Times a fight with wall-clock DateTime.Now, so Time.timeScale does not affect it. It subtracts
 * whole seconds spent paused through SwitchPause. Each frame it writes elapsed seconds to
 * FightState.UsedTime, works out the star rating from FightState.starList, and shows either
 * elapsed or remaining time as mm:ss. SetInfo sets the mode, Begin starts the clock and Over stops
 * updates. ResetTakedTime shifts the start either before or after Begin.
 */
using UnityEngine;
using System;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 战斗地图已用时间
/// </summary>
public class FightTimeBoard : MonoBehaviour
{
    bool m_begin = false;
    DateTime m_begin_time;
    public UILabel m_time_label;
    public UISprite[] StarList;

    bool m_clock_round;
    bool m_show_star;

    /// <summary>
    /// Total paused seconds, summed per pause after truncation.
    /// </summary>
    ObscuredInt m_pause_time = 0;
    DateTime m_pause_btime;
    bool m_pause = false;

    /// <summary>
    /// Stars currently shown; once it drops to 0, star checks stop for the rest of the fight.
    /// </summary>
    ObscuredInt m_current_star = 3;

    /// <summary>
    /// 不扣除时间的场景切换录的时间 负的就是结束已经流逝的时间 正为开始战斗就经过的时间
    /// </summary>
    ObscuredInt m_taked_time = 0;

	public GameObject m_star_root;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_begin && !m_pause)
        {
            TimeSpan ts1 = DateTime.Now - m_begin_time;
            // Elapsed time is whole seconds since the start minus paused seconds.
            int total_time = (int)ts1.TotalSeconds - m_pause_time;
            Single<FightState>.Instance.UsedTime = total_time;

            #region 计算星星
            if (m_show_star && m_current_star > 0)
            {
                // The first threshold not yet passed decides the rating. For example, with [60,
                // 120, 180] and 90 s elapsed, index 1 matches and gives 3 - 1 = 2 stars. Past
                // every threshold, the rating is 0.
                int n_star = 0;
                for (int i = 0; i < Single<FightState>.Instance.starList.Count; i++)
                {
                    if (total_time <= Single<FightState>.Instance.starList[i])
                    {
                        n_star = Single<FightState>.Instance.starList.Count - i;
                        break;
                    }
                }

                // Sprites and FightState.CurrentStar are updated only when the rating changes.
                if (n_star != m_current_star)
                {
                    m_current_star = n_star;
                    for (int i = 0; i < m_current_star; i++)
                    {
                        StarList[i].enabled = true;
                    }

                    for (int i = m_current_star; i < StarList.Length; i++)
                    {
                        StarList[i].enabled = false;
                    }

                    Single<FightState>.Instance.CurrentStar = n_star;
                }
            }

            #endregion

            if (m_clock_round)
            {
                int min = total_time / 60;
                int sec = total_time % 60;
                m_time_label.text = Utility.num_to_str2(min) + ":" + Utility.num_to_str2(sec);
            }
            else
            {
                // In countdown mode the display stops at 00:00, and UsedTime is capped at
                // LimitTime. For example, a 180 s limit after 200 s shows 00:00 and reports 180.
                int real_time = Single<FightState>.Instance.LimitTime - total_time;
                if (real_time <= 0)
                {
                    real_time = 0;
                    Single<FightState>.Instance.UsedTime = Single<FightState>.Instance.LimitTime;
                }

                int min = real_time / 60;
                int sec = real_time % 60;

                m_time_label.text = Utility.num_to_str2(min) + ":" + Utility.num_to_str2(sec);
            }
        }
    }

    /// <param name="_clock_round">是否正序计算时间</param>
    /// <param name="_show_star">是否显示星级</param>
    public void SetInfo(bool _clock_round, bool _show_star)
    {
        // Resets pause bookkeeping and relights the first three stars. It does not start or stop
        // the clock.
        m_show_star = _show_star;
        m_clock_round = _clock_round;

		m_star_root.SetActive(_show_star);
        if (_show_star)
        {
            for (int i = 0; i < 3; i++ )
            {
                StarList[i].enabled = true;
            }
            m_current_star = 3;
        }

        m_pause = false;
        m_pause_time = 0;
    }

    public void Over()
    {
        m_begin = false;
    }

    public void Begin()
    {
        m_begin = true;
        // m_taked_time is added to now, so a negative value places the start in the past. It is
        // not cleared here, so it applies to every later Begin until ResetTakedTime runs while
        // started.
        m_begin_time = DateTime.Now.AddSeconds(m_taked_time);
    }

    public void SwitchPause(bool _pause)
    {
        // Repeated calls with the same state are ignored, so a second pause cannot move the pause
        // start.
        if (_pause == m_pause)
            return;

        m_pause = _pause;

        if(m_pause)
        {
            // 暂停前记下当前时间
            m_pause_btime = DateTime.Now;
        }
        else
        {
            // 收到开始消息
            TimeSpan ts1 = DateTime.Now - m_pause_btime;
            // Each pause is truncated to whole seconds, so a 2.9 s pause counts as 2.
            int total_pause_time = (int)ts1.TotalSeconds;
            m_pause_time += total_pause_time;
        }
    }

    /// <summary>
    /// Makes elapsed time equal _s. If running, the start is moved back _s seconds now. Otherwise
    /// it is stored as -_s for Begin to apply.
    /// </summary>
    public void ResetTakedTime(int _s)
    {
        if (m_begin)
        {
            m_taked_time = 0;
            m_begin_time = DateTime.Now.AddSeconds(-_s);
        }
        else
        {
            m_taked_time = -_s;
        }
    }
}
