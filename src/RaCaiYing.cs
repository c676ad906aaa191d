/*
 * Fades out a clone of a sprite. On the first Update, RealBegin fetches the sprite by id and
 * clones its avatar with the given material. Each later Update lowers the clone's "_Opacity" in
 * step with the remaining life, and the clone is released through the sprite once the life runs
 * out.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 消失的动作
/// </summary>
public class RaCaiYing : IAction
{
    public RaCaiYing(int _id, float _life, float _delay, string _mat)
    {
        m_id = _id;
        m_life = m_tick = _life;
        m_delay = _delay;
        m_mat = _mat;
        m_delay = -1.0f;
    }

    public override void DoLogic()
    {
    }

    public override void Update(float _dtime)
    {
        if (m_delay >= 0.0f)
        {
            m_delay -= _dtime;
            if (m_delay <= 0.0f)
            {
                m_delay = -1.0f;
            }
        }
        else
        {
            if (!m_begin)
            {
                // RealBegin must run before any SetMatArg call, because m_au and m_cs are only
                // assigned there.
                RealBegin();
                m_begin = true;
            }
            m_tick -= _dtime;
            if (m_tick <= 0.0f)
            {
                m_tick = -1.0f;
                // The clone goes back through the same sprite that created it, then the action
                // reports itself finished.
                m_cs.ReleaseClone(m_go);
                m_finish = true;
            }
            else
            {
                // Opacity is the share of life left, falling from 1 toward 0: with a life of 2 and
                // 0.5 s elapsed, tick is 1.5 and opacity 0.75.
                var lerp = (float)m_tick / (float)m_life;
                m_au.SetMatArg("_Opacity",lerp);
            }
        }
    }

    private void RealBegin()
    {
        m_cs = m_client_engine.GetSprite(m_id);
        //目标克隆
        m_go = m_cs.CloneAvatar(m_mat);
        m_au = m_go.GetComponent<AvatarUnit>();
    }

    private ObscuredInt m_id;
    private ObscuredFloat m_life;
    private ObscuredFloat m_tick;
    private ObscuredFloat m_delay = -1.0f;
    private ClientSprite m_cs;
    private GameObject m_go;
    private AvatarUnit m_au;
    private string m_mat;
    /// <summary>
    /// Guards RealBegin so the clone is made only once.
    /// </summary>
    private ObscuredBool m_begin = false;
}
