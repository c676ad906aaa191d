/*
 * Turns what the battle logic reports into what the player sees. The constructor wraps each logic
 * sprite and prop in a display object and registers it with the sprite page when the scene has
 * one. Each frame, Update takes the new actions, runs each one's logic once, and keeps ticking it
 * until it reports finished. It then advances effects, sprites, props, flying objects and the
 * sprite effecter. Most interface methods forward to the sprite page by sprite id, and some have
 * empty bodies. Release tears down what the constructor built.
 */
using System.Collections.Generic;
using UnityEngine;

//
// 战斗表现引擎：按逻辑层的动作驱动显示精灵、道具、飞行物与战斗界面
//
public class ClientEngine : IClientMgr
{
	FxMgr m_fx_mgr;
	ClientSpriteEffecter m_cse;
	R3Map m_map;
	FightPage m_fight_page;
	SpritePage m_sprite_page;
	ClientSprite m_self;
	GameObject m_holder;
	GameObject m_guide_jiantou;

	List<ClientSprite> m_sprite_list = new List<ClientSprite>();
	Dictionary<int, ClientSprite> m_sprite_dic = new Dictionary<int, ClientSprite>();
	List<ClientProp> m_prop_list = new List<ClientProp>();
	List<ClientFlyObj> m_fly_list = new List<ClientFlyObj>();
	List<IAction> m_action_list = new List<IAction>();
	List<IAction> m_remove_list = new List<IAction>();
	List<string> m_pause_owner = new List<string>();
	bool m_game_over;

	public bool m_cheat_open = false;

	/// <summary>
	/// Sprites are built in the dictionary's enumeration order, and props that MakeClientProp
	/// returns as null are skipped. Every sprite page call is guarded because a scene may have no
	/// SpritePage; FxMgr and the effecter are fetched last, and Update needs both.
	/// </summary>
	public ClientEngine(R3Map _map, R3PlayerInfo _info, Dictionary<int, CoreSprite> _core_dic, List<CoreProp> _prop_list)
	{
		m_map = _map;
		// 联网战斗的结算(OnlineMgr)从战斗状态找到本引擎
		Single<FightState>.Instance.ClientEngine = this;
		m_fight_page = Object.FindObjectOfType<FightPage>();
		m_sprite_page = Object.FindObjectOfType<SpritePage>();
		if (m_sprite_page != null)
			m_sprite_page.Init();
		m_holder = new GameObject("SpriteHolder");

		foreach (CoreSprite cs in _core_dic.Values)
		{
			AddSprite(new ClientSprite(cs));
		}
		for (int i = 0; i < _prop_list.Count; i++)
		{
			ClientProp cp = CoreProp.MakeClientProp(_prop_list[i]);
			if (cp != null)
			{
				m_prop_list.Add(cp);
				if (m_sprite_page != null)
					m_sprite_page.Reg(cp);
			}
		}
		m_fx_mgr = FxMgr.GetSingle();
		m_cse = ClientSpriteEffecter.GetSingle();
	}

	/// <summary>
	/// A duplicate id replaces the dictionary entry, but the list keeps both sprites. If more than
	/// one sprite is SELF, the last one added becomes m_self.
	/// </summary>
	void AddSprite(ClientSprite _cs)
	{
		m_sprite_list.Add(_cs);
		m_sprite_dic[_cs.GetID()] = _cs;
		if (_cs.IsSelf())
		{
			m_self = _cs;
			if (m_sprite_page != null)
				m_sprite_page.BoundSelf(_cs);
		}
		if (m_sprite_page != null)
			m_sprite_page.Reg(_cs);
	}

	/// <summary>
	/// The actions in _list get BoundInfo and DoLogic only on the frame they arrive; after that
	/// they only get Update.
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
		// Finished actions are gathered first and removed after the loop, because removing inside
		// it would shift the indices and skip the next action.
		for (int i = 0; i < m_action_list.Count; i++)
		{
			m_action_list[i].Update(_dtime);
			if (m_action_list[i].IsFinish())
				m_remove_list.Add(m_action_list[i]);
		}
		for (int i = 0; i < m_remove_list.Count; i++)
			m_action_list.Remove(m_remove_list[i]);
		m_remove_list.Clear();

		// Effects advance before sprites, props and flying objects, and the sprite effecter runs
		// last each frame.
		m_fx_mgr.Update(_dtime);
		for (int i = 0; i < m_sprite_list.Count; i++)
			m_sprite_list[i].Update(_dtime);
		for (int i = 0; i < m_prop_list.Count; i++)
			m_prop_list[i].Update(_dtime);
		for (int i = 0; i < m_fly_list.Count; i++)
			m_fly_list[i].Update(_dtime);
		m_cse.Update(_dtime);
	}

	public void Ready() { }
	public ClientSprite GetHero() { return m_self; }
	public override ClientSprite GetSelf() { return m_self; }
	public GameObject GetHolder() { return m_holder; }
	public override List<ClientSprite> GetSpriteList() { return m_sprite_list; }
	public override ClientSprite GetSprite(int _id)
	{
		ClientSprite cs;
		m_sprite_dic.TryGetValue(_id, out cs);
		return cs;
	}
	/// <summary>
	/// Linear search by core id; returns null when no prop matches.
	/// </summary>
	public override ClientProp GetProp(int _id) { return m_prop_list.Find(p => p.GetCore().GetId() == _id); }
	public override FightPage GetFightPage() { return m_fight_page; }
	public override SpritePage GetSpritePage() { return m_sprite_page; }
	public override R3Map GetMap() { return m_map; }

	// ---- 暂停（多个来源各自暂停与释放）
	public void Pause(string _owner, bool _stop_input, bool _stop_ani, bool _include_ui)
	{
		// Pauses are counted per owner, and a repeated owner is kept once, so a single Free
		// releases it. IsPause holds while any owner remains.
		if (!m_pause_owner.Contains(_owner))
			m_pause_owner.Add(_owner);
	}
	public void Free(string _owner) { m_pause_owner.Remove(_owner); }
	public bool IsPause() { return m_pause_owner.Count > 0; }

	public void Focus(ClientSprite _sprite)
	{
		if (m_sprite_page != null)
			m_sprite_page.Focus(_sprite);
	}
	/// <summary>
	/// Clears the page's focus, whatever sprite is passed.
	/// </summary>
	public override void UnFocus(ClientSprite _sprite)
	{
		if (m_sprite_page != null)
			m_sprite_page.Focus(null);
	}

	public void ShowGuideJiantou(Vector3 _pos)
	{
		// The arrow object is created on first use and reused after that.
		if (m_guide_jiantou == null)
			m_guide_jiantou = new GameObject("GuideJiantou");
		m_guide_jiantou.transform.position = _pos;
		m_guide_jiantou.SetActive(true);
	}
	public void HideGuideJiantou()
	{
		if (m_guide_jiantou != null)
			m_guide_jiantou.SetActive(false);
	}
	public void ShowUI(bool _show)
	{
		if (m_sprite_page != null)
			m_sprite_page.ShowUI(_show);
	}

	public override void BornSprite(CoreSprite _cs)
	{
		// Ids already present are ignored, so a sprite born twice keeps its first display object.
		if (m_sprite_dic.ContainsKey(_cs.GetID()))
			return;
		AddSprite(new ClientSprite(_cs));
	}
	/// <summary>
	/// The sprite is hidden and unregistered from the page, but it stays in the list and
	/// dictionary, so GetSprite still finds it and Update still ticks it.
	/// </summary>
	public override void DisApear(int _id)
	{
		ClientSprite cs = GetSprite(_id);
		if (cs == null) return;
		cs.DisApear();
		if (m_sprite_page != null)
			m_sprite_page.UnReg(_id);
	}
	public override void RemoveProp(ClientProp _cp) { m_prop_list.Remove(_cp); }

	/// <summary>
	/// The id is looked up with GetSprite, which returns null for an unknown id, and that null goes
	/// on to the page.
	/// </summary>
	public override void ResetHp(int _id, int _hp) { if (m_sprite_page != null) m_sprite_page.ResetHp(GetSprite(_id), _hp); }
	public override void UpdateHp(int _id, int _attacker_id, int _change, AttackState _as) { if (m_sprite_page != null) m_sprite_page.UpdateHp(GetSprite(_id), _attacker_id, _change, _as); }
	public override void UpdateHpFront(int _id, int _attack, int _change, AttackState _as, bool _skill) { if (m_sprite_page != null) m_sprite_page.UpdateHpFront(GetSprite(_id), _attack, _change, _as, _skill); }
	public override void UpdateMaxHp(int _id, int _max) { if (m_sprite_page != null) m_sprite_page.UpdateMaxHp(GetSprite(_id), _max); }
	public override void UpdateMp(int _id, int _change) { if (m_sprite_page != null) m_sprite_page.UpdateMp(GetSprite(_id), _change); }
	public override void ResetMp(int _id, int _mp) { if (m_sprite_page != null) m_sprite_page.ResetMp(GetSprite(_id), _mp); }

	public override void UpdateBzdxRes(int _res) { }
	public override void UpdateScore(int _left, int _right, int _status, int _gstatus, int _pross) { }
	public override void UseSkill(int _hid, int _id) { }
	public override void DelayTryUseSkill(int _pid, int _id, float _delay) { }
	public override void RefreshSkill(int _skill_id) { }
	public override void OffLine(int _id) { }
	public override void ChangeAreaStatus(int _id, MmArea.Status _status, bool _need_ani)
	{
		// An id with no matching area is ignored.
		if (m_map == null) return;
		R3Area area = m_map.area_list.Find(a => a.id == _id);
		if (area != null)
			area.SyncState(_status);
	}

	/// <summary>
	/// Only the game-over flag is set; the win value is not stored.
	/// </summary>
	public override void SetGameOver(bool _win) { m_game_over = true; }
	public override void OverShow(bool _win) { m_game_over = true; }

	public override void PushFlyObj(ClientFlyObj _obj) { m_fly_list.Add(_obj); }
	public override void RemoveFlyObj(SkillFlyObjInfo _obj)
	{
		// Matches the flying object whose core is this exact SkillFlyObjInfo instance.
		ClientFlyObj fo = m_fly_list.Find(f => f.GetCore() == _obj);
		if (fo != null)
			m_fly_list.Remove(fo);
	}
	public override void RemoveFlyObjByPlayer(int _pid) { }

	public override void OnGUI() { }

	/// <summary>
	/// Hides the sprites only. Release is what destroys them and empties the collections.
	/// </summary>
	public void CloseSelf()
	{
		for (int i = 0; i < m_sprite_list.Count; i++)
			m_sprite_list[i].DisApear();
	}

	/// <summary>
	/// Sprites and props are released before their lists are cleared, and the holder object is
	/// destroyed last.
	/// </summary>
	public void Release()
	{
		for (int i = 0; i < m_sprite_list.Count; i++)
			m_sprite_list[i].Release();
		m_sprite_list.Clear();
		m_sprite_dic.Clear();
		for (int i = 0; i < m_prop_list.Count; i++)
			m_prop_list[i].Release();
		m_prop_list.Clear();
		m_fly_list.Clear();
		if (m_holder != null)
			Object.Destroy(m_holder);
	}
}
