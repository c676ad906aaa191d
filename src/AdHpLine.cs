/*
 * Places a health bar above a unit on screen and shows the unit's name, level and buffs. For
 * players it also shows a power line. SetInfo must run first: it binds the unit, sets the colour
 * and starts every value at the unit's max shown hp. UpdateHp moves a target that Update eases
 * toward, with the front and trailing bars each on their own timer. Visibility needs both Show and
 * SwitchOpen to be on.
 */
using UnityEngine;


public class AdHpLine : HpLine
{
    public UILabel m_name_label;
    public UILabel m_level_label;

    public UISprite m_back1;

    public BufferLine m_buffer_line;

    public FightPowerLine m_power_line;
    bool m_show_power;

    void Start()
    {
        // Screen pixels are multiplied by this factor to get UI local coordinates; an adjust
        // offset of 2 gives 0.5.
        m_screen_offset = 1.0f / UIdef.GetAdjustOffset();
    }

    void Update() {

        // Each tick is -1 when idle and counts down seconds when positive.
        if (m_show_tick > 0)
        {
            m_show_tick -= Time.deltaTime;
            if (m_show_tick <= 0) {
                m_show_tick = -1;
                Show(false);
            }
        }

        if (m_hp_change_tick > 0)
        {
            m_hp_change_tick -= Time.deltaTime;
            if (m_hp_change_tick <= 0) {
                m_hp_change_tick = -1;
                m_hp = m_hp_target;
            }
            else {
                // The fraction is the share of mc_change_time that has passed: with 0.5 total and
                // 0.25 left, m_hp sits halfway from m_hp_begin to m_hp_target.
                m_hp = Mathf.Lerp(m_hp_begin, m_hp_target, 1 - m_hp_change_tick / mc_change_time);
            }

            RefreshUI();
        }

        if (m_bak_change_tick > 0)
        {
            m_bak_change_tick -= Time.deltaTime;
            if (m_bak_change_tick <= 0)
            {
                m_bak_change_tick = -1;
                m_bk = m_hp_target;
            }
            else
            {
                // The trailing value uses the same start and target but its own duration, so it
                // moves at a different pace from the front bar.
                m_bk = Mathf.Lerp(m_hp_begin, m_hp_target, 1 - m_bak_change_tick / mc_bak_change_time);
            }

            RefreshUI();
        }

        if (m_sprite != null) {
            // The anchor is lifted by the model's hp_y so the bar sits above the unit rather than
            // at its feet.
            Vector3 pos = MainCamera.GetSingle().mCamera.WorldToScreenPoint(m_sprite.GetPos() + new Vector3(0, m_sprite.GetModelInfo().hp_y, 0));

            transform.localPosition = pos * m_screen_offset;
        }
    }

    public override void SetInfo(ClientSprite _sprite, bool _red, bool _alawy_show)
    {
        m_screen_offset = 1.0f / UIdef.GetAdjustOffset();
        
        m_open = true;
        m_show = false;

        m_sprite = _sprite;

        m_alawy_show = _alawy_show;

        if (_red)
        {
            m_front.color = Color.red;
        }
        else
        {
            m_front.color = new Color(0.01f, 1, 0);
        }
        m_show_tick = m_hp_change_tick = m_bak_change_tick = -1;

        // The bar starts full, and every value stays equal until the first change.
        m_bk = m_hp = m_max_hp = m_hp_target = m_sprite.Gcs().GetMaxShowHp();

        m_name_label.text = _sprite.GetRawInfo().name;
        m_level_label.text = _sprite.GetRawInfo().level.ToString();

        m_power_line.SetInfo(_sprite.GetRawInfo());

        RefreshUI();
        if (_sprite.GetSpriteType() == SpriteType.SELF) {
            m_show_power = true;
        } else {
            m_show_power = false;
        }

        RefreshShow();

        if (m_alawy_show)
        {
            // A bar that is always shown stays hidden at setup if the unit is already dead.
            if (_sprite.GetCore().GetHp() > 0) {
                Show(true);
            }
        }

        m_buffer_line.Init();
    }

    public override void UpdateMax(int _max)
    {
        m_max_hp = _max;
        RefreshUI();
    }

    public override void ResetHp(int _hp)
    {
        // Sets the hp at once with no animation, cancelling any running timers.
        m_hp_target = m_hp = m_hp_begin = m_bk = _hp;
        m_hp_change_tick = m_bak_change_tick = -1;
        m_show_tick = -1;

        if (m_alawy_show && m_hp > 0)
        {
            Show(true);
        }
        else
        {
            Show(false);
        }

        RefreshUI();

    }

    public override void UpdateHp(int _hp_change)
    {
        // The target is clamped to 0..max: with max 100 and target 90, a change of +30 gives 100.
        m_hp_target += _hp_change;

        if (m_hp_target > m_max_hp)
        {
            m_hp_target = m_max_hp;
        }
        if (m_hp_target < 0)
            m_hp_target = 0;

        m_hp_change_tick = mc_change_time;
        m_bak_change_tick = mc_bak_change_time;

        // The animation starts from the hp shown now, so a new hit during an easing continues from
        // where the bar is.
        m_hp_begin = m_hp;

        if (m_hp_target > 0)
        {
            if (m_alawy_show)
            {
                m_show_tick = -1;
            }
            else
            {
                // Update hides the bar three seconds after the last change, unless that timer is
                // reset first.
                m_show_tick = 3f;
            }
            Show(true);
        }
        else
        {
            m_show_tick = -1;
            Show(false);
        }
    }

    public override void PushBuffer(IBuffer _str) {
        m_buffer_line.Push(_str);
    }

    public override void RemoveBuffer(IBuffer _str)
    {
        m_buffer_line.Remove(_str);
    }

    public override void Show(bool _show)
    {
        m_show = _show;
        RefreshShow();
    }

    public int GetOwnerID()
    {
        return m_sprite.GetID();
    }

    public override void UpdateMp(int _mp_change)
    {
        if (m_show_power) {
            m_power_line.UpdateMp(_mp_change);
        }

    }

    public override void ResetMp(int _mp)
    {
        if (m_show_power)
        {
            m_power_line.ResetMp(_mp);
        }
    }

    public override void SwitchOpen(bool _open) {
        m_open = _open;
        RefreshShow();
    }

    void RefreshShow() {
        // Either flag being off hides every part of the bar.
        m_front.enabled = m_show && m_open;
        m_yellow.enabled = m_show && m_open;
        m_back1.enabled = m_level_label.enabled = m_name_label.enabled = m_back.enabled = m_show && m_open;

        m_buffer_line.gameObject.SetActive(m_show && m_open);

        // The power line appears only for player units.
        if (m_show_power && m_show && m_open)
        {
            m_power_line.gameObject.SetActive(true);
        }
        else {
            m_power_line.gameObject.SetActive(false);
        }
    }
}
