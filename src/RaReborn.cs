/*
 * Revives a sprite. It resets hp to the core hp and mp to zero, then calls Reborn. For the
 * character type it also closes the red screen and moves the camera straight to the sprite. The
 * revive sound and heal effect depend on the sprite's distance from the GetSelf sprite.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

public class RaReborn : IAction
{
	private ObscuredInt m_id;
	private Vector3 m_pos;
	
	public RaReborn(int _id)
	{
		m_id = _id;
	}

	public override void DoLogic()
	{
		// m_finish is set before the work, but every remaining step still runs within this same
		// call.
		m_finish = true;
		m_client_engine.ResetHp(m_id, m_client_engine.GetSprite(m_id).GetCore().GetHp());
		m_client_engine.ResetMp(m_id, 0);
		m_client_engine.GetSprite(m_id).Reborn();

		if (m_client_engine.GetSprite(m_id).GetRawInfo().m_type == SpriteType.CHARACTER)
		{
			m_client_engine.GetFightPage().CloseRedScreen();
			MainCamera.GetSingle().GetFightLogic().QuickGo(m_client_engine.GetSprite(m_id).GetPos());
		}

		if (m_client_engine.GetSelf() != null)
		{
			if (Vector3.Distance(m_client_engine.GetSelf().GetPos(), m_client_engine.GetSprite(m_id).GetPos()) <= 18)
			{
				SoundMgr.GetSingle().play_se("UI_fuhuo");
			}
		}
		
		m_pos = m_client_engine.GetSprite(m_id).GetPos();
		ClientSprite _ps = m_client_engine.GetSelf();
		if (_ps != null)
		{
			// The sound needs a distance of 18 or less, while the effect is skipped at 18 or more.
			// So at exactly 18 only the sound plays, and with no GetSelf sprite only the effect
			// plays.
			if (Vector3.Distance(_ps.GetPos(), m_pos) >= 18)
			{
				return;
			}
		}
		
		FxMgr.GetSingle().PlayOneShot("Normal_ungroundcity_heal", m_client_engine.GetSprite(m_id).GetPos(), Quaternion.identity, -1, 5.0f, -1);
	}
}
