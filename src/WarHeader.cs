/*
 * Drives a hero header: level, portrait, frame, power line, and a health bar with a red fill and a
 * slower yellow trailing fill. UpdateHp clamps a new target, picks an effect row to set both
 * animation spans and a shake, and Update lerps each fill from the pre-change value toward the
 * target.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WarHeader : MonoBehaviour
{
    Shake2 _shake;

    public UISprite m_head_sprite;
    public UILabel m_lv_label;
    public UILabel m_hp_label;
    public UISprite m_hp_sprite;
    public UISprite m_yellow_sprite;
    ObscuredFloat m_max_hp;
    ObscuredFloat m_hp;
    /// <summary>
    /// Value drawn by the yellow bar, which trails the red m_hp.
    /// </summary>
    ObscuredFloat m_bk;

    R3HeroInfo m_info;
    public FightPowerLine m_power_line;

    /// <summary>
    /// Seconds left in the red animation; -1 means idle.
    /// </summary>
    ObscuredFloat m_hp_change_tick = -1;
    ObscuredFloat mc_change_time = 1;
    ObscuredFloat m_hp_begin;
    ObscuredFloat m_hp_target;

    ObscuredFloat m_bak_change_tick = -1;
    ObscuredFloat mc_bak_change_time = 2;

    public UISprite m_head_frame;


	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_hp_change_tick > 0)
        {
            m_hp_change_tick -= Time.deltaTime;
            if ((float)m_hp_change_tick <= 0)
            {
                m_hp_change_tick = -1;
                m_hp = m_hp_target;
            }
            else
            {
                // With a span of 1, start 1000, target 750 and 0.4 left, the fraction is 0.6,
                // giving 850.
                m_hp = Mathf.Lerp(m_hp_begin, m_hp_target, 1 - m_hp_change_tick / mc_change_time);
            }
            RefreshUI();
        }

        if (m_bak_change_tick > 0)
        {
            m_bak_change_tick -= Time.deltaTime;
            if ((float)m_bak_change_tick <= 0)
            {
                m_bak_change_tick = -1;
                m_bk = m_hp_target;
            }
            else
            {
                // Also starts from m_hp_begin, not from the old yellow value, but uses its own
                // longer span.
                m_bk = Mathf.Lerp(m_hp_begin, m_hp_target, 1 - m_bak_change_tick / mc_bak_change_time);
            }
            RefreshUI();
        }
	}

    public void SetInfo(R3HeroInfo _info)
    {
        m_info = _info;
        // Everything starts at full health, so both fills show 1 and no animation runs.
        m_bk = m_hp = m_max_hp = m_hp_begin = m_hp_target = _info.GetAtt(AttType.MAX_HEALTH);
        m_lv_label.text = _info.level.ToString();
        m_power_line.SetInfo(_info);
        m_head_sprite.spriteName = "zhiye0" + _info.jd.id;
        m_hp_change_tick = -1;

        if (m_head_frame != null)
        {
            m_head_frame.spriteName = StaticDatar.G.m_HeadFrame_dic[_info.head_frame].icon;
        }
        RefreshUI();
    }

    void RefreshUI()
    {
        m_hp_label.text = ((int)m_hp).ToString();
        m_hp_sprite.fillAmount = m_hp / m_max_hp;
        m_yellow_sprite.fillAmount = m_bk / m_max_hp;
    }
    /// <summary>
    /// Only the denominator changes; current and target health are not clamped to the new maximum.
    /// </summary>
    public void UpdateMaxHp(int _max)
    {
        m_max_hp = _max;
        RefreshUI();
    }


    public void ResetHp(int _hp)
    {
        // Setting begin and target equal makes any animation still running hold at this value.
        m_bk = m_hp_target = m_hp_begin = m_hp = _hp;
        RefreshUI();
    }

    /// <summary>
    /// Only type 0 rows count, scanned in list order, and the first whose threshold reaches the
    /// ratio wins. With max 1000 and -250, the ratio 0.25 matches a row with rate 3000 (0.3) before
    /// one with 5000.
    /// </summary>
    public JDBattleEfect SelectRow(int hpChange)
    {
        float rate = Mathf.Abs((float)hpChange / (float)m_max_hp);
        //  //< 用万分数表示比值
        if (rate > 1)
        {
            rate = 1;
        }
        foreach (var item in StaticDatar.G.m_BattleEfect_list)
        {
            if (0 != item.type)
            {
                continue;
            }
            if (rate <= item.rate / 10000.0f)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the Shake2 component on first use and reuses it afterwards.
    /// </summary>
    Shake2 shake
    {
        get
        {
            if (_shake == null)
            {
                _shake = this.gameObject.AddComponent<Shake2>();
            }
            return _shake;
        }
    }

    public void UpdateHp(int _hp_change)
    {
        m_hp_target += _hp_change;
        if (m_hp_target > m_max_hp)
        {
            m_hp_target = m_max_hp;
        }

        if (m_hp_target < 0)
        {
            m_hp_target = 0;
        }
        JDBattleEfect _e = SelectRow(_hp_change);
        if (_e != null)
        {
            mc_change_time = _e.red_dec_span;
            mc_bak_change_time = _e.yellow_dec_span;
            shake.time = _e.shake_time;
            shake.strength = _e.shake_size;
            shake.frequence = _e.shake_frequency;
            shake.Play();
        }
        m_hp_change_tick = mc_change_time;
        m_bak_change_tick = mc_bak_change_time;
        // Both bars animate from the red bar's current shown value.
        m_hp_begin = m_hp;
    }

    public void UpdateMp(int _mp_change)
    {
        m_power_line.UpdateMp(_mp_change);
    }
    public void ResetMp(int _mp)
    {
        m_power_line.ResetMp(_mp);
    }
}
