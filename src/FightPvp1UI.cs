/*
 * Two-sided duel HUD. The local sprite is drawn on the left header and buff line and one opponent
 * on the right. SetInfo picks the opponent, sets a title from the current fight type and resets
 * both buff lines. Each later hp, mp or buff call is routed by sprite id to whichever side
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class FightPvp1UI : MonoBehaviour
{
    ClientSprite m_self;
    ClientSprite m_enemy;

    public WarHeader m_left_header_ui;
    public BufferLine m_left_buffer_line;
    public WarHeader m_right_header_ui;
    public BufferLine m_right_buffer_line;

    public UILabel m_title_label;

    /// <summary>
    /// Must be called before the update methods, which read both m_self and m_enemy.
    /// </summary>
    public void SetInfo(ClientSprite _self, List<ClientSprite> _list)
    {
        m_self = _self;

        m_left_header_ui.SetInfo(m_self.GetRawInfo());

        // The opponent is the first list entry that is not the same object as _self. With a list
        // [self, A, B], A is chosen and B is ignored.
        for (int i = 0; i < _list.Count; ++i)
        {
            if(_list[i] != _self)
            {
                m_enemy = _list[i];
                m_right_header_ui.SetInfo(_list[i].GetRawInfo());

                break;
            }
        }
		// Fight types not listed here leave the title label with whatever text it already had.
		switch (Single<FightState>.Instance.currentFightType)
		{
			case FightType.ARENA:
            case FightType.ARENA_ROBOT:
            case FightType.ARENA3:
				m_title_label.text = StaticDataMgr.GetStr("JinJiChang");
				break;
            case FightType.CLUB_POINT:
                m_title_label.text = StaticDataMgr.GetStr("clubpointfight");
                break;
            case FightType.OFFLINE_PVP:
                m_title_label.text = StaticDataMgr.GetStr("ZhanShenDian");
                break;
            case FightType.JUEDOU:
                m_title_label.text = StaticDataMgr.GetStr("JueDouChang");
                break;
		}
        m_left_buffer_line.Init();
        m_right_buffer_line.Init();
    }
    /// <summary>
    /// The two checks are separate ifs rather than else-if. An id matching both sprites would
    /// update both headers.
    /// </summary>
    public void UpdateMp(int _id, int _mp_change)
    {
        if (m_self.GetID() == _id)
        {
            m_left_header_ui.UpdateMp(_mp_change);
        }
        if (m_enemy.GetID() == _id)
        {
            m_right_header_ui.UpdateMp(_mp_change);
        }
    }

	public void ResetMp(int _id, int _mp_change)
	{
		if (m_self.GetID() == _id)
		{
			m_left_header_ui.ResetMp(_mp_change);
		}
		if (m_enemy.GetID() == _id)
		{
			m_right_header_ui.ResetMp(_mp_change);
		}
	}
    public void ResetHp(int _id, int _hp)
    {
        if (m_self.GetID() == _id)        
        {
            m_left_header_ui.ResetHp(_hp);
        }        
        if (m_enemy.GetID() == _id)        
        {
            m_right_header_ui.ResetHp(_hp);
        }        
    }

    public void UpdateHp(int _id, int _hp_change)
    {
        if (m_self.GetID() == _id)
        {
            m_left_header_ui.UpdateHp(_hp_change);
        }
        if (m_enemy.GetID() == _id)
        {
            m_right_header_ui.UpdateHp(_hp_change);
        }
    }
    public void UpdateMaxHp(int _id, int _max)
    {
        if (m_self.GetID() == _id)
        {
            m_left_header_ui.UpdateMaxHp(_max);
        }
        if (m_enemy.GetID() == _id)
        {
            m_right_header_ui.UpdateMaxHp(_max);
        }
    }
    /// <summary>
    /// Unlike the single-player panels, buffs here carry an id so they land on the left or right
    /// strip of their owner.
    /// </summary>
    public void PushBuffer(int _id, IBuffer _str)
    {
        if (m_self.GetID() == _id)
        {
            m_left_buffer_line.Push(_str);
        }
        if (m_enemy.GetID() == _id)
        {
            m_right_buffer_line.Push(_str);
        }
    }

    public void RemoveBuffer(int _id, IBuffer _str)
    {
        if (m_self.GetID() == _id)
        {
            m_left_buffer_line.Remove(_str);
        }
        if (m_enemy.GetID() == _id)
        {
            m_right_buffer_line.Remove(_str);
        }
    }

    void Update()
    {
    }

}
