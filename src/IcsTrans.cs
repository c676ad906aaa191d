/*
 * Fades a sprite's transparency. After an optional delay, Begin pushes TransMat and sets _AlphaVal
 * to the begin value. Update moves _AlphaVal toward the end value over the given time, and Finish
 * pops TransMat.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class IcsTrans : IcsEffect
{
    ObscuredFloat m_time;
    ObscuredFloat m_delay = -1f;
    ObscuredFloat m_begin_alpha = 1f;
    ObscuredFloat m_end_alpha = 0f;
    ObscuredFloat m_tick = -1f;

    public IcsTrans(ClientSprite _cs, float _b, float _e, float _time, float _delay) :
        base(_cs)
    {
        m_tick = m_time = _time;
        m_begin_alpha = _b;
        m_end_alpha = _e;
        m_delay = _delay;
    }

    public void Begin()
    {
        // install dying mat
        m_cs.PushMat("TransMat");

        m_cs.GetAvatarUnit().SetMatArg("_AlphaVal", m_begin_alpha);
    }

    // 更新 如果结束了返回true
    public override bool Update(float _dtime)
    {
        if (m_delay >= 0)
        {
            m_delay -= _dtime;
            // Begin runs on the Update that uses up the delay, and that Update still returns
            // false, so the fade starts on the next one.
            if (m_delay <= 0)
            {
                Begin();
                m_delay = -1;
            }

            return false;
        }

        m_tick -= _dtime;

        // The last frame writes the end value itself instead of a lerp result.
        if (m_tick <= 0)
        {
            m_cs.GetAvatarUnit().SetMatArg("_AlphaVal", m_end_alpha);
            return true;
        }

        float v = 1 - m_tick / m_time;
        float c = Mathf.Lerp(m_begin_alpha, m_end_alpha, v);

        m_cs.GetAvatarUnit().SetMatArg("_AlphaVal", c);

        return false;
    }

    public override void Finish()
    {
        m_cs.PopMat("TransMat");
    }
}
