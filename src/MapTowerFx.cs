/*
 * Shows the tower's effects: one middle effect, plus a range effect, a finish effect and a fire
 * list for each of the home and away sides. Start turns everything off and then shows the middle
 * effect. SwitchState only stores the requested state and arms a timer. Update counts the timer
 * down with Time.deltaTime and calls RealSwitchState when it runs out, so several requests within
 * the delay collapse into the last one. All public GameObject fields and both arrays must be
 * assigned, because every method dereferences them without checks.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MapTowerFx : MonoBehaviour {

    /// <summary>
    /// The delay is shorter than a normal frame. At 60 fps, the first Update subtracts about 0.0167
    /// from 0.01 and gets a negative value, so the switch is applied on the next frame.
    /// </summary>
    const float mc_switch_delay = 0.01f;

    public GameObject m_mid_range_fx;

    public GameObject m_home_range_fx;
    public GameObject m_home_finish_fx;
    public GameObject[] m_home_fire_list;

    public GameObject m_away_range_fx;
    public GameObject m_away_finish_fx;
    public GameObject[] m_away_fire_list;

    /// <summary>
    /// -1 means no switch is pending, and a positive value is the time left before the stored state
    /// is applied.
    /// </summary>
    ObscuredFloat m_switch_tick = -1f;
    CpTower.State m_state;

    ObscuredInt m_num_record = 0;

    private void Start()
    {
        CloseAll();
        m_mid_range_fx.SetActive(true);
    }

    // Update is called once per frame
    void Update () {
        if (m_switch_tick > 0f)
        {
            m_switch_tick -= Time.deltaTime;
            if (m_switch_tick <= 0f)
            {
                // The timer is reset before the switch is applied, so later frames skip the
                // countdown until SwitchState arms it again.
                m_switch_tick = -1f;
                RealSwitchState(m_state);
            }
        }
    }

    public void SwitchState(CpTower.State _state)
    {
        m_switch_tick = mc_switch_delay;
        m_state = _state;
    }

    public void RealSwitchState(CpTower.State _state)
    {
        switch (_state)
        {
            // LEFT shows the home finish and range effects and hides the middle effect and
            // everything on the away side. The home fire objects are left as they are.
            case CpTower.State.LEFT:
                m_home_finish_fx.SetActive(true);
                m_home_range_fx.SetActive(true);                               

                m_mid_range_fx.SetActive(false);
                m_away_range_fx.SetActive(false);
                m_away_finish_fx.SetActive(false);
                for (int i = 0; i < m_away_fire_list.Length; i++)
                {
                    m_away_fire_list[i].SetActive(false);
                }
                break;
            // CENTER shows only the middle effect and hides every range, finish and fire object on
            // both sides.
            case CpTower.State.CENTER:
                m_mid_range_fx.SetActive(true);

                m_away_range_fx.SetActive(false);
                m_away_finish_fx.SetActive(false);
                for (int i = 0; i < m_away_fire_list.Length; i++)
                {
                    m_away_fire_list[i].SetActive(false);
                }
                m_home_range_fx.SetActive(false);
                m_home_finish_fx.SetActive(false);
                for (int i = 0; i < m_home_fire_list.Length; i++)
                {
                    m_home_fire_list[i].SetActive(false);
                }
                break;
            // RIGHT mirrors LEFT: it shows the away effects and hides the middle effect and all
            // home objects, and leaves the away fire objects unchanged.
            case CpTower.State.RIGHT:
                m_away_finish_fx.SetActive(true);
                m_away_range_fx.SetActive(true);

                m_mid_range_fx.SetActive(false);
                m_home_range_fx.SetActive(false);
                m_home_finish_fx.SetActive(false);
                for (int i = 0; i < m_home_fire_list.Length; i++)
                {
                    m_home_fire_list[i].SetActive(false);
                }
                break;
        }
    }

    public void UpdatePross(bool _team,float _pross)
    {

    }

    private void CloseAll()
    {
        m_mid_range_fx.SetActive(false);

        m_home_range_fx.SetActive(false);
        m_home_finish_fx.SetActive(false);
        for (int i = 0; i < m_home_fire_list.Length; i++)
        {
            m_home_fire_list[i].SetActive(false);
        }

        m_away_range_fx.SetActive(false);
        m_away_finish_fx.SetActive(false);
        for (int i = 0; i < m_away_fire_list.Length; i++)
        {
            m_away_fire_list[i].SetActive(false);
        }
    }
}
