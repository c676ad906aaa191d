/*
 * Draws the resource bar above a hero in battle, in one of two modes picked by the hero's class
 * id. In FLOW mode (warrior, hunter) a fill sprite slides from the old to the new value over 0.5
 * s, driven by Update. In POINT mode (all other classes) child sprites P1..Pn are switched on one
 * per resource unit at once. SetInfo must run first, since it picks the mode and finds the
 * sprites. UpdateMp then plays loss effects and applies each change. Values are held in the
 * anti-cheat library's Obscured types.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 战斗中小人头上的怒气条
/// 怒气值改变，需要长动画处理
/// </summary>
public class FightPowerLine : MonoBehaviour
{
    /// <summary>
    /// One root per class, indexed by class id minus 1; SetInfo shows only the hero's own root.
    /// </summary>
    public GameObject[] occ_res_root_list = null;

    const float mc_flow_lenght = 120f;
    UISprite m_mp_flow_sprite;
    List<UISprite> m_mp_point_list = new List<UISprite>();

    ObscuredInt m_max_mp;
    ObscuredInt m_mp;
    /// <summary>
    /// Start and end values of the FLOW animation; m_mp holds the value currently shown.
    /// </summary>
    ObscuredFloat m_mp_begin;
    ObscuredFloat m_mp_target;
    /// <summary>
    /// Seconds left in the FLOW animation; -1 means idle.
    /// </summary>
    ObscuredFloat m_mp_change_tick = -1;
    ObscuredFloat mc_change_time = 0.5f;
    ObscuredFloat mc_flow_min = 12f;

    public GameObject m_zs_fx_go;
    public GameObject m_lr_fx_go;
    public GameObject m_ck_fx_go;
    public GameObject m_qs_fx_go;
    public GameObject m_fs_fx_go;
    public GameObject m_ms_fx_go;

    PowerUIMode m_power_ui_mode;

    R3HeroInfo m_info;

    void Start()
    {

    }

    void Update()
    {
        switch (m_power_ui_mode)
        {
            case PowerUIMode.FLOW:
                if (m_mp_change_tick > 0)
                {
                    m_mp_change_tick -= Time.deltaTime;
                    if (m_mp_change_tick <= 0)
                    {
                        m_mp_change_tick = -1;
                        m_mp = (int)m_mp_target;
                    }
                    else
                    {
                        // Progress is 1 - tick/duration. For example, with 0.2 s left of 0.5 s the
                        // progress is 0.6, so a change from 40 to 90 shows 70.
                        m_mp = (int)Mathf.Lerp(m_mp_begin, m_mp_target, 1 - m_mp_change_tick / mc_change_time);
                    }

                    RefreshUI();
                }
                break;
        }
    }

    /// <summary>
    /// Copies max and starting values from the hero info. If jd is null, all roots stay hidden, the
    /// mode is not set and RefreshUI is not called.
    /// </summary>
    public void SetInfo(R3HeroInfo _info)
    {
        m_info = _info;
        m_max_mp = _info.max_mp;
        m_mp = _info.init_mp;
        
        for (int i = 0; i < occ_res_root_list.Length; i++)
        {
            occ_res_root_list[i].SetActive(false);
        }
        
        if (_info.jd != null)
        {
            occ_res_root_list[_info.jd.id-1].SetActive(true);

            switch ((OccType)_info.jd.id)
            {
                case OccType.WARRIOR:
                case OccType.HUNTER:
                    m_power_ui_mode = PowerUIMode.FLOW;
                    m_mp_flow_sprite = occ_res_root_list[_info.jd.id - 1].transform.FindChild("Magic").gameObject.GetComponent<UISprite>();
                    // The target starts equal to the current value, so the first UpdateMp adds to
                    // the real starting amount.
                    m_mp_target = (int)m_mp;
                    m_mp_flow_sprite.fillAmount = (int)m_mp / (float)(int)m_max_mp;
                    break;
                default:
                    m_mp_point_list.Clear();
                    m_power_ui_mode = PowerUIMode.POINT;
                    // Integer division gives the number of points, for example 100 / 20 = 5
                    // sprites, P1..P5.
                    int max_index = _info.jd.res_max / _info.jd.res_unit;
                    for (int i = 1; i <= max_index; i++)
                    {
                        m_mp_point_list.Add(occ_res_root_list[_info.jd.id - 1].transform.FindChild("P" + i).gameObject.GetComponent<UISprite>());
                    }
                    break;
            }
            RefreshUI();
        }

    }

    /// <summary>
    /// 刷新
    /// </summary>
    void RefreshUI()
    {
        switch(m_power_ui_mode)
        {
            case PowerUIMode.FLOW:
                m_mp_flow_sprite.fillAmount = (int)m_mp / (float)(int)m_max_mp;
                break;
            case PowerUIMode.POINT:
                // Enables the first m_mp points and disables the rest, for example 3 of 5 lit.
                // This relies on m_mp not exceeding the number of points.
                for (int i = 0; i < m_mp; i++)
                {
                    m_mp_point_list[i].enabled = true;
                }

                for (int i = m_mp; i < m_mp_point_list.Count; i++)
                {
                    m_mp_point_list[i].enabled = false;
                }
                break;
        }
    }

    public void ResetMp(int _mp)
    {
        // Sets both shown and target values to 0 and redraws at once, ending any pending FLOW
        // movement at zero.
        m_mp_target = (int)(m_mp = 0);
        RefreshUI();
    }


    /// <summary>
    /// 更新怒气值
    /// </summary>
    public void UpdateMp(int _mp_change)
    {
        // Effects are spawned only for losses, before the value changes, so POINT mode still knows
        // which points are going out.
        if(_mp_change < 0)
        {
            if (m_power_ui_mode == PowerUIMode.FLOW)
            {
                Transform t = null;
                Vector3 temp = Vector3.zero;
                GameObject tf_g = null;

                // Only warrior and hunter have a FLOW effect; a copy is placed at the template's
                // own parent and local position.
                switch ((OccType)m_info.jd.id)
                {
                    case OccType.WARRIOR:
                        tf_g = (GameObject)Instantiate(m_zs_fx_go);
                        t = m_zs_fx_go.transform.parent;
                        temp = m_zs_fx_go.transform.localPosition;
                        break;
                    case OccType.HUNTER:
                        tf_g = (GameObject)Instantiate(m_lr_fx_go);
                        t = m_lr_fx_go.transform.parent;
                        temp = m_lr_fx_go.transform.localPosition;
                        break;
                }

                tf_g.transform.parent = t;
                tf_g.transform.localPosition = temp;
                tf_g.transform.localScale = Vector3.one;
                tf_g.SetActive(true);
                // Each spawned copy gets an AutoDes with m_des_time set to 1.
                AutoDes ad = tf_g.AddComponent<AutoDes>();
                ad.m_des_time = 1f;
            }
            else
            {
                Vector3 temp = new Vector3(6f, 1f, 0f);
                GameObject fx_go = null;
                switch ((OccType)m_info.jd.id)
                {
                    case OccType.RUGUE:
                        fx_go = m_ck_fx_go;
                        break;
                    case OccType.PRIEST:
                        fx_go = m_ms_fx_go;
                        break;
                    case OccType.PALADIN:
                        fx_go = m_qs_fx_go;
                        break;
                    case OccType.MAGE:
                        fx_go = m_fs_fx_go;
                        break;
                }

                // Effects go on the points being lost, from the new value up to the old one. For
                // example, value 4 with change -3 covers indexes 1 to 3, and a drop below zero
                // starts at index 0.
                int index = (int)m_mp + _mp_change;
                if (index < 0)
                    index = 0;
                for (int i = index; i < m_mp; i++)
                {
                    Transform p_tf = m_mp_point_list[i].transform;
                    GameObject tf_g = (GameObject)Instantiate(fx_go);
                    tf_g.transform.parent = p_tf;
                    tf_g.transform.localPosition = temp;
                    tf_g.transform.localScale = Vector3.one;
                    tf_g.SetActive(true);
                    AutoDes ad = tf_g.AddComponent<AutoDes>();
                    ad.m_des_time = 1f;
                }
            }

        }
        
        switch (m_power_ui_mode)
        {
            case PowerUIMode.FLOW:
                // Changes add to the target, not to the shown value, so two quick +20s from 50 end
                // at 90. The target is clamped to 0..max.
                m_mp_target += _mp_change;
                if (m_mp_target > (int)m_max_mp)
                    m_mp_target = (int)m_max_mp;
                if (m_mp_target < 0)
                    m_mp_target = 0;

                m_mp_change_tick = mc_change_time;
                // The animation restarts from the currently shown value, so a change made
                // mid-slide continues smoothly.
                m_mp_begin = (int)m_mp;
                break;
            case PowerUIMode.POINT:
                // POINT mode applies the change at once, clamps it to 0..max and redraws.
                m_mp += _mp_change;
                if (m_mp > (int)m_max_mp)
                    m_mp = m_max_mp;
                if (m_mp < 0)
                    m_mp = 0;

                RefreshUI();
                break;
        }
    }
}
