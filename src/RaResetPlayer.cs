/*
 * Brings a sprite to a given hp, first handling death or survival based on the hp read before the
 * reset. When that hp is zero or less, it clears the sprite's effects and flying objects and shows
 * a red screen for characters in some fight types. Monsters are then released; other sprites play
 * Dead. Otherwise it refreshes a damaged boss's hp bar and closes a character's red screen.
 * Afterwards, non-monsters reset their agent, characters move the camera to themselves, and the
 * new hp is applied.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;
using System;

public class RaResetPlayer : IAction
{
	private ObscuredInt m_id;
	private ObscuredInt m_hp;

	public RaResetPlayer(int _id, int _hp)
	{
		m_id = _id;
		m_hp = _hp;
	}

	public override void DoLogic()
	{
		ClientSprite _s = m_client_engine.GetSprite(m_id);

		// The branch uses the hp from before this action, because m_hp is applied only at the end.
		if (_s.Gcs().GetHp() <= 0)
		{
			FxMgr.GetSingle().RemoveFxByBoth(_s.GetID());
			if (_s.GetRawInfo().m_type == SpriteType.CHARACTER)
			{
				// ARENA3 and ZHANCHANG call ShowRedScreen(-1), UNDER calls ShowRedScreen(0), and
				// any other fight type shows nothing.
				switch (Single<FightState>.Instance.currentFightType)
				{
					case FightType.ARENA3:
					case FightType.ZHANCHANG:
						m_client_engine.GetFightPage().ShowRedScreen(-1);
						break;
					case FightType.UNDER:
					{
						m_client_engine.GetFightPage().ShowRedScreen(0);
						break;
					}
				}
			}


			m_client_engine.RemoveFlyObjByPlayer(_s.GetID());
			if (_s.GetRawInfo().IsMonster())
			{
				_s.Release();
			}
			else
			{
				_s.PlayAni("Dead");
				// The GameObject is moved to the core's position so the Dead animation plays where
				// the core has the sprite.
				_s.GetGo().transform.position = _s.GetCore().GetPos();
			}

			if (_s.GetRawInfo().m_type == SpriteType.BOSS)
			{
				m_client_engine.GetFightPage().CheckBossDead(_s.GetRawInfo().name);
			}
		}
		else
		{
			// The boss bar is reset only when the boss is below full hp. It uses hp_num from the
			// monster table entry for the boss's sid.
			if (_s.GetRawInfo().m_type == SpriteType.BOSS && _s.GetCore().GetHp() != _s.GetCore().GetMaxHp())
			{
				var _inof = _s.GetCore().GetRawInfo();
				m_client_engine.GetFightPage().InitBossHp(_inof.name, _inof.level, _s.GetCore().GetHp(), _s.GetCore().GetMaxHp(), StaticDatar.G.m_Monster_dic[_inof.sid].hp_num);
			}

			if (_s.GetRawInfo().m_type == SpriteType.CHARACTER)
			{
				m_client_engine.GetFightPage().CloseRedScreen();
			}
		}

		// Monsters are skipped, and in the dead branch they were already released above.
		if (!_s.GetRawInfo().IsMonster())
		{
			m_client_engine.GetSprite(m_id).ResetAgent();
		}
		
		if (_s.GetRawInfo().m_type == SpriteType.CHARACTER)
		{
			MainCamera.GetSingle().GetFightLogic().QuickGo(m_client_engine.GetSprite(m_id).GetPos());
		}

		// HpCheck is called only after the new hp has been applied.
		m_client_engine.ResetHp(m_id, m_hp);
		_s.HpCheck();
		m_finish = true;
	}
	
}
