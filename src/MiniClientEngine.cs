/*
 * A small client engine that builds one ClientSprite per hero, keeps them in left and right team
 * lists, a flat list and an id dictionary, and registers them all on the SpritePage. Update drives
 * each frame: it starts newly delivered actions, ticks and prunes active ones, then updates
 * effects, sprites, fly objects and the sprite effecter. HP calls are passed to the SpritePage by
 * sprite id. Many IClientMgr members have empty bodies or return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniClientEngine : IClientMgr
{
	FxMgr m_fx_mgr;

	FocusDizuo m_self_dizuo;
	List<ClientSprite> m_sprite_list;
	List<ClientSprite> m_left_hero_list;
	List<ClientSprite> m_right_hero_list;
	Dictionary<int, ClientSprite> m_sprite_dic;
	Transform m_sprite_root;

	FightPage m_fight_page;

	List<ClientFlyObj> m_fly_list = new List<ClientFlyObj>();

	SpritePage m_sprite_page;
	ClientSpriteEffecter m_cse;

	public MiniClientEngine(List<R3HeroInfo> _list, Dictionary<int, CoreSprite> _core_dic)
	{
		m_fight_page = Object.FindObjectOfType<FightPage>();
		m_sprite_page = Object.FindObjectOfType<SpritePage>();
		m_sprite_page.Init();

		m_sprite_list = new List<ClientSprite>();
		m_left_hero_list = new List<ClientSprite>();
		m_right_hero_list = new List<ClientSprite>();

		m_sprite_dic = new Dictionary<int, ClientSprite>();

		for (int i = 0; i < _list.Count; i++)
		{
			var info = _list[i];

			// The core sprite is looked up by the hero's id; an id missing from _core_dic throws.
			ClientSprite tcs = new ClientSprite(_core_dic[info.id]);

			// A true team flag puts the hero on the left side and false on the right.
			if (info.team)
			{
				m_left_hero_list.Add(tcs);
			}
			else
			{
				m_right_hero_list.Add(tcs);
			}
			
			m_sprite_dic.Add(tcs.GetID(), tcs);
			m_sprite_list.Add(tcs);
		}
			
		// The first hero becomes the page's self sprite, so _list must not be empty.
		m_sprite_page.BoundSelf(m_sprite_list[0]);
		for (int j = 0; j < m_sprite_list.Count; j++)
		{
			m_sprite_page.Reg(m_sprite_list[j], true);
		}

		m_fx_mgr = FxMgr.GetSingle();
		m_cse = ClientSpriteEffecter.GetSingle();
	}
	
	public override void OnGUI()
	{
	}

	public override void UpdateBzdxRes(int _res)
	{

	}


	#region
	public override void UnFocus(ClientSprite _sprite)
	{
	}

	public override void RefreshSkill(int _skill_id)
	{

	}

	public override void RemoveFlyObjByPlayer(int _pid)
	{

	}

	public override void OffLine(int _id)
	{

	}

	public override ClientSprite GetSelf()
	{
		return null;
	}
	#endregion

	/// <summary>
	/// Actions stay in m_action_list across frames until they report finished. m_remove_list
	/// gathers finished ones so that removal happens after the tick loop rather than during it.
	/// </summary>
	List<IAction> m_action_list = new List<IAction>();
	List<IAction> m_remove_list = new List<IAction>();
	/// <summary>
	/// Swaps _old for _new in all three lists. The dictionary entry under _old's id now points to
	/// _new, and then _old is released.
	/// </summary>
	public void ChangeSprite(ClientSprite _old, ClientSprite _new)
	{
		for (int i = 0; i < m_sprite_list.Count; i++)
		{
			if (m_sprite_list[i] == _old) m_sprite_list[i] = _new;
		}
		for (int i = 0; i < m_left_hero_list.Count; i++)
		{
			if (m_left_hero_list[i] == _old) m_left_hero_list[i] = _new;
		}
		for (int i = 0; i < m_right_hero_list.Count; i++)
		{
			if (m_right_hero_list[i] == _old) m_right_hero_list[i] = _new;
		}

		m_sprite_dic[_old.GetID()] = _new;

		_old.Release();
	}

	#region
	public override List<ClientSprite> GetSpriteList()
	{
		return m_sprite_list;
	}

	/// <summary>
	/// Each new action is bound to this engine and runs DoLogic once before joining the active
	/// list. In that same frame it then also gets its first Update.
	/// </summary>
	public void Update(List<IAction> _list, float _dtime)
	{
		if (_list != null)
		{
			for (int i = 0; i < _list.Count; i++)
			{
				_list[i].BoundInfo(this);
				_list[i].DoLogic();
				m_action_list.Add(_list[i]);
			}
		}

		for (int i = 0; i < m_action_list.Count; i++)
		{
			m_action_list[i].Update(_dtime);
			if (m_action_list[i].IsFinish())
				m_remove_list.Add(m_action_list[i]);
		}

		//tick out
		if (m_remove_list.Count > 0)
		{
			for (int i = 0; i < m_remove_list.Count; i++)
			{
				m_action_list.Remove(m_remove_list[i]);
			}

			m_remove_list.Clear();
		}
		//更新特效管理员
		m_fx_mgr.Update(_dtime);

		for (int i = 0; i < m_sprite_list.Count; i++)
		{
			m_sprite_list[i].Update(_dtime);
		}

		for (int i = 0; i < m_fly_list.Count; i++)
		{
			m_fly_list[i].Update(_dtime);
		}

		m_cse.Update(_dtime);
	}

	/// <summary>
	/// Unknown ids give null here, while the HP methods below index the dictionary directly and
	/// throw for them.
	/// </summary>
	public override ClientSprite GetSprite(int _id)
	{
		if (m_sprite_dic.ContainsKey(_id))
		{
			return m_sprite_dic[_id];
		}

		return null;
	}

	public void Focus(ClientSprite _sprite)
	{
	}
	#endregion

	public override void UpdateScore(int _left, int _right, int _status, int _gstatus, int _pross)
	{
	}

	#region
	public override void UseSkill(int _hid, int _id)
	{

	}

	public override void ResetHp(int _id, int _hp)
	{
		m_sprite_page.ResetHp(m_sprite_dic[_id], _hp);
	}

	public override void UpdateHpFront(int _id, int _attack, int _change, AttackState _as, bool _skill)
	{
		m_sprite_page.UpdateHpFront(m_sprite_dic[_id], _attack, _change, _as, _skill);
	}

	public override void UpdateHp(int _id, int _attacker_id, int _change, AttackState _as)
	{
		m_sprite_page.UpdateHp(m_sprite_dic[_id], _attacker_id, _change, _as);
	}

	public override void UpdateMaxHp(int _id, int _max)
	{
		m_sprite_page.UpdateMaxHp(m_sprite_dic[_id], _max);
	}

	public override void UpdateMp(int _id, int _change)
	{
	}

	public override void ResetMp(int _id, int _mp)
	{
	}

	public override void RemoveProp(ClientProp _cp)
	{
	}

	public override void DelayTryUseSkill(int _pid, int _id, float _delay)
	{
	}
	#endregion

	public override void OverShow(bool _win)
	{
	}

	public override void SetGameOver(bool _win)
	{
	}

	public override void ChangeAreaStatus(int _id, MmArea.Status _status, bool _need_ani)
	{
	}

	public override ClientProp GetProp(int _id)
	{
		return null;
	}
	/// <summary>
	/// Spawned sprites always join the right team and are not registered on the SpritePage here.
	/// </summary>
	public override void BornSprite(CoreSprite _cs)
	{
		ClientSprite tcs = new ClientSprite(_cs);
		m_right_hero_list.Add(tcs);
		m_sprite_dic.Add(tcs.GetID(), tcs);
		m_sprite_list.Add(tcs);
		Focus(tcs);
	}

	/// <summary>
	/// The sprite stays in the lists and the dictionary; only the page entry is removed.
	/// </summary>
	public override void DisApear(int _id)
	{
		m_sprite_dic[_id].DisApear();
		m_sprite_page.UnReg(_id);
	}

	public override FightPage GetFightPage()
	{
		return m_fight_page;
	}

	public override SpritePage GetSpritePage()
	{
		return m_sprite_page;
	}


	public override R3Map GetMap()
	{
		return null;
	}

	public override void PushFlyObj(ClientFlyObj _obj)
	{
		m_fly_list.Add(_obj);
	}

	/// <summary>
	/// Removes only the first fly object whose core matches _obj.
	/// </summary>
	public override void RemoveFlyObj(SkillFlyObjInfo _obj)
	{
		for (int i = 0; i < m_fly_list.Count; i++)
		{
			if (m_fly_list[i].GetCore() == _obj)
			{
				m_fly_list.Remove(m_fly_list[i]);
				break;
			}
		}
	}
}
