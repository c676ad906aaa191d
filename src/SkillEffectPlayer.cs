/*
 * Groups a skill's effects into clips, works out when each effect starts from its trigger rule,
 * and steps the effects every frame until all of them finish. SkillEffectPlayer builds effects
 * from configuration rows through a factory keyed by effect type, binds each to the caster and
 * target, and wraps them in a SkillEffectClip whose Init sets begin times. Its Update then
 * advances every clip and removes the finished ones once the loop is done. Effects never act on
 * the game directly; they append IAction requests to a list the caller passes in. The subclasses
 * swap the caster's model, play a sound, roll chance-based special effects, or bounce hits between
 * nearby sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// One playing skill instance: its effects, owner and skill data. It reports finished once every
/// effect is done, or once a cancel left nothing that refused.
/// </summary>
public class SkillEffectClip
{
	/// <summary>
	/// Set by Cancle or by Update; once it is true, Update returns at once without stepping any
	/// effect.
	/// </summary>
	private bool m_finish;
	private List<SkillEffect> m_effect_list = new List<SkillEffect>();
	/// <summary>
	/// Null for clips made by PlayEffect, so IsSpriteSkill is false for them and the run-animation
	/// lock actions are never queued.
	/// </summary>
	private JDNSkillSub m_current_skill;
	private CoreSprite m_current_owner;
	private int m_skill_id;

	public SkillEffectClip(int _skill_id, JDNSkillSub _skill, CoreSprite _self)
	{
		this.m_skill_id = _skill_id;
		this.m_current_skill = _skill;
		this.m_current_owner = _self;
	}

	public void Add(SkillEffect _se)
	{
		this.m_effect_list.Add(_se);
	}

	/// <summary>
	/// Call only after all Add calls, because an effect's begin time can depend on other effects in
	/// the list, found by their index.
	/// </summary>
	public void Init(List<IAction> _list)
	{
		for (int i = 0; i < this.m_effect_list.Count; i++)
		{
			SkillEffect skillEffect = this.m_effect_list[i];
			// For example, a TIME effect with a = 500 begins at 0.5 s, and a FOLLOW effect whose a
			// names it begins when it ends, at 0.5 s plus its cost time.
			skillEffect.SetBeginTime(this.DeepGetBeginTime(skillEffect, this.m_effect_list));
		}
		// When b_m is 1, a lock action is queued here and the matching unlock is queued when
		// Update first finds every effect finished.
		if (_list != null && this.m_current_skill != null && this.m_current_skill.b_m == 1)
		{
			RaSwitchRunAniLock item = new RaSwitchRunAniLock(this.m_current_owner.GetID(), true);
			_list.Add(item);
		}
	}

	public bool IsSpriteSkill(CoreSprite _cs)
	{
		return this.m_current_skill != null && this.m_current_owner == _cs;
	}

	/// <summary>
	/// Cancels every effect that allows it, or all of them when _force is set, and removes those
	/// effects from the list. The clip is marked finished only if no effect refused, so refusing
	/// effects keep running. A RaCancelSkill action is always queued, even when nothing was
	/// cancelled.
	/// </summary>
	public void Cancle(List<IAction> _list, bool _force)
	{
		bool allCancelled = true;
		// Cancelled effects are removed after the loop so that the index loop over m_effect_list
		// is not disturbed.
		List<SkillEffect> cancelledList = new List<SkillEffect>();
		for (int i = 0; i < this.m_effect_list.Count; i++)
		{
			if (!this.m_effect_list[i].CanCancel() && !_force)
			{
				allCancelled = false;
			}
			else
			{
				this.m_effect_list[i].Cancel(_list);
				cancelledList.Add(this.m_effect_list[i]);
			}
		}
		this.m_finish = allCancelled;
		for (int j = 0; j < cancelledList.Count; j++)
		{
			this.m_effect_list.Remove(cancelledList[j]);
		}
		RaCancelSkill item = new RaCancelSkill(this.m_current_owner.GetID(), this.m_skill_id);
		_list.Add(item);
	}

	/// <summary>
	/// Every effect is stepped each frame, even ones already done, and the clip counts as finished
	/// only when all Update calls return true in the same frame. An empty clip finishes on its
	/// first Update.
	/// </summary>
	public bool Update(float _dtime, List<IAction> _list)
	{
		if (this.m_finish)
		{
			return true;
		}
		bool allDone = true;
		for (int i = 0; i < this.m_effect_list.Count; i++)
		{
			if (!this.m_effect_list[i].Update(_dtime, _list))
			{
				allDone = false;
			}
		}
		// m_finish is false at this point, so this branch runs only when every effect reported
		// done, which queues the unlock and sets finished exactly once.
		if (allDone != this.m_finish)
		{
			if (this.m_current_skill != null && this.m_current_skill.b_m == 1)
			{
				RaSwitchRunAniLock item = new RaSwitchRunAniLock(this.m_current_owner.GetID(), false);
				_list.Add(item);
			}
			this.m_finish = true;
		}
		return this.m_finish;
	}

	/// <summary>
	/// End time is the effect's own cost time plus, for TIME, its delay a in milliseconds; for
	/// FOLLOW, the end of effect a; for the parent types, the begin of effect a. Example: TIME with
	/// a = 300 and a cost of 0.2 s ends at 0.5 s.
	/// </summary>
	private float DeepGetEndTime(SkillEffect _se, List<SkillEffect> _list)
	{
		SkillEffectTakeType type = (SkillEffectTakeType)_se.GetRawInfo().t;
		switch (type)
		{
		case SkillEffectTakeType.TIME:
			return _se.GetCostTime() + (float)_se.GetRawInfo().a * 0.001f;
		case SkillEffectTakeType.FOLLOW:
		{
			int a = _se.GetRawInfo().a;
			SkillEffect skillEffect = null;
			for (int i = 0; i < _list.Count; i++)
			{
				// If several effects carry index a, the last match wins. a must name an effect in
				// the list, since a null result is passed into the recursive call, which reads its
				// raw info. Follow chains must not form a loop, or the recursion never ends.
				if (_list[i].GetIndex() == a)
				{
					skillEffect = _list[i];
				}
			}
			return _se.GetCostTime() + this.DeepGetEndTime(skillEffect, _list);
		}
		case SkillEffectTakeType.PARENT_NORMAL:
		case SkillEffectTakeType.PARENT_LOOP:
		{
			int a = _se.GetRawInfo().a;
			SkillEffect skillEffect = null;
			for (int i = 0; i < _list.Count; i++)
			{
				if (_list[i].GetIndex() == a)
				{
					skillEffect = _list[i];
				}
			}
			return _se.GetCostTime() + this.DeepGetBeginTime(skillEffect, _list);
		}
		default:
			return _se.GetCostTime();
		}
	}

	/// <summary>
	/// TIME begins after a milliseconds, FOLLOW begins when effect a ends, the parent types begin
	/// with effect a, and every other take type begins at 0.
	/// </summary>
	private float DeepGetBeginTime(SkillEffect _se, List<SkillEffect> _list)
	{
		SkillEffectTakeType type = (SkillEffectTakeType)_se.GetRawInfo().t;
		switch (type)
		{
		case SkillEffectTakeType.TIME:
			return (float)_se.GetRawInfo().a * 0.001f;
		case SkillEffectTakeType.FOLLOW:
		{
			int a = _se.GetRawInfo().a;
			SkillEffect skillEffect = null;
			for (int i = 0; i < _list.Count; i++)
			{
				if (_list[i].GetIndex() == a)
				{
					skillEffect = _list[i];
				}
			}
			return this.DeepGetEndTime(skillEffect, _list);
		}
		case SkillEffectTakeType.PARENT_NORMAL:
		case SkillEffectTakeType.PARENT_LOOP:
		{
			int a = _se.GetRawInfo().a;
			SkillEffect skillEffect = null;
			for (int i = 0; i < _list.Count; i++)
			{
				if (_list[i].GetIndex() == a)
				{
					skillEffect = _list[i];
				}
			}
			// Unlike FOLLOW, a missing parent falls back to the begin time the effect already
			// holds instead of recursing on null.
			if (skillEffect != null)
			{
				return this.DeepGetBeginTime(skillEffect, _list);
			}
			return _se.GetBeginTime();
		}
		default:
			return 0f;
		}
	}
}
public class SkillEffectPlayer
{
	/// <summary>
	/// Timeline layout values: a bar is at least 70 wide, one second spans 200 units, and bars
	/// start after a 180-unit header.
	/// </summary>
	public const float mc_min_unit = 70f;
	public const float mc_time_lenght_offset = 200f;
	public const float mc_head_width = 180f;
	private List<SkillEffectUnit> m_ui_list = new List<SkillEffectUnit>();
	private List<SkillEffectClip> m_clip_list = new List<SkillEffectClip>();

	/// <summary>
	/// Reused every frame and cleared after each removal pass.
	/// </summary>
	private List<SkillEffectClip> m_remove_list = new List<SkillEffectClip>();

	/// <summary>
	/// Returns null when e is 0 or when the mapped type has no case; the Play methods skip null
	/// results.
	/// </summary>
	public static SkillEffect BuildSkillEffect(SkillEffectInfo _info, int _lv)
	{
		if (_info.e == 0)
		{
			return null;
		}
		// R3SkillUtiliy maps the effect id to a type, and each subclass constructor then loads its
		// own data row by the same id.
		switch (R3SkillUtiliy.GetSkillEffectTypeById(_info.e))
		{
		case NSkillEffectType.ANI:
			return new SkillEffectAnimation(_info, _lv);
		case NSkillEffectType.SE:
			return new SkillEffectSound(_info, _lv);
		case NSkillEffectType.FX:
			return new SkillEffectFx(_info, _lv);
		case NSkillEffectType.DAMAGE:
			return new SkillEffectDamage(_info, _lv);
		case NSkillEffectType.FLY:
			return new SkillEffectFly(_info, _lv);
		case NSkillEffectType.MOVE:
			return new SkillEffectMove(_info, _lv);
		case NSkillEffectType.SPEC:
			return new SkillEffectSpe(_info, _lv);
		case NSkillEffectType.TANSHE:
			return new SkillEffectTs(_info, _lv);
		case NSkillEffectType.GROUND:
			return new SkillEffectGround(_info, _lv);
		case NSkillEffectType.OTHER:
			return new SkillEffectOther(_info, _lv);
		case NSkillEffectType.CALL:
			return new SkillEffectCall(_info, _lv);
		case NSkillEffectType.SAIYA:
			return new SkillEffectSaiya(_info, _lv);
		}
		return null;
	}

	/// <summary>
	/// Builds from a bare effect id by filling a fresh info row with only e and a take type t of 0.
	/// </summary>
	public static SkillEffect BuildSkillEffect(int _effect_id, int _lv)
	{
		return SkillEffectPlayer.BuildSkillEffect(new SkillEffectInfo
		{
			e = _effect_id,
			t = 0
		}, _lv);
	}

	/// <summary>
	/// Wraps an already built effect in its own clip without skill data, so Cancel never reaches
	/// it. A null effect gives an empty clip that finishes on the next Update.
	/// </summary>
	public void PlayEffect(int _skill_id, SkillEffect _se, CoreSprite _self, List<IAction> _alist)
	{
		SkillEffectClip skillEffectClip = new SkillEffectClip(_skill_id, null, _self);
		if (_se != null)
		{
			skillEffectClip.Add(_se);
		}
		skillEffectClip.Init(_alist);
		this.m_clip_list.Add(skillEffectClip);
	}

	public void PlayEffect(CoreEngine _core, int _skill_id, int _effect_id, int _lv, CoreSprite _go, CoreSprite _target, List<IAction> _alist)
	{
		// The caster's position and facing are recorded once here and shared by the effects bound
		// below.
		SkillShareData skillShareData = new SkillShareData();
		skillShareData.lv = _lv;
		skillShareData.OrnPos = _go.GetPos();
		skillShareData.OrnDir = _go.GetFowrad();
		skillShareData.skill_id = _skill_id;
		SkillEffectClip skillEffectClip = new SkillEffectClip(_skill_id, null, _go);
		SkillEffect skillEffect = SkillEffectPlayer.BuildSkillEffect(_effect_id, _lv);
		if (skillEffect != null)
		{
			skillEffect.BoundInfo(_core, _skill_id, _go, _target, _target, skillShareData);
			skillEffectClip.Add(skillEffect);
		}
		skillEffectClip.Init(_alist);
		this.m_clip_list.Add(skillEffectClip);
	}

	/// <summary>
	/// Each slot owns 20 consecutive rows of s_e_c, so slot 2 uses rows 40 to 59, and rows past the
	/// end of the list are skipped. SetIndex stores the row number so that FOLLOW and parent
	/// references can find the effect in Init.
	/// </summary>
	public void Play(CoreEngine _core, int _skill_id, JDNSkillSub _skill, int _slot, int _lv, CoreSprite _go, CoreSprite _target, List<IAction> _alist)
	{
		SkillShareData skillShareData = new SkillShareData();
		skillShareData.skill_id = _skill_id;
		skillShareData.lv = _lv;
		skillShareData.skill_data = _skill;
		skillShareData.OrnPos = _go.GetPos();
		skillShareData.OrnDir = _go.GetFowrad();
		List<SkillEffectInfo> s_e_c = _skill.s_e_c;
		if (_skill_id == 80000 && Single<GuideCenter>.Instance.IsInAwakeGuide)
		{
			_slot = 0;
		}
		if (_skill_id == 81737)
		{
			Debug.Log(string.Empty);
		}
		SkillEffectClip skillEffectClip = new SkillEffectClip(_skill_id, _skill, _go);
		for (int i = _slot * 20; i < (_slot + 1) * 20; i++)
		{
			if (s_e_c.Count > i)
			{
				SkillEffect skillEffect = SkillEffectPlayer.BuildSkillEffect(s_e_c[i], _lv);
				if (skillEffect != null)
				{
					skillEffect.BoundInfo(_core, _skill_id, _go, _target, _target, skillShareData);
					skillEffect.SetIndex(i);
					skillEffectClip.Add(skillEffect);
				}
			}
		}
		skillEffectClip.Init(_alist);
		this.m_clip_list.Add(skillEffectClip);
	}

	/// <summary>
	/// Builds effects the same way as the other Play, always at level 1, then places one timeline
	/// unit for each built effect and sizes _back to cover all of them.
	/// </summary>
	public void Play(CoreEngine _core, int _skill_id, JDNSkillSub _skill, int _slot, List<SkillEffectUnit> _ui_list, CoreSprite _go, CoreSprite _target, List<IAction> _alist, UISprite _back)
	{
		SkillShareData skillShareData = new SkillShareData();
		skillShareData.skill_id = _skill_id;
		skillShareData.lv = 1;
		skillShareData.skill_data = _skill;
		skillShareData.OrnPos = _go.GetPos();
		skillShareData.OrnDir = _go.GetFowrad();
		SkillEffectClip skillEffectClip = new SkillEffectClip(_skill_id, _skill, _go);
		List<SkillEffectInfo> s_e_c = _skill.s_e_c;
		int num = 0;
		int unitIndex = 0;
		List<SkillEffect> effectList = new List<SkillEffect>();
		for (int i = _slot * 20; i < (_slot + 1) * 20; i++)
		{
			if (s_e_c.Count > i)
			{
				SkillEffect skillEffect = SkillEffectPlayer.BuildSkillEffect(s_e_c[i], 1);
				if (skillEffect != null)
				{
					skillEffect.BoundInfo(_core, _skill_id, _go, _target, _target, skillShareData);
					skillEffect.SetIndex(i);
					skillEffectClip.Add(skillEffect);
					effectList.Add(skillEffect);
					// Units are taken from _ui_list in order, one per built effect, so _ui_list
					// needs at least as many entries as there are effects. The layout loop below
					// is bounded by this call's effects through j < effectList.Count.
					this.m_ui_list.Add(_ui_list[unitIndex]);
					unitIndex++;
				}
			}
			num++;
		}
		skillEffectClip.Init(_alist);
		this.m_clip_list.Add(skillEffectClip);
		// rightEdge tracks the right edge, starting at the header width, and totalHeight grows by 30
		// for each placed row.
		float rightEdge = mc_head_width;
		float totalHeight = 0f;
		for (int j = 0; j < this.m_ui_list.Count; j++)
		{
			if (j < effectList.Count)
			{
				SkillEffect skillEffect = effectList[j];
				if (skillEffect != null)
				{
					_ui_list[j].gameObject.SetActive(true);
					// Bar width is cost time times 200, at least 70; a cost of 0.2 s gives 40,
					// which is raised to 70.
					float barWidth = skillEffect.GetCostTime() * mc_time_lenght_offset;
					barWidth = Mathf.Max(mc_min_unit, barWidth);
					_ui_list[j].SetInfo(R3SkillUtiliy.GetSkillEffectInfoById(skillEffect.GetRawInfo().e), barWidth, (int)(skillEffect.GetBeginTime() * 1000f));
					// x = begin time × 200 + 180, so an effect that begins at 0.5 s starts at 280
					// and, 70 wide, reaches 350.
					float barX = skillEffect.GetBeginTime() * mc_time_lenght_offset + mc_head_width;
					_ui_list[j].SetPos(new Vector3(barX, 0f, 0f));
					if (barX + barWidth > rightEdge)
					{
						rightEdge = barX + barWidth;
					}
					totalHeight += 30f;
				}
			}
		}
		// The background is 3 wider than the rightmost bar end and 10 taller than the rows; three
		// placed effects give a height of 100.
		_back.width = (int) rightEdge + 3;
		_back.height = (int) totalHeight + 10;
	}

	/// <summary>
	/// Reaches only clips owned by _cs that carry skill data. Clips it finishes are removed by the
	/// next Update.
	/// </summary>
	public void Cancel(CoreSprite _cs, List<IAction> _list, bool _force)
	{
		for (int i = 0; i < this.m_clip_list.Count; i++)
		{
			if (this.m_clip_list[i].IsSpriteSkill(_cs))
			{
				this.m_clip_list[i].Cancle(_list, _force);
			}
		}
	}

	/// <summary>
	/// Finished clips are collected first and removed after the loop, so the indices stay valid;
	/// removal happens in the same frame.
	/// </summary>
	public void Update(float _dtime, List<IAction> _list)
	{
		for (int i = 0; i < this.m_clip_list.Count; i++)
		{
			if (this.m_clip_list[i].Update(_dtime, _list))
			{
				this.m_remove_list.Add(this.m_clip_list[i]);
			}
		}
		if (this.m_remove_list.Count > 0)
		{
			for (int j = 0; j < this.m_remove_list.Count; j++)
			{
				this.m_clip_list.Remove(this.m_remove_list[j]);
			}
			this.m_remove_list.Clear();
		}
	}
}
/// <summary>
/// Swaps the caster's model for a time, starts the listed sub-effects through the engine, and at
/// expiry restores the recorded model if the caster is alive.
/// </summary>
public class SkillEffectSaiya : SkillEffect
{
	private JDNSkillEffectSaiya m_effect_data;
	/// <summary>
	/// -1 means not counting; Begin sets it to the row's time, converted from milliseconds to
	/// seconds.
	/// </summary>
	private ObscuredFloat m_life = -1f;
	/// <summary>
	/// -1 means no model was recorded, so nothing is restored at expiry.
	/// </summary>
	private ObscuredInt m_model_record = -1;

	public SkillEffectSaiya(SkillEffectInfo _info, int _lv) : base(_info, _lv)
	{
		// The row must exist, since the dictionary indexer throws KeyNotFoundException for a
		// missing id.
		this.m_effect_data = StaticDatar.G.m_NSkillEffectSaiya_dic[_info.e];
	}

	public override void Begin(List<IAction> _list)
	{
		if (this.m_effect_data.model > 0)
		{
			this.m_model_record = this.m_self.GetRawInfo().model_id;
			RaChangeModel item = new RaChangeModel(this.m_self.GetID(), this.m_effect_data.model);
			_list.Add(item);
		}
		for (int i = 0; i < this.m_effect_data.effect.Count; i++)
		{
			int effectId = this.m_effect_data.effect[i];
			if (effectId > 0)
			{
				SkillEffectInfo skillEffectInfo = new SkillEffectInfo();
				skillEffectInfo.e = effectId;
				// Each positive id must map to a known effect type, since the built effect is
				// bound without a null check.
				SkillEffect skillEffect = SkillEffectPlayer.BuildSkillEffect(skillEffectInfo, this.m_lv);
				skillEffect.BoundInfo(this.m_core_engine, this.m_skill_id, this.m_self, this.m_base_target, this.m_current_target, this.m_share_data);
				// Sub-effects go to CoreEngine.TakeEffect instead of being added to this clip.
				this.m_core_engine.TakeEffect(this.m_skill_id, skillEffect, this.m_self, _list);
			}
		}
		// With a time of zero or less, m_life never becomes positive, so LogicUpdate never sets
		// m_finish.
		this.m_life = (float)this.m_effect_data.time * 0.001f;
	}

	public override void LogicUpdate(float _dtime, List<IAction> _list)
	{
		if (this.m_life > 0f)
		{
			this.m_life -= _dtime;
			if (this.m_life <= 0f)
			{
				this.m_life = -1f;
				if (this.m_model_record > 0)
				{
					// The model is restored only when the caster still has hp above 0.
					if (this.m_self.GetHp() > 0)
					{
						RaChangeModel item = new RaChangeModel(this.m_self.GetID(), this.m_model_record);
						_list.Add(item);
					}
				}
				this.m_finish = true;
			}
		}
	}

	public override void BuildCost()
	{
		this.m_cost_time = 0.2f;
	}

	public override float GetProgress()
	{
		// For example, m_life 0.1 with cost 0.2 gives 1 − 0.1 / 0.2 = 0.5.
		return Mathf.Clamp01(1f - (float)this.m_life / (float)this.m_cost_time);
	}
}
/// <summary>
/// Queues one RaPlaySound at the recorded origin and finishes inside Begin. A missing data row
/// marks the effect finished in the constructor, so Begin does nothing.
/// </summary>
public class SkillEffectSound : SkillEffect
{
	private JDNSkillEffectSe m_effect_data;
	private ObscuredFloat m_life = -1f;

	public SkillEffectSound(SkillEffectInfo _info, int _lv) : base(_info, _lv)
	{
		if (StaticDatar.G.m_NSkillEffectSe_dic.ContainsKey(_info.e))
		{
			this.m_effect_data = StaticDatar.G.m_NSkillEffectSe_dic[_info.e];
		}
		else
		{
			this.m_finish = true;
		}
	}

	public override void Begin(List<IAction> _list)
	{
		if (this.m_finish)
		{
			return;
		}
		// An empty file name finishes the effect without queuing any sound.
		if (!string.IsNullOrEmpty(this.m_effect_data.file_name))
		{
			RaPlaySound item = new RaPlaySound(this.m_effect_data.file_name, this.m_effect_data.delay, this.m_share_data.OrnPos);
			_list.Add(item);
		}
		this.m_life = 0f;
		this.m_finish = true;
	}

	public override void LogicUpdate(float _dtime, List<IAction> _list)
	{
	}

	public override void BuildCost()
	{
		this.m_cost_time = 0.2f;
		this.m_life = this.m_cost_time;
	}

	public override float GetProgress()
	{
		return 1f - (float)this.m_life / (float)this.m_cost_time;
	}
}
/// <summary>
/// Applies a chance-based special effect to every target chosen by target_info: on a successful
/// roll it plays a hit effect and then runs special logic or pushes a buffer.
/// </summary>
public class SkillEffectSpe : SkillEffect
{
	private JDNSkillEffectSpe m_effect_data;
	private ObscuredFloat m_life = -1f;

	public SkillEffectSpe(SkillEffectInfo _info, int _lv) : base(_info, _lv)
	{
		this.m_effect_data = StaticDatar.G.m_NSkillEffectSpe_dic[_info.e];
	}

	public override void Begin(List<IAction> _list)
	{
		// The effect stays alive for its cost time, counted down in LogicUpdate, after all targets
		// were handled at once here.
		this.m_life = this.GetCostTime();
		List<CoreSprite> targetList = R3SkillDef.SelectTargetList(this.m_core_engine, this.m_self, this.m_base_target, this.m_current_target, this.m_effect_data.target_info, this.m_share_data);
		for (int i = 0; i < targetList.Count; i++)
		{
			this.LogicTakeOne(this.m_core_engine, targetList[i], _list);
		}
	}

	public override void LogicUpdate(float _dtime, List<IAction> _list)
	{
		if (this.m_life > 0f)
		{
			this.m_life -= _dtime;
			if (this.m_life <= 0f)
			{
				this.m_life = -1f;
				this.m_finish = true;
			}
		}
	}

	public override void BuildCost()
	{
		this.m_cost_time = 0.2f;
	}

	private void LogicTakeOne(CoreEngine _core_engine, CoreSprite _target, List<IAction> _list)
	{
		if (_target == null)
		{
			return;
		}
		int roll = DRandomer.Single().Range(0, 101);
		// The roll must be below rate; with rate 30, rolls 0 to 29 succeed.
		if (roll < this.m_effect_data.rate)
		{
			// The hit effect is skipped when CheckRecentFx already reports take_fx for this
			// target.
			if (this.m_effect_data.take_fx > 0 && !_target.CheckRecentFx(this.m_effect_data.take_fx))
			{
				int target_id = _target.GetID();
				int fxGId = Single<FightState>.Instance.GetFxGId();
				int self_id = this.m_self.GetID();
				int skill_id = this.m_skill_id;
				// This reads the whole fx data row keyed by take_fx, so that key must exist in the
				// fx dictionary.
				var fx_data = StaticDatar.G.m_NSkillEffectFx_dic[this.m_effect_data.take_fx];
				RaPlayFxByHero item = new RaPlayFxByHero(target_id, fxGId, fx_data, self_id, skill_id, Vector3.zero);
				_list.Add(item);
			}
			// A buffer type of Invalid runs DoSpecLogic; any other type pushes a buffer keyed by
			// this row's id.
			BufferTypeDef is_buffer = (BufferTypeDef)this.m_effect_data.is_buffer;
			if (is_buffer == BufferTypeDef.BufferTypeDef_Invalid)
			{
				R3SkillDef.DoSpecLogic(false,
					_core_engine, this.m_self, 
					_target, this.m_effect_data, true, _list, -1, -1, -1);
			}
			else if (_target != null)
			{
				R3SkillDef.DoPushBuffer(false, _target.GetID(), this.m_self.GetID(), 
					this.m_effect_data.id, this.m_skill_id, 
					_core_engine, _list);
			}
		}
	}

	public override float GetProgress()
	{
		return Mathf.Clamp01(1f - (float)this.m_life / (float)this.m_cost_time);
	}
}
/// <summary>
/// Bounces hits between sprites. Begin hits the current target and picks the first wave of next
/// targets near it. Each pending bounce counts down its flight time, hits its target on arrival,
/// and starts a new wave from there while bounces remain.
/// </summary>
public class SkillEffectTs : SkillEffect
{
	public enum TargetType
	{
		ALL,
		TEAMMATE,
		ENEMY
	}

	public class SkillEffectTsInfo
	{
		public CoreSprite target;

		public CoreSprite sender;

		/// <summary>
		/// Seconds until the bounce arrives; set to -1 once it has arrived.
		/// </summary>
		public float fly_tick;

		/// <summary>
		/// Bounces still remaining for this branch; lowered by one on arrival.
		/// </summary>
		public int next_num;
	}

	public class SkillEffectTsWave
	{
		public List<SkillEffectTs.SkillEffectTsInfo> ts_list = new List<SkillEffectTs.SkillEffectTsInfo>();
	}

	private JDNSkillEffectTs m_effect_data;
	private SkillEffectTs.TargetType m_target_type;
	private List<SkillEffectTs.SkillEffectTsWave> m_wave_list = new List<SkillEffectTs.SkillEffectTsWave>();
	/// <summary>
	/// Every sprite hit so far; when chongfu is 0 these sprites are excluded from later picks.
	/// </summary>
	private List<CoreSprite> m_hurted_list = new List<CoreSprite>();

	public SkillEffectTs(SkillEffectInfo _info, int _lv) : base(_info, _lv)
	{
		this.m_effect_data = StaticDatar.G.m_NSkillEffectTs_dic[_info.e];
		this.m_target_type = (SkillEffectTs.TargetType)this.m_effect_data.target;
	}

	public override void Begin(List<IAction> _list)
	{
		this.TsOne(this.m_current_target, _list);
		// An empty first wave finishes the effect right after the initial hit.
		SkillEffectTs.SkillEffectTsWave skillEffectTsWave = this.BuildNext(this.m_effect_data.num, this.m_current_target, _list);
		if (skillEffectTsWave == null || skillEffectTsWave.ts_list.Count <= 0)
		{
			this.m_finish = true;
		}
		else
		{
			this.m_wave_list.Add(skillEffectTsWave);
		}
	}

	private SkillEffectTs.SkillEffectTsWave BuildNext(int _num, CoreSprite _sender, List<IAction> _list)
	{
		SkillEffectTs.SkillEffectTsWave skillEffectTsWave = new SkillEffectTs.SkillEffectTsWave();
		// Targets chosen in this wave, so the split branches never pick the same sprite twice.
		List<CoreSprite> chosenList = new List<CoreSprite>();
		// Runs fenlie rounds, and each round picks one random sprite from the living candidates
		// near the sender.
		for (int i = 0; i < this.m_effect_data.fenlie; i++)
		{
			List<CoreSprite> candidateList = new List<CoreSprite>();
			for (int j = 0; j < this.m_core_engine.GetSpriteList().Count; j++)
			{
				CoreSprite coreSprite = this.m_core_engine.GetSpriteList()[j];
				if (coreSprite.GetHp() > 0 && coreSprite != _sender)
				{
					if (this.m_effect_data.chongfu == 0 && this.m_hurted_list.Contains(coreSprite))
					{
						continue;
					}
					if (!chosenList.Contains(coreSprite))
					{
						// area is in hundredths of a unit, so an area of 500 gives a radius of 5.
						if (Vector3.Distance(coreSprite.GetPos(), _sender.GetPos()) <= (float)this.m_effect_data.area * 0.01f)
						{
							// Teammates qualify unless the target type is ENEMY, and other teams
							// qualify unless it is TEAMMATE, so ALL takes both.
							if (coreSprite.GetTeam() == this.m_self.GetTeam())
							{
								if (this.m_target_type != SkillEffectTs.TargetType.ENEMY)
								{
									candidateList.Add(coreSprite);
								}
							}
							else if (this.m_target_type != SkillEffectTs.TargetType.TEAMMATE)
							{
								candidateList.Add(coreSprite);
							}
						}
					}
				}
			}
			if (candidateList.Count > 0)
			{
				int index = DRandomer.Single().Range(0, candidateList.Count);
				SkillEffectTs.SkillEffectTsInfo skillEffectTsInfo = new SkillEffectTs.SkillEffectTsInfo();
				skillEffectTsInfo.next_num = _num;
				skillEffectTsInfo.target = candidateList[index];
				skillEffectTsInfo.sender = _sender;
				// Flight time = distance / (speed × 0.01); a distance of 4 at speed 800 gives 4 /
				// 8 = 0.5 s.
				skillEffectTsInfo.fly_tick = Vector3.Distance(skillEffectTsInfo.target.GetPos(), _sender.GetPos()) / ((float)this.m_effect_data.speed * 0.01f);
				if (this.m_effect_data.fx_id > 0)
				{
					int fxGId = Single<FightState>.Instance.GetFxGId();
					int sender_id = _sender.GetID();
					int target_id = skillEffectTsInfo.target.GetID();
					int fx_id = this.m_effect_data.fx_id;
					Vector3 pos = skillEffectTsInfo.sender.GetPos();
					Vector3 center = skillEffectTsInfo.target.GetCenter();
					float flyTick = skillEffectTsInfo.fly_tick;
					// The flying visual runs from the sender's position to the target's center
					// over the same flight time.
					RaFlyFx item = new RaFlyFx(fxGId, fx_id, sender_id, target_id, pos, center, flyTick);
					_list.Add(item);
				}
				skillEffectTsWave.ts_list.Add(skillEffectTsInfo);
				chosenList.Add(skillEffectTsInfo.target);
			}
		}
		return skillEffectTsWave;
	}

	/// <summary>
	/// Applies the team or enemy list of effect ids to _cs through base.TakeEffect, depending on
	/// _cs's team, then records _cs as hit.
	/// </summary>
	private void TsOne(CoreSprite _cs, List<IAction> _list)
	{
		int i;
		if (_cs.GetTeam() == this.m_self.GetTeam())
		{
			for (i = 0; i < this.m_effect_data.hit_team_effect.Count; i++)
			{
				int id = this.m_effect_data.hit_team_effect[i];
				base.TakeEffect(id, _cs, _list, this.m_share_data);
			}
		}
		else
		{
			for (i = 0; i < this.m_effect_data.hit_emey_effect.Count; i++)
			{
				int id = this.m_effect_data.hit_emey_effect[i];
				base.TakeEffect(id, _cs, _list, this.m_share_data);
			}
		}
		this.m_hurted_list.Add(_cs);
	}

	/// <summary>
	/// Waves added during this loop are visited in the same call, because the loop reads the count
	/// again each time.
	/// </summary>
	public override void LogicUpdate(float _dtime, List<IAction> _list)
	{
		bool allArrived = true;
		for (int i = 0; i < this.m_wave_list.Count; i++)
		{
			for (int j = 0; j < this.m_wave_list[i].ts_list.Count; j++)
			{
				SkillEffectTs.SkillEffectTsInfo skillEffectTsInfo = this.m_wave_list[i].ts_list[j];
				if (skillEffectTsInfo.fly_tick > 0f)
				{
					skillEffectTsInfo.fly_tick -= _dtime;
					if (skillEffectTsInfo.fly_tick > 0f)
					{
						allArrived = false;
					}
					if (skillEffectTsInfo.fly_tick <= 0f)
					{
						skillEffectTsInfo.fly_tick = -1f;
						// With num 3 the chain runs 3 → 2 → 1 → 0, so three bounces follow the
						// initial hit unless no target is found.
						skillEffectTsInfo.next_num--;
						this.TsOne(skillEffectTsInfo.target, _list);
						if (skillEffectTsInfo.next_num > 0)
						{
							SkillEffectTs.SkillEffectTsWave skillEffectTsWave = this.BuildNext(skillEffectTsInfo.next_num, skillEffectTsInfo.target, _list);
							if (skillEffectTsWave != null)
							{
								if (skillEffectTsWave.ts_list.Count > 0)
								{
									this.m_wave_list.Add(skillEffectTsWave);
									continue;
								}
							}
							// With no new targets in range, this branch ends with nothing
							// remaining.
							skillEffectTsInfo.next_num = 0;
						}
					}
				}
			}
		}
		if (allArrived)
		{
			this.m_finish = true;
		}
	}

	public override void BuildCost()
	{
		this.m_cost_time = 0.2f;
	}

	private void LogicTakeOne(CoreEngine _core_engine, CoreSprite _target, List<IAction> _list)
	{
	}

	public override float GetProgress()
	{
		// Always reports complete.
		return 1f;
	}
}
