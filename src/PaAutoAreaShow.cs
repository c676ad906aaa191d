/*
 * Grows a dynamic area effect from zero to full scale over a duration passed to SetArgs, then
 * swaps it for a filled effect. Update counts the timer down, scales the selected axes by elapsed
 * fraction and, at zero, shows m_fill_fx. Independently, the object is kept at or above a small
 * height every unpaused frame.
 */
using UnityEngine;

public class PaAutoAreaShow : PaAutoEffect 
{
    /// <summary>
    /// Lowest world Y the object may sit at, so the area never sinks below this height.
    /// </summary>
    private const float m_guide_y = 0.05f;

    public GameObject m_fill_fx;
    public GameObject m_dyn_fx;
    bool m_pause = false;
    /// <summary>
    /// Remaining grow time; -1 means no growth is running. m_time keeps the full duration for the
    /// fraction.
    /// </summary>
    float m_tick = -1;
    float m_time = -1;
    public bool x_grow = true;
    public bool z_grow = true;

    void Start()
    {
    }
    void Update()
    {
        if (m_pause == true)
        {
            return;
        }

        if (m_tick > 0)
        {
            m_tick -= Time.deltaTime;
            if (m_tick <= 0)
            {
                m_dyn_fx.SetActive(false);
                m_fill_fx.SetActive(true);
                m_tick = -1;
            }
            else
            {
                // Elapsed fraction; with m_time 2 and m_tick 0.5 left, rate is 0.75, so grown axes
                // are at three quarters scale.
                float rate = 1.0f - m_tick / m_time;
                float x = 1;
                float z = 1;
                if (x_grow == true)
                {
                    x = rate;
                }
                if (z_grow == true)
                {
                    z = rate;
                }
                m_dyn_fx.transform.localScale = new Vector3(x, 1, z);
            }
        }
        // Runs even when no growth is active, so the height clamp applies every unpaused frame.
        if (transform.position.y < m_guide_y)
        {
            transform.position = new Vector3(transform.position.x, m_guide_y, transform.position.z);
        }
    }

    public override void SetArgs(float magic1, float magic2, GameObject _go1, GameObject _go2)
    {
        // A non-positive duration changes nothing: the current effect state and timer are left as
        // they are.
        if (magic1 > 0)
        {
            m_tick = m_time = magic1;
            float x = 1;
            float z = 1;
            if (x_grow == true)
            {
                x = 0;
            }
            if (z_grow == true)
            {
                z = 0;
            }

            m_fill_fx.SetActive(false);
            m_dyn_fx.SetActive(true);
            m_dyn_fx.transform.localScale = new Vector3(x, 1, z);
        }
    }
    /// <summary>
    /// While paused, Update returns at once, freezing both the countdown and the height clamp.
    /// </summary>
    public void Pause(bool _pause)
    {
        m_pause = _pause;
    }
}
