/*
 * Drives a boss health bar split into several stacked segments. Init sets the name, level, HP and
 * segment count, while UpdateHp and Dead move a target HP. Update eases the front HP toward that
 * target over half a second and the yellow trailing bar over two seconds, both starting from the
 * HP shown at the moment of change. Every step calls RefreshUI, which picks the current segment,
 * recolours the front and back sprites and sets both fill amounts. Reaching zero HP starts a
 * three-second timer, after which the object deactivates, and buffer icons are passed on to a
 * BufferLine.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BossHeader : MonoBehaviour {
    /// <summary>
    /// Seconds the header stays visible after HP reaches zero before Update deactivates it.
    /// </summary>
    const float mc_close_time = 3;
    //前后血条
    public UISprite m_front_hp;
    public UISprite m_back_hp;
    public UISprite m_yellow;
    public UILabel m_name_label;
    public UILabel m_level_label;
    public UILabel m_offet_label;
    public UIAnimController m_light_ani;
    public BufferLine m_buffer_line;

    private ObscuredFloat m_max_hp = 0;
    private ObscuredFloat m_hp = 0;
    private ObscuredFloat m_bk = 0;

    //前血条开始值
    private ObscuredFloat m_hp_begin;
    //前血条动画时间
    private ObscuredFloat m_hp_change_tick = -1;
    /// <summary>
    /// Length in seconds of the front bar ease; the yellow bar takes 2 seconds, so it visibly
    /// trails behind.
    /// </summary>
    private ObscuredFloat mc_change_time = 0.5f;
    //黄色血条开始值
    private ObscuredFloat m_bak_change_tick = -1;
    private ObscuredFloat mc_bak_change_time = 2;
    //大于1的血条的次数偏移
    private ObscuredInt m_hp_index = -1;
    private ObscuredFloat m_c_boffset = 0;
    private ObscuredFloat m_c_eoffset = 0;
    private ObscuredFloat m_hp_indev = 0;
    //血条的组数
    private ObscuredInt m_hp_max = 3;
    //血量结束了隐藏
    private ObscuredFloat m_close_tick = -1;
    //颜色索引
    private ObscuredInt m_color_index = -1;
    public Color[] m_color_list;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if( m_close_tick > 0 ) {
            m_close_tick -= Time.deltaTime;
            if( m_close_tick <= 0 ) {
                m_close_tick = -1;
                gameObject.SetActive( false );
            }
        }
        
        if( m_hp_change_tick > 0 ) {
            m_hp_change_tick -= Time.deltaTime;
            if( m_hp_change_tick <= 0 ) {
                m_hp_change_tick = -1;
                m_hp = m_hp_target;
            } else {
                // Progress runs from 0 to 1 as the tick counts down: HP going from 100 to 60 with
                // 0.25 s elapsed gives 100 - 40 * 0.5 = 80.
                m_hp = Mathf.Lerp( m_hp_begin, m_hp_target, 1f - m_hp_change_tick / mc_change_time );
            }
            RefreshUI();
        }

        if( m_bak_change_tick > 0 ) {
            m_bak_change_tick -= Time.deltaTime;
            if( m_bak_change_tick <= 0 ) {
                m_bak_change_tick = -1;
                m_bk = m_hp_target;
            } else {
                // Uses the same start value as the front bar but over 2 s, so at 0.25 s the yellow
                // shows 100 - 40 * 0.125 = 95 while the front shows 80.
                m_bk = Mathf.Lerp( m_hp_begin, m_hp_target, 1f - m_bak_change_tick / mc_bak_change_time );
            }
            RefreshUI();
        }
    }

    /// <summary>
    /// Segment and colour indices are reset to -1 so the closing RefreshUI sees a segment change
    /// and picks the first colour; _max_hp and _line_num both become divisors in RefreshUI.
    /// </summary>
    public void Init( string _name, int _level, int _hp, int _max_hp, int _line_num )
    {
        m_color_index = -1;
        m_hp_index = -1;
        m_hp_max = _line_num;
        m_hp_indev = 1f / m_hp_max;
        m_hp_begin = m_hp_target = 1;
        m_hp_change_tick = m_bak_change_tick = -1;

        m_name_label.text = _name;
        m_level_label.text = "Lv." + _level;
        m_max_hp = _max_hp;
        m_bk = m_hp = m_hp_target = _hp;
        m_offet_label.text = ( m_hp_max - m_hp_indev ).ToString();

        m_close_tick = -1;

        m_buffer_line.Init();

        RefreshUI();
    }

    public string GetBossName()
    {
        return m_name_label.text;
    }

    void RefreshUI()
    {
        float rate = m_hp / m_max_hp;
        // The segment is int(rate / segment size) + 1, capped at the segment count: with 3
        // segments and 50% HP, 0.5 / 0.333 = 1.5 gives segment 2, and full HP would give 4, which
        // is capped to 3.
        int temp = Mathf.Min( (int)(rate / m_hp_indev) + 1, (int)m_hp_max );
        if( temp != m_hp_index ) {
            m_hp_index = temp;
            m_c_boffset = ( m_hp_index - 1 ) * m_hp_indev;
            m_c_eoffset = m_hp_index * m_hp_indev;

            // Each segment change steps to the next colour and wraps to the first past the list
            // end; the back sprite takes the following colour so it looks like the segment
            // underneath.
            m_color_index++;
            if( m_color_index < 0 ) {
                m_color_index = 0;
            }
            if( m_color_index >= m_color_list.Length ) {
                m_color_index = 0;
            }
            m_front_hp.color = m_color_list[m_color_index];
            // On the bottom segment nothing lies beneath, so the back sprite is hidden.
            if( m_hp_index == 1 ) {
                m_back_hp.enabled = false;
            } else {
                m_back_hp.enabled = true;
                if( m_color_index + 1 < m_color_list.Length ) {
                    m_back_hp.color = m_color_list[m_color_index + 1];
                } else {
                    m_back_hp.color = m_color_list[0];
                }
            }

        }
        if( m_hp_index > 1 ) {
            m_offet_label.text = "x" + m_hp_index.ToString();
        } else {
            m_offet_label.text = string.Empty;
        }
        
        // Fill is the position inside the current segment: 50% HP in segment 2 (0.333 to 0.667)
        // fills (0.5 - 0.333) / 0.333 = 0.5.
        m_front_hp.fillAmount = ( rate - m_c_boffset ) / ( m_c_eoffset - m_c_boffset );

        float rate1 = m_bk / m_max_hp;
        // The yellow bar reuses the front bar's segment bounds, so its fill is measured against
        // the segment the front HP is in.
        m_yellow.fillAmount = ( rate1 - m_c_boffset ) / ( m_c_eoffset - m_c_boffset );
    }
    #region 血条
    /// <summary>
    /// HP value the eases move toward; UpdateHp and Dead change it, and Update copies it into m_hp
    /// and m_bk when each ease finishes.
    /// </summary>
    ObscuredFloat m_hp_target;
    /// <summary>
    /// 怪死了
    /// </summary>
    public void Dead() {
        // Only a call made while the target is above zero starts the close timer; later calls
        // still replay the eases and the flash.
        if( m_hp_target > 0 ) {
            m_hp_target = 0;
            m_close_tick = mc_close_time;
        }
        m_hp_change_tick = mc_change_time;
        m_bak_change_tick = mc_bak_change_time;
        m_hp_begin = m_hp;
        m_offet_label.text = string.Empty;
        m_light_ani.Play( null );
    }
    public void UpdateHp(int _hp_change)
    {
        // _hp_change is added as given, so damage is negative; the target is clamped to [0, max
        // HP], and each call that leaves it at zero restarts the close timer.
        m_hp_target += _hp_change;
        if(m_hp_target > m_max_hp) {
            m_hp_target = m_max_hp;
        }
        if(m_hp_target <= 0) {
            m_hp_target = 0;
            m_close_tick = mc_close_time;
        }
        m_hp_change_tick = mc_change_time;
        m_bak_change_tick = mc_bak_change_time;
        // Eases start from the HP currently displayed, so a hit during an ease continues from
        // where the bar is instead of jumping.
        m_hp_begin = m_hp;
        m_light_ani.Play( null );
    }

    public void PushBuffer( IBuffer _buffer ) {
        m_buffer_line.Push( _buffer );
    }
    public void RemoveBuffer( IBuffer _buffer ) {
        m_buffer_line.Remove( _buffer );
    }
    #endregion
}
