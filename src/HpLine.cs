/*
 * Draws a floating health bar that follows a ClientSprite on screen and animates HP changes.
 * SetInfo binds the owner and fills every HP value with its max shown HP. UpdateHp then moves a
 * target, and Update eases the front fill toward it over mc_change_time and the yellow fill over
 * the longer mc_bak_change_time, so yellow trails behind. ResetHp jumps straight to a value with
 * no animation. Visibility needs both m_show and m_open, which Show and SwitchOpen set separately.
 */
using UICtrl.ButtonHelper;
using UnityEngine;

public class HpLine : MonoBehaviour
{
	public const float mc_show_time = 3.0f;
	
	public UISprite m_front;

	public UISprite m_back;	
	
	public UISprite m_yellow;

	protected ClientSprite m_sprite;
	
	public Shake2 shake;

	protected float m_max_hp;
	
	protected float m_hp;

	protected float m_bk;

	protected float m_hp_begin;

	protected float m_hp_target;
	
	protected float m_screen_offset;
	
	protected bool m_alawy_show;
	
	protected bool m_show;
	
	protected float m_hp_change_tick = -1;
	
	protected float mc_change_time = 0.5f;

	protected float m_bak_change_tick = -1;

	protected float mc_bak_change_time = 2.0f;

	protected float m_show_tick = -1;
	
	protected bool m_open = true;
	
	void Start () 
	{
		m_screen_offset = 1.0f/UIdef.GetAdjustOffset();
	}
	void Update () 
	{
		if (m_show_tick > 0)
		{
			m_show_tick -= Time.deltaTime;
			if (m_show_tick <= 0)
			{
				m_show_tick = -1;	
				Show(false);
			}
		}
		if (m_hp_change_tick > 0)
		{
			m_hp_change_tick -= Time.deltaTime;
			if (m_hp_change_tick <= 0)
			{
				m_hp_change_tick = -1;	
				m_hp = m_hp_target;
			}
			else
				m_hp = Mathf.Lerp(m_hp_begin, m_hp_target, 1-m_hp_change_tick/mc_change_time);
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
				m_bk = Mathf.Lerp(m_hp_begin, m_hp_target, 1-m_bak_change_tick/mc_bak_change_time);
			RefreshUI();
		}
		if (m_sprite != null)
		{
			// Each frame the bar is placed at the screen point hp_y units above the owner's
			// position, scaled by m_screen_offset.
			Vector3 point = MainCamera.GetSingle().mCamera.WorldToScreenPoint(m_sprite.GetPos()+new Vector3(0, m_sprite.GetModelInfo().hp_y, 0));
			transform.localPosition = point * m_screen_offset;
		}
	}
	
	public virtual void SetInfo(ClientSprite _sprite, bool _red, bool _alawy_show)
	{
		m_screen_offset = 1.0f/UIdef.GetAdjustOffset();
		
		m_open = true;
		m_show = false;
		m_show_tick = m_hp_change_tick = m_bak_change_tick = -1;
		m_sprite = _sprite;
		m_alawy_show = _alawy_show;

        if (_red)
        {
            m_front.color = Color.red;
        }
        else
        {
			m_front.color = new Color(0.01f, 1f, 0f);
		}
		m_bk = m_hp = m_max_hp = m_hp_target = m_sprite.Gcs().GetMaxShowHp();
		RefreshUI();
		if (m_alawy_show)
		{
			Show(true);
		}
		else
		{
			Show(false);
		}
	}
	
	public virtual void UpdateMax(int _max)
	{
		m_max_hp = _max;
		RefreshUI();
	}
	
	public virtual void ResetHp(int _hp)
	{
		m_hp_target = m_hp = m_hp_begin = m_bk = _hp;
		m_hp_change_tick = m_bak_change_tick = -1;
		m_show_tick = -1;
		if (m_alawy_show && m_hp_target > 0)
		{
			Show(true);
		}
		else
		{
			Show(false);
		}
		RefreshUI();
	}
	
	public virtual void PushBuffer(IBuffer _str)
	{
	}
	public virtual void RemoveBuffer(IBuffer _str)
	{
	}

	public virtual void UpdateMp(int _mp_change)
	{
	}
	
	public virtual void ResetMp(int _mp)
	{
	}


    // 选择播放特效
    public JDBattleEfect SelectRow(int hpChange)
    {
        // This is the share of max HP that the change represents, capped at 1; Abs makes heals
        // match too. The first OnHpDecrease row in list order whose rate, in ten-thousandths, is
        // at least that share wins. For example, max 200 and change -30 give 0.15, which a row
        // with rate 1500 matches.
        float percent = Mathf.Abs(hpChange/m_max_hp);
        if (percent > 1)
        {
            percent = 1;
        }
        foreach (var row in StaticDatar.G.m_BattleEfect_list)
        {
            if (row.type != (int)BattleEfectType.OnHpDecrease)
            {
                continue;
            }
            if (percent <= row.rate/10000f)
            {
                return row;
            }
        }

        return null;
    }
	
	public virtual void UpdateHp(int _hp_change)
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

        var efectRow = SelectRow(_hp_change);

        // Without a matching row, the previous animation times are kept and no shake plays.
        if (efectRow != null)
        {
        mc_change_time = efectRow.red_dec_span;
        mc_bak_change_time = efectRow.yellow_dec_span;
		shake.time = efectRow.shake_time;
		shake.strength = efectRow.shake_size;
		shake.frequence = efectRow.shake_frequency;
		shake.Play();
        }
		
		
		
		m_hp_change_tick = mc_change_time;
		m_bak_change_tick = mc_bak_change_time;
		// Both animations restart from the HP currently shown, so a hit during an animation
		// continues from its midpoint.
		m_hp_begin = m_hp;
		
		// At zero the bar hides at once. Otherwise it stays up indefinitely when always shown, or
		// for mc_show_time seconds.
		if (m_hp_target > 0)
		{
			if (m_alawy_show)
			{
				m_show_tick = -1;	
			}
			else
			{
				m_show_tick = mc_show_time;
			}
			Show(true);
		}
		else
		{
			m_show_tick = -1;
			Show(false);
		}
	}
	
	protected virtual void RefreshUI()
	{
		m_front.fillAmount = m_hp/m_max_hp;
		m_yellow.fillAmount = m_bk/m_max_hp;
	}
	
	public virtual void Show(bool _show)
	{
		m_show = _show;
		
		m_front.enabled = m_show && m_open;
		m_back.enabled = m_show && m_open;
		m_yellow.enabled = m_show && m_open;
	}
	
	public int GetOwnerID()
	{
		return m_sprite.GetID();
	}
	
	public void Release()
	{
		ResMgr.GetSingle().ReleaseUnit(gameObject);
	}
	
	public virtual bool Alive()
	{
		if (m_sprite == null)
		{
			return false;
		}
		return m_sprite.GetCore().GetHp()>0;
	}
	
	public virtual void SwitchOpen(bool _open)
	{
		m_open = _open;
		m_front.enabled = m_show && m_open;
		m_back.enabled = m_show && m_open;
		m_yellow.enabled = m_show && m_open;		
	}
}
