/*
 * Single-player fight HUD that also holds a chat button reference. SetInfo binds the local sprite
 * and resets the header and buff line. Then each hp and mp call is applied only when the id is
 * that sprite's, while buffs pass through unfiltered.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class FightUnderUI : MonoBehaviour
{
    ClientSprite m_self;

    public WarHeader m_header_ui;
    public BufferLine m_buffer_line;
	public GameObject ChatBtn;

    /// <summary>
    /// Has to precede the update calls, because they compare ids against m_self.
    /// </summary>
    public void SetInfo(ClientSprite _self, List<ClientSprite> _list)
    {
        m_self = _self;

        m_header_ui.SetInfo(m_self.GetRawInfo());

        m_buffer_line.Init();
    }
    public void UpdateMp(int _id, int _mp_change)
    {
        if (m_self.GetID() == _id)
        {
            m_header_ui.UpdateMp(_mp_change);
        }
    }

    public void UpdateMaxHp(int _id, int _max)
    {
        if (m_self.GetID() == _id)
        {
            m_header_ui.UpdateMaxHp(_max);
        }
    }

    public void ResetHp(int _id, int _hp)
    {
        if (m_self.GetID() == _id)
        {
            m_header_ui.ResetHp(_hp);
        }
    }

    public void UpdateHp(int _id, int _hp_change)
    {
        if (m_self.GetID() == _id)
        {
            m_header_ui.UpdateHp(_hp_change);
        }
    }
    /// <summary>
    /// Buffs are not filtered by id here; the caller pushes only those meant for this panel.
    /// </summary>
    public void PushBuffer(IBuffer _str)
    {
        m_buffer_line.Push(_str);
    }

    public void RemoveBuffer(IBuffer _str)
    {
        m_buffer_line.Remove(_str);
    }

    void Update()
    {
    }

	/// <summary>
	/// Follows the same id gate as the other hp and mp methods and forwards the absolute mp value
	/// to the header.
	/// </summary>
	public void ResetMp(int _id, int _mp)
	{
		if (m_self.GetID() == _id)
		{
			m_header_ui.ResetMp(_mp);
		}
	}
}
