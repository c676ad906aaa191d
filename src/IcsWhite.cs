/*
 * Flashes a sprite with a hurt color. After an optional delay, Begin turns on the _HURT_EFFECT_ON
 * keyword, sets _HurtColor to the begin value and plays Idle. Update fades that gray level to the
 * end value over the given time, and Finish turns the keyword off.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class IcsWhite : IcsEffect
{
    ObscuredFloat m_time;
    ObscuredFloat m_delay = -1f;
    ObscuredFloat m_begin_alpha = 1f;
    ObscuredFloat m_end_alpha = 0f;
    ObscuredFloat m_tick = -1f;

    public IcsWhite(ClientSprite _cs, float _b, float _e, float _time, float _delay) :
        base(_cs)
    {
        m_tick = m_time = _time;
        m_begin_alpha = _b;
        m_end_alpha = _e;
        m_delay = _delay;
    }

    public void Begin()
    {
        // install effect mat
        m_cs.GetAvatarUnit().SetMatKey("_HURT_EFFECT_ON", true);
        // One level fills all four channels, so color and alpha change together.
        m_cs.GetAvatarUnit().SetMatArg("_HurtColor", new Color(m_begin_alpha, m_begin_alpha, m_begin_alpha, m_begin_alpha));
        // set animation is idle.
        m_cs.GetAni().Play("Idle");
    }

    // 更新 如果结束了返回true
    public override bool Update(float _dtime)
    {
        if (m_delay >= 0)
        {
            m_delay -= _dtime;
            if (m_delay <= 0)
            {
                Begin();
                m_delay = -1;
            }

            return false;
        }

        m_tick -= _dtime;

        if (m_tick <= 0)
        {
            m_cs.GetAvatarUnit().SetMatArg("_HurtColor", new Color(m_end_alpha, m_end_alpha, m_end_alpha, m_end_alpha));
            return true;
        }

        // v grows from 0 toward 1 as m_tick runs down, and Mathf.Lerp clamps it, so c stays
        // between the begin and end values.
        float v = 1 - m_tick / m_time;
        float c = Mathf.Lerp(m_begin_alpha, m_end_alpha, v);
        m_cs.GetAvatarUnit().SetMatArg("_HurtColor", new Color(c, c, c, c));

        return false;
    }

    public override void Finish()
    {
        m_cs.GetAvatarUnit().SetMatKey("_HURT_EFFECT_ON", false);
    }
}
