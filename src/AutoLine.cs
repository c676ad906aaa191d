/*
 * Cycles trailing dots on m_tail_label between zero and three, stepping every half second after
 * the first step at one second. SetInfo chooses the main text from one of two strings depending on
 * FightState.IsHalfAuto.
 */
using UnityEngine;

public class AutoLine : MonoBehaviour
{
    private const float mc_time = 0.5f;
    public UILabel m_info_label;
    public UILabel m_tail_label;
    int m_index = 0;
    /// <summary>
    /// Starts at 1 so the first step comes after one second; each step resets it to mc_time, so the
    /// cycle never stops.
    /// </summary>
    float m_tick = 1f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_tick > 0f)
        {
            m_tick -= Time.deltaTime;
            if (m_tick <= 0f)
            {
                m_tick = mc_time;
                // Wraps after three: index 3 becomes 4 and then 0, giving "", ".", "..", "...", ""
                // and so on.
                ++m_index;
                if (m_index > 3)
                {
                    m_index = 0;
                }
                m_tail_label.text = string.Empty;
                for (int i = 0; i < m_index; ++i)
                {
                    m_tail_label.text += ".";
                }
            }
        }
    }

    public void SetInfo()
    {
        if (Single<FightState>.Instance.IsHalfAuto == true)
        {
            m_info_label.text = StaticDataMgr.GetStr("ZiDongZhanDou");
        }
        else
        {
            m_info_label.text = StaticDataMgr.GetStr("ZhiNengZhanDou");
        }
    }
}
