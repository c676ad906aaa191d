/*
 * Static skill helpers that turn table-driven skill data into positions, hit tests, target lists
 * and applied effects. For area target types, SelectTargetList calls the sprite AreaFit overload.
 * That overload asks GetCenter for a base point, shifts it by the attacker's facing, and runs the
 * shape test in the center-based AreaFit. DoPushBuffer and DoSpecLogic use FightState to decide
 * whether to apply an effect locally, broadcast it first as master, or skip it, and pass the work
 * to their Real counterparts. AttackAreaCheck and SearchAreaCheck work on client sprites and use
 * TargetFilter to pick the nearest allowed target. Table distances are scaled by .01f and most
 * ratios by .0001f.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is static, so there is no per-instance state; ColidePos and OutPos are the only
/// values shared across calls.
/// </summary>
public class R3SkillDef
{
    /// <summary>
    /// GetCenter returns this for BB_COLIDER. Nothing in this class assigns it, so it holds
    /// whatever was last written from outside before the skill is resolved.
    /// </summary>
    public static Vector3 ColidePos;
    /// <summary>
    /// GetCenter returns this for BB_OUT. Like ColidePos, it is only read here, never written.
    /// </summary>
    public static Vector3 OutPos;
	/// <summary>
	/// Picks the area center for a sprite target from the point type in area_arg[0]; any value not
	/// listed falls back to the attacker position. Only the branch taken reads its argument, so
	/// _base_target or _jichen is never touched when its point type is not selected.
	/// </summary>
	public static Vector3 GetCenter(CoreSprite _attacker, CoreSprite _base_target, CoreSprite _jichen, SkillTargetInfo _tinfo, SkillShareData _share_data)
	{
		// area_arg[0] is read as a point type here, while AreaFit reads area_arg[1] and
		// area_arg[2] as sizes, so one table array carries both meanings.
		switch ( (SkillPointType)_tinfo.area_arg[0]  ) 
		{
            case SkillPointType.SELF:
                return _attacker.GetPos();
            case SkillPointType.TAGERT:
                return _base_target.GetPos();
            case SkillPointType.FIRST_HIT_POS:
                return _share_data.FirstHitPos;
            case SkillPointType.BB_COLIDER:
                return ColidePos;
            case SkillPointType.BB_OUT:
                return OutPos;
            case SkillPointType.JI_CHENG:
                return _jichen.GetPos();
		}
		return _attacker.GetPos();
	}
    /// <summary>
    /// Same point choice as the sprite overload, except that TAGERT reads the position of a
    /// CoreProp. Keep the two switches in step when adding a point type.
    /// </summary>
    public static Vector3 GetCenter(CoreSprite _attacker, CoreProp _target, CoreSprite _jichen, SkillTargetInfo _tinfo, SkillShareData _share_data)
    {
        switch ((SkillPointType)_tinfo.area_arg[0])
        {
            case SkillPointType.SELF:
                return _attacker.GetPos();
            case SkillPointType.TAGERT:
                return _target.GetPos();
            case SkillPointType.FIRST_HIT_POS:
                return _share_data.FirstHitPos;
            case SkillPointType.BB_COLIDER:
                return ColidePos;
            case SkillPointType.BB_OUT:
                return OutPos;
            case SkillPointType.JI_CHENG:
                return _jichen.GetPos();
        }
        return _attacker.GetPos();
    }
	/// <summary>
	/// Tests whether _target lies in the skill area around _center. The area_arg sizes are in
	/// hundredths, so 300 means 3.0 units, and most shapes add the target radius to the reach.
	/// POINT falls through to the final false, while an area type with no case returns true.
	/// </summary>
	public static bool AreaFit(CoreSprite _attacker, Vector3 _center, CoreSprite _target, SkillTargetInfo _tinfo, SkillShareData _share_data)
	{
		switch ( (SkillAreaType)_tinfo.area  ) 
		{
		case SkillAreaType.POINT:
			break;
		case SkillAreaType.JUXING:
            {
                Vector3 targetPos = _target.GetPos();

                // Builds the attacker's pose, its position plus a rotation looking along OrnDir,
                // then inverts it. This puts both points in a frame where local z runs along the
                // skill direction and x runs sideways.
                Matrix4x4 matrix = new Matrix4x4();
                Vector3 dir = _share_data.OrnDir;
                matrix.SetTRS(_attacker.GetPos(), Quaternion.LookRotation(_share_data.OrnDir), Vector3.one);
                matrix = matrix.inverse;


                // Both points must be in the same local frame before the 2D test, which drops y
                // and compares only x and z.
                targetPos = matrix.MultiplyPoint(targetPos);
                _center = matrix.MultiplyPoint(_center);
                // area_arg[1] and area_arg[2] are full lengths in hundredths and are halved in the
                // call below. For 400 and 200, the test gets half sizes 2 (x, sideways) and 1 (z,
                // forward) around the local center, plus the target radius as the last argument.
                float shang = _tinfo.area_arg[1] * .01f;
                float xia = _tinfo.area_arg[2] * .01f;
                return GeometryMath.gm_round_rect_test2d(new Vector2(_center.x, _center.z), new Vector2(shang * .5f, xia * .5f), new Vector2(targetPos.x, targetPos.z), _target.GetRadius());
            }
		case SkillAreaType.SHANXING:
			// Delegates to ClientHelper.InShanXing with the center, OrnDir, a reach of area_arg[1]
			// in hundredths plus the target radius, and area_arg[2] passed unscaled.
			if( ClientHelper.InShanXing( _center,_share_data.OrnDir, _tinfo.area_arg[1]*.01f+_target.GetRadius(), _tinfo.area_arg[2], _target.GetPos() ) == true )
			{
				return true;	
			}
			break;
		case SkillAreaType.YUANXING:
			{
				Vector3 temp_target_pos = _target.GetPos();
				// Flattens the target onto the center's height so only horizontal distance counts.
				// For example, with center (0,0,0), target (3,5,4), radius 0.5 and area_arg[1] of
				// 500, the distance is 5, which is at most 5.5, so it hits.
				temp_target_pos.y = _center.y;
				if( Vector3.Distance( _center,temp_target_pos) <= _tinfo.area_arg[1]*.01f+_target.GetRadius() )
					return true;
			}
			break;
		case SkillAreaType.HUANXING:
			{
				Vector3 temp_target_pos = _target.GetPos();
				temp_target_pos.y = _center.y;
				// Hits when the flat distance is at least the inner edge area_arg[1] and at most
				// inner plus width area_arg[2]; the target radius is added to the outer edge only.
				// With 200 and 300 and radius 0.5, distances from 2.0 to 5.5 pass.
				float temp_dis = Vector3.Distance( _center,temp_target_pos);
				if( temp_dis >= _tinfo.area_arg[1]*.01f && temp_dis <= (_tinfo.area_arg[1]+_tinfo.area_arg[2])*.01f+_target.GetRadius() )
					return true;
			}
			break;
		default:
			// An area type not handled above accepts every target.
			return true;
		}
		return false;
	}
    /// <summary>
    /// Sprite-target entry used by SelectTargetList. The center comes from GetCenter and is then
    /// moved by origin_offset in hundredths, along the attacker's forward vector for [1] and right
    /// vector for [0]. For example, {100, 200} shifts the center 1 unit right and 2 units forward.
    /// </summary>
    public static bool AreaFit(CoreSprite _attacker, CoreSprite _target, CoreSprite _base_target, CoreSprite _jichen, SkillTargetInfo _tinfo, SkillShareData _share_data)
    {
        Vector3 center = GetCenter(_attacker, _base_target, _jichen, _tinfo, _share_data);
        // The forward and right vectors are read at call time, so the offset turns with the
        // attacker.
        center += (float)_tinfo.origin_offset[1] * _attacker.GetFowrad() * .01f;
        center += (float)_tinfo.origin_offset[0] * _attacker.GetRight() * .01f;
        return AreaFit(_attacker, center, _target, _tinfo, _share_data);
    }
    /// <summary>
    /// The prop test ignores the area data and skill info. A prop hits when it lies within three
    /// times the attacker radius of the attacker; for example, radius 0.5 reaches 1.5 units.
    /// </summary>
    public static bool AreaFit(CoreSprite _attacker, CoreProp _target, SkillTargetInfo _tinfo, SkillShareData _share_data)
    {
        if (Vector3.Distance(_attacker.GetPos(), _target.GetPos()) <= _attacker.GetRadius() * 3)
            return true;
        return false;
    }
	/// <summary>
	/// Collects BLOCK and STATIC_BLOCK props with hp above zero that pass the prop AreaFit. Other
	/// prop types are skipped without a test, and the list is empty when none qualify.
	/// </summary>
	public static List<CoreProp> SelectPropList(CoreEngine _core_engine, CoreSprite _self, SkillTargetInfo _tinfo, SkillShareData _share_data)
    {
        List<CoreProp> plist = new List<CoreProp>();
        for (int i = 0; i < _core_engine.GetPropList().Count; i++)
        {
            CoreProp prop = _core_engine.GetPropList()[i];
            switch (prop.GetMmProp().PropType)
            {
                case CorePropType.BLOCK:
                case CorePropType.STATIC_BLOCK:
                    if (prop.GetHp() > 0 && AreaFit(_self ,prop, _tinfo, _share_data))
                    {
                        plist.Add(prop);
                    }
                    break;
            }
        }
		return plist;
	}
	/// <summary>
	/// Builds the sprites a skill step affects, chosen by _tinfo.target, and returns an empty list
	/// for target types not handled. The direct cases add the given sprite with no hp, team or area
	/// test, so a null argument goes into the list as null.
	/// </summary>
	public static List<CoreSprite> SelectTargetList(CoreEngine _core_engine, CoreSprite _self, CoreSprite _base_target, CoreSprite _current_target, SkillTargetInfo _tinfo, SkillShareData _share_data)
	{
		List<CoreSprite> plist = new List<CoreSprite>();
		SKillTargetType type = (SKillTargetType)_tinfo.target;
		switch(type)
		{
			// JICHENG adds _current_target itself. The area cases instead pass it on to GetCenter
			// as the _jichen point source.
			case SKillTargetType.JICHENG:
				plist.Add(_current_target);
				break;
			case SKillTargetType.TARGET:
				plist.Add(_base_target);
				break;
		case SKillTargetType.SELF:
			plist.Add(_self);
			break;
			// The area cases scan every sprite in the engine, skip dead ones, filter by team
			// relative to _self, and then run the full area test, which rebuilds the center for
			// each sprite.
			case SKillTargetType.ENEMY_AREA:
			{
				for( int i=0;i<_core_engine.GetSpriteList().Count;i++ )
				{
					CoreSprite spr = _core_engine.GetSpriteList()[i];
					// Dead sprites are skipped before any team or area test.
					if( spr.GetHp() <= 0 )
						continue;
					if(  spr.GetTeam() != _self.GetTeam() && AreaFit(_self, spr, _base_target, _current_target, _tinfo, _share_data) )
					{
						plist.Add(spr);
					}
				}
			}
			break;
			case SKillTargetType.TEAM_AREA:
			{
				for( int i=0;i<_core_engine.GetSpriteList().Count;i++ )
				{
					CoreSprite spr = _core_engine.GetSpriteList()[i];
					if( spr.GetHp() <= 0 )
						continue;
					if( spr.GetTeam() == _self.GetTeam() && AreaFit(_self, spr, _base_target, _current_target, _tinfo, _share_data) )
					{
						plist.Add(spr);
					}
				}
			}
				break;
		// Same as ENEMY_AREA, but the base target is left out even if it stands inside the area.
		case SKillTargetType.ENEMY_WITHOUT_TARGET:
			{
				for( int i=0;i<_core_engine.GetSpriteList().Count;i++ )
				{
					CoreSprite spr = _core_engine.GetSpriteList()[i];
					if( spr.GetHp() <= 0 )
						continue;
					if(  spr.GetTeam() != _self.GetTeam() && spr != _base_target && AreaFit(_self, spr, _base_target, _current_target, _tinfo, _share_data) )
					{
						plist.Add(spr);
					}
				}
			}
			break;
		// Allies in the area, leaving out the base target.
		case SKillTargetType.TEAM_WITTHOUT_TARGET:
			{
				for( int i=0;i<_core_engine.GetSpriteList().Count;i++ )
				{
					CoreSprite spr = _core_engine.GetSpriteList()[i];
					if( spr.GetHp() <= 0 )
						continue;
						
					if( spr.GetTeam() == _self.GetTeam() && spr != _base_target && AreaFit(_self, spr, _base_target, _current_target, _tinfo, _share_data) )
					{
						plist.Add(spr);
					}
				}
			}
			break;
		// Allies in the area except _self. TEAM_AREA has no such check, so it can include _self
		// when _self lies in the area.
		case SKillTargetType.TEAM_WITHOUT_SELF:
			{
				for( int i=0;i<_core_engine.GetSpriteList().Count;i++ )
				{
					CoreSprite spr = _core_engine.GetSpriteList()[i];
					if( spr.GetHp() <= 0 )
						continue;
					if( spr.GetTeam() == _self.GetTeam() && spr != _self && AreaFit(_self, spr, _base_target, _current_target, _tinfo, _share_data) )
					{
						plist.Add(spr);
					}
				}
			}
			break;
		// ATTACKER adds _self, exactly as SELF does.
		case SKillTargetType.ATTACKER:
			plist.Add(_self);
			break;
		// Enemies in the area, leaving out _current_target instead of the base target.
		case SKillTargetType.ENEMY_WITHOUT_JICHENG:
		{
			for( int i=0;i<_core_engine.GetSpriteList().Count;i++ )
			{
				CoreSprite spr = _core_engine.GetSpriteList()[i];
				if( spr.GetHp() <= 0 )
					continue;
				if(  spr.GetTeam() != _self.GetTeam() && spr != _current_target && AreaFit(_self, spr, _base_target, _current_target, _tinfo, _share_data) )
				{
					plist.Add(spr);
				}
			}
		}
			break;
		}
		
		// A nonzero target_max below the hit count cuts the list to target_max entries by random
		// draw; zero means no cap. For example, 5 hits with target_max 2 give 2 distinct sprites
		// in the order drawn.
		if (plist.Count > 1 &&_tinfo.target_max != 0 && _tinfo.target_max < plist.Count)
        {
            // stub holds the indices still available. Removing each drawn index prevents
            // duplicates, and the loop ends because target_max is below the starting stub count.
            List<int> tlist = new List<int>();
            List<int> stub = new List<int>();
            for (int i = 0; i < plist.Count; ++i)
                stub.Add(i);
            while (tlist.Count < _tinfo.target_max)
            {
                // The draw from DRandomer.Single() decides which sprites survive the cap.
                int idx = DRandomer.Single().Range(0, stub.Count);
                tlist.Add(stub[idx]);
                stub.RemoveAt(idx);
            }
            List<CoreSprite> ret = new List<CoreSprite>();
            for (int i = 0; i < tlist.Count; ++i)
                ret.Add(plist[tlist[i]]);
            return ret;
        }
        return plist;
	}
    /// <summary>
    /// Entry point for adding a buffer. In a socket fight with _force false, only the master acts:
    /// it sends a DmDoPushBuffer sync message and then applies the buffer itself, while other
    /// clients get null and apply nothing here. Offline or forced calls apply the buffer directly.
    /// </summary>
    public static IBuffer DoPushBuffer(bool _force, int _target_id, int _self_id, int _spe_id, int _skill_id, CoreEngine _engine, List<IAction> _list)
    {
        if (Single<FightState>.Instance.NeedSocket() && !_force)
        {
            if (Single<FightState>.Instance.isMaster == true)
            {
                // The message takes the self id before the target id, the reverse of
                // RealDoPushBuffer's parameter order.
                DmDoPushBuffer buff = new DmDoPushBuffer(_self_id, _target_id, _spe_id, _skill_id);
                OnlineMgr.GetSingle().SendSyncInfo(buff.GetMsg(), buff);
                return RealDoPushBuffer(_target_id, _self_id, _spe_id, _skill_id, _engine, _list);
            }
            return null;
        }
        return RealDoPushBuffer(_target_id, _self_id, _spe_id, _skill_id, _engine, _list);
    }
    /// <summary>
    /// Applies a buffer with no network checks. It returns null when either id is not found in the
    /// engine, when an is_buffer 2 spe meets a target in WU_DI state, or when the buffer type is
    /// missing from m_NBuffer_dic. Otherwise it returns what the target's PushEffect gives.
    /// </summary>
    public static IBuffer RealDoPushBuffer(int _target_id, int _self_id, int _spe_id, int _skill_id, CoreEngine _engine, List<IAction> _list)
    {
        CoreSprite target = _engine.GetSprite(_target_id);
        CoreSprite attacker = _engine.GetSprite(_self_id);
        if (target == null || attacker == null)
            return null;
        JDNSkillEffectSpe spe = StaticDatar.G.m_NSkillEffectSpe_dic[_spe_id];
        if (spe.is_buffer == 2 && target.StateCheck(AttType.WU_DI))
            return null;
        if (StaticDatar.G.m_NBuffer_dic.ContainsKey(spe.buffer.b_type))
        {
            // Whether is_buffer equals 2 is passed to PushEffect as a flag.
            return target.PushEffect(_engine, _skill_id, attacker, spe.is_buffer == 2, spe, _list);
        }
        return null;
    }
	/// <summary>
	/// Network gate for special effects, with the same rule as DoPushBuffer. In a socket fight
	/// without _force, the master sends a DmDoSpec message and then runs RealDoSpecLogic, and other
	/// clients do nothing. Otherwise it runs directly. A _maker_id of -1 selects the direct
	/// attribute path in RealDoSpecLogic.
	/// </summary>
	public static void DoSpecLogic(bool _force, CoreEngine _engine, CoreSprite _self, CoreSprite _target, JDNSkillEffectSpe _spe, bool _dir, List<IAction> _list, int _maker_id = -1, int _sid = -1, int _cid = -1)
	{
        if (Single<FightState>.Instance.NeedSocket() && !_force)
        {
            if (Single<FightState>.Instance.isMaster == true)
            {
                DmDoSpec spec = new DmDoSpec(_self, _target, _spe, _dir, _maker_id, _sid, _cid);
                OnlineMgr.GetSingle().SendSyncInfo(spec.GetMsg(), spec);
                RealDoSpecLogic(_engine, _self, _target, _spe, _dir, _list, _maker_id, _sid, _cid);
            }
        }
        else
        {
            RealDoSpecLogic(_engine, _self, _target, _spe, _dir, _list, _maker_id, _sid, _cid);
        }
	}
	/// <summary>
	/// Applies (_dir true) or reverses (_dir false) one special effect on _target, dispatching on
	/// effect_id read as an AttType. Symmetric cases undo an apply only if the removal sees the
	/// same arg values. Several cases run identically in both directions.
	/// </summary>
	public static void RealDoSpecLogic(CoreEngine _engine, CoreSprite _self, CoreSprite _target, JDNSkillEffectSpe _spe, bool _dir, List<IAction> _list, int _maker_id, int _sid, int _cid)
	{
        // Applying an is_buffer 2 effect to a target in WU_DI state returns before anything
        // happens, including the notify event; a removal still runs.
        if (_spe.is_buffer == 2 && _target.StateCheck(AttType.WU_DI) && _dir == true)
            return;
        if (_self != null)
        {
            // Sends FightEffectEnter on apply and FightEffectLeave on removal through the
            // EventManager, carrying the self id and effect id. This is skipped when _self is
            // null.
            EffectNotifyInfo info = new EffectNotifyInfo();
            info.player_id = _self.GetID();
            info.effect_id = _spe.effect_id;
            if (_dir == true)
                Single<GameCore.EventManager>.Instance.SendEvent<EffectNotifyInfo>("FightEffectEnter", info);
            else
                Single<GameCore.EventManager>.Instance.SendEvent<EffectNotifyInfo>("FightEffectLeave", info);
        }
		// The log text starts with the current Unity time and appends the names of whichever of
		// the two sprites are present.
		string spe_log = Time.time.ToString();
		if( _self != null )
		{
			spe_log += "Self:" + _self.GetRawInfo().GetName();
		}
		if( _target != null )
		{
			spe_log += "Target:" + _target.GetRawInfo().GetName();
		}
		// The sign text is "+" when applying with arg[2] of 0 or removing with a nonzero arg[2],
		// and "-" otherwise, matching the sign the generic attribute path uses below.
		string dir_str = string.Empty;
		if( _dir == true )
		{
			if( _spe.arg[2] == 0 )
			{
				dir_str = "+";
			}
			else
			{
				dir_str = "-";
			}
		}
		else
		{
			if( _spe.arg[2] == 0 )
			{
				dir_str = "-";
			}
			else
			{
				dir_str = "+";
			}
		}


            // The current attribute value is read before the switch changes anything.
            float cur_att = 0;
            cur_att = _target.GetAtt((AttType)_spe.effect_id);
            switch ((AttType)_spe.effect_id)
            {
                // For these states, apply passes 1 and removal passes -1 to SetState, so each
                // apply needs its own matching removal.
                case AttType.STUN:
                case AttType.TAN_HUAN:
                case AttType.DING_SHENG:
                case AttType.KONG_JU:
                case AttType.BING_DONG:
                case AttType.CHEN_MO:
                case AttType.BING_XIANG:
                case AttType.WULI_MIANYI:
                case AttType.MAGIC_MIANYI:
                case AttType.CAN_NO_BE_ATTACK:
                case AttType.WU_DI:
                    {
                        if (_dir == true)
                        {
                            _target.SetState((AttType)_spe.effect_id, 1, _self);
                            // When the effect did not come from the target itself and the target's
                            // head is not free, the target's current skill is finished and
                            // cancelled through the skill player. With the default _maker_id of
                            // -1, the id check holds for any target whose id is not -1.
                            if (_maker_id != _target.GetID() && _target.IsHeadFree() == false)
                            {
                                _target.FinishSkill(false);
                                _engine.GetSkillPlayer().Cancel(_target, _list, false);
                            }
                        }
                        else
                        {
                            _target.SetState((AttType)_spe.effect_id, -1, _self);
                        }
                    }
                    break;
                case AttType.RE_LIFE_OFFSET:
                    {
                        // Heals _self, not _target, by arg[0] ten-thousandths of max hp, truncated
                        // to int. For example, max hp 2000 and arg[0] 1500 give 300. It runs on
                        // both apply and removal.
                        int add_hp = (int)(_self.GetMaxHp() * _spe.arg[0] * .0001f);
                        _self.UpdateHp(_self.GetHp() + add_hp);
                        // Two notifications go to _list, the front one first, both naming _self as
                        // source and receiver.
                        RaHpChangeFront hp_front_notify = new RaHpChangeFront(_self.GetID(), add_hp, AttackState.NORMAL, _self.GetID(), Vector3.zero, true);
                        _list.Add(hp_front_notify);
                        RaHpChange hp_notify = new RaHpChange(_self.GetID(), add_hp, AttackState.NORMAL, _self.GetID(), Vector3.zero);
                        _list.Add(hp_notify);
                    }
                    break;
                case AttType.CHAO_FENG:
                    {
                        // Only apply acts here, calling ForceAddHate with _self, _target and a
                        // fixed 100; removal does nothing.
                        if (_dir == true)
                            _engine.GetAiBrain().ForceAddHate(_self, _target, 100);
                    }
                    break;
                case AttType.MIANYI_EFFECT:
                    {
                        if (_dir == true)
                        {
                            // Each positive arg is pushed on apply and popped on removal; zero or
                            // negative entries are skipped both ways, so the two loops stay
                            // balanced.
                            for (int i = 0; i < _spe.arg.Count; ++i)
                            {
                                if (_spe.arg[i] > 0)
                                    _target.PushMianYi(_spe.arg[i]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < _spe.arg.Count; ++i)
                            {
                                if (_spe.arg[i] > 0)
                                    _target.PopMianYi(_spe.arg[i]);
                            }
                        }
                    }
                    break;
                case AttType.CLEAR_DEBUFER:
                        // Removes buffers of type arg[0] in both directions.
                        _target.RemoveBufferByBufferType(_spe.arg[0], true, _list);
                    break;
                case AttType.CLEAR_MP:
                    {
                        // Drains all mp. For example, mp 40 gives a delta of -40 and one
                        // RaMpChange, while a target already at 0 emits nothing.
                        int mp_delta = -_target.GetMp();
                        _target.UpdateMp(0);
                        if (mp_delta != 0)
                        {
                            RaMpChange notify = new RaMpChange(_target.GetID(), mp_delta);
                            _list.Add(notify);
                        }
                        break;
                    }
                case AttType.COST_RES:
                    {
                        // Adds arg[0] mp when arg[2] is 0 and subtracts it otherwise. It runs on
                        // both apply and removal and always emits a RaMpChange, even for a zero
                        // delta.
                        int mp_delta = 0;
                        if(_spe.arg[2] == 0)
                        {
                            mp_delta = _spe.arg[0];
                        }
                        else
                        {
                            mp_delta = -_spe.arg[0];
                        }
                        _target.UpdateMp(_target.GetMp()+mp_delta);
                        RaMpChange notify = new RaMpChange(_target.GetID(), mp_delta);
                            _list.Add(notify);
                        break;
                    }
                case AttType.FACE_JIAN_SHANG:
                    {
                        // arg[0] is in ten-thousandths, so 2500 becomes 0.25. Removal resets the
                        // value to 0 rather than subtracting, which also clears any earlier value.
                        if (_dir == true)
                        {
                            _target.SetFaceMianShang(_spe.arg[0] * .0001f);
                        }
                        else
                        {
                            _target.SetFaceMianShang(0);
                        }
                    }
                    break;
                case AttType.HP_HIGH_HURT_UP:
                    {
                        // For the hp-threshold cases, arg[0] is scaled by .01, so 50 becomes 0.5.
                        // When arg[2] is 0, arg[1] goes raw as the third value; otherwise arg[1]
                        // scaled by .0001 goes second and the third is 0. The same call runs on
                        // apply and removal.
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetHightHpDamgeOffset(_spe.arg[0] * .01f, 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetHightHpDamgeOffset(_spe.arg[0] * .01f, _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.HP_LOW_HURT_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetLowHpDamageOffset(_spe.arg[0] * .01f, 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetLowHpDamageOffset(_spe.arg[0] * .01f, _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.HP_HIGH_CRIT_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetHightHpCritOffset(_spe.arg[0] * .01f, 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetHightHpCritOffset(_spe.arg[0] * .01f, _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.HP_LOW_CRIP_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetLowHpCritOffset(_spe.arg[0] * .01f, 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetLowHpCritOffset(_spe.arg[0] * .01f, _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.HP_LOW_ZHILIAO_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetLowHpRecoverOffset(_spe.arg[0] * .01f, 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetLowHpRecoverOffset(_spe.arg[0] * .01f, _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.HP_LOW_ZHILIAO_CRIT_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetLowHpRecoverCritOffset(_spe.arg[0] * .01f, 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetLowHpRecoverCritOffset(_spe.arg[0] * .01f, _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.SKILL_HURT_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            // The talent skill cases pass arg[0] unscaled and use the same arg[2]
                            // choice for how arg[1] is passed.
                            _target.SetTalentSkillDamageUp(_spe.arg[0], 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetTalentSkillDamageUp(_spe.arg[0], _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.RESET_CD:
                    {
                        // arg[2] of 0 resets every skill of the target; any other value is a skill
                        // id for GetSkill, and a missing skill is ignored. arg[1] of 1 makes
                        // arg[0] a ten-thousandths share of max CD, so 5000 with max CD 10 gives
                        // 5. Otherwise arg[0] is scaled by .001, so 3000 gives 3.
                        if (_spe.arg[2] == 0)
                        {
                            for (int i = 0; i < _target.GetSkillList().Count; ++i)
                            {
                                CoreSkill temp_skill = _target.GetSkillList()[i];
                                if (_spe.arg[1] == 1)
                                {
                                    temp_skill.ResetCD(_spe.arg[0] * .0001f * temp_skill.GetMaxCD());
                                }
                                else
                                {
                                    temp_skill.ResetCD(_spe.arg[0] * .001f);
                                }
                            }
                        }
                        else
                        {
                            CoreSkill temp_skill = _target.GetSkill(_spe.arg[2]);
                            if (temp_skill != null)
                            {
                                if (_spe.arg[1] == 1)
                                {
                                    temp_skill.ResetCD(_spe.arg[0] * .0001f * temp_skill.GetMaxCD());
                                }
                                else
                                {
                                    temp_skill.ResetCD(_spe.arg[0] * .001f);
                                }
                            }
                        }
                    }
                    break;
                case AttType.SKILL_CD_DOWN:
                    {
                        // arg[0] is the skill id. arg[1] of 0 calls ResetCD with a large constant,
                        // and any other value goes to SetSubCD scaled by .001. The same call runs
                        // on removal.
                        CoreSkill temp_skill = _target.GetSkill(_spe.arg[0]);
                        if (temp_skill != null)
                        {
                            if (_spe.arg[1] == 0)
                            {
                                temp_skill.ResetCD(9999999f);
                            }
                            else
                            {
                                temp_skill.SetSubCD(_spe.arg[1] * .001f);
                            }
                        }
                    }
                    break;
                case AttType.SKILL_CRIT_RATE_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetTalentSkillCritUp(_spe.arg[0], 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetTalentSkillCritUp(_spe.arg[0], _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.SKILL_HUDUN_UP:
                    {
                        if (_spe.arg[2] == 0)
                        {
                            _target.SetTalentSkillHudunUp(_spe.arg[0], 0, _spe.arg[1]);
                        }
                        else
                        {
                            _target.SetTalentSkillHudunUp(_spe.arg[0], _spe.arg[1] * .0001f, 0);
                        }
                    }
                    break;
                case AttType.SPE_BUFFER_HURT_BE_UP:
                    {
                        // Passes arg[0] and arg[2] raw and arg[1] scaled by .0001, in both
                        // directions.
                        _target.SetTalentBufferHurtUp(_spe.arg[0], _spe.arg[1] * .0001f, _spe.arg[2]);
                    }
                    break;
                case AttType.SPE_BUFFER_CRIT_BE_UP:
                    {
                        _target.SetTalentBufferCritUp(_spe.arg[0], _spe.arg[1] * .0001f, _spe.arg[2]);
                    }
                    break;
                case AttType.ADD_HIT_EFFECT:
                    {
                        // All three args are passed raw, in both directions.
                        _target.SetTalentDamageExternEffect(_spe.arg[0], _spe.arg[1], _spe.arg[2]);
                    }
                    break;
                case AttType.SPE_BUFFER_ADD_EFFECT:
                    {
                        _target.SetTalentEffectExternEffect(_spe.arg[0], _spe.arg[1]);
                    }
                    break;
                case AttType.SKILL_EFFECT_TIME_ADD:
                    {
                        // Only arg[2] is scaled, by .001; the first two args are passed raw.
                        _target.SetTelentEffectTimeExtern(_spe.arg[0], _spe.arg[1], _spe.arg[2] * .001f);
                    }
                    break;
                default:
                    {
                        // Generic attribute path, used only for effect ids below 86; higher ids
                        // with no case above change nothing. arg[1] of 0 changes the plain value
                        // and any other value changes the offset. arg[2] of 0 adds arg[0] on
                        // apply, and a nonzero arg[2] subtracts it.
                        if (_spe.effect_id < 86)
                        {
                            if (_dir == true)
                            {
                                if (_spe.arg[1] == 0)
                                {
                                    if (_spe.arg[2] == 0)
                                    {
                                        // With a maker id, the change is recorded under maker, sid
                                        // and cid so that removal can find it by those keys.
                                        // Without one, the attribute is changed directly.
                                        if (_maker_id != -1)
                                        {
                                            _target.PushBufferAttValue(_maker_id, _sid, _cid, _spe.effect_id, _spe.arg[0]);
                                        }
                                        else
                                        {
                                            _target.UpdateAtt(_spe.effect_id, _spe.arg[0]);
                                        }
                                    }
                                    else
                                    {
                                        if (_maker_id != -1)
                                        {
                                            _target.PushBufferAttValue(_maker_id, _sid, _cid, _spe.effect_id, -_spe.arg[0]);
                                        }
                                        else
                                        {
                                            _target.UpdateAtt(_spe.effect_id, -_spe.arg[0]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (_spe.arg[2] == 0)
                                    {
                                        if (_maker_id != -1)
                                        {
                                            _target.PushBufferAttOffset(_maker_id, _sid, _cid, _spe.effect_id, _spe.arg[0]);
                                        }
                                        else
                                        {
                                            _target.UpdateAttOffset(_spe.effect_id, _spe.arg[0]);
                                        }
                                    }
                                    else
                                    {
                                        if (_maker_id != -1)
                                        {
                                            _target.PushBufferAttOffset(_maker_id, _sid, _cid, _spe.effect_id, -_spe.arg[0]);
                                        }
                                        else
                                        {
                                            _target.UpdateAttOffset(_spe.effect_id, -_spe.arg[0]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Removal with a maker id drops the recorded entry by its keys, so
                                // arg[0] is not used. Without a maker id the sign is reversed:
                                // applying arg[0] 30 with arg[2] 0 adds 30, and removing it
                                // subtracts 30, leaving the value unchanged.
                                if (_spe.arg[1] == 0)
                                {
                                    if (_maker_id != -1)
                                    {
                                        _target.RemoveBufferAttValue(_maker_id, _sid, _cid, _spe.effect_id);
                                    }
                                    else
                                    {
                                        if (_spe.arg[2] == 0)
                                        {
                                            _target.UpdateAtt(_spe.effect_id, -_spe.arg[0]);
                                        }
                                        else
                                        {
                                            _target.UpdateAtt(_spe.effect_id, _spe.arg[0]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (_maker_id != -1)
                                    {
                                        _target.RemoveBufferAttOffset(_maker_id, _sid, _cid, _spe.effect_id);
                                    }
                                    else
                                    {
                                        if (_spe.arg[2] == 0)
                                        {
                                            _target.UpdateAttOffset(_spe.effect_id, -_spe.arg[0]);
                                        }
                                        else
                                        {
                                            _target.UpdateAttOffset(_spe.effect_id, _spe.arg[0]);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
            }

        // The log prefix marks calls with a maker id as buffer-driven and the rest as direct.
        if (_maker_id != -1)
        {
            spe_log = "[Buffer]" + spe_log;
        }
        else
        {
            spe_log = "[Normal]" + spe_log;
        }
	}
	/// <summary>
	/// Returns true when the target is rejected and false when it is allowed. A target that cannot
	/// be attacked is rejected first. Only the NORMAL limit type is checked; any other type allows
	/// the target.
	/// </summary>
	public static bool TargetFilter(JDNSkillSub _raw_data, CoreSprite _self, CoreSprite _target, bool _show_tip)
    {

        if (_target.CanBeAttack() == false)
            return true;
        SkillTakeLimit limit_type = (SkillTakeLimit)(_raw_data.t_t);
        switch (limit_type)
        {
            case SkillTakeLimit.NORMAL:
                
                // t_a[0] picks the team rule, and ANY allows the target whatever t_a[1] holds.
                SkillTakeTargetLimit target_limit = (SkillTakeTargetLimit)_raw_data.t_a[0];
                switch (target_limit)
                {
                    case SkillTakeTargetLimit.ANY:
                        switch (_raw_data.t_a[1])
                        {
                            case 0:
                                break;
                            case 1:
                                break;
                            case 2:
                                break;
                        }
                        break;
                    // ENEMY rejects a dead target or one on the caller's team.
                    case SkillTakeTargetLimit.ENEMY:
                        if (_target == null)
                        {
                            if (_show_tip)
                            {

                            }
                            return true;

                        }
                        if (_target.GetHp() <= 0)
                        {
                            if (_show_tip)
                            {

                            }
                            return true;
                        }

                        if (_target.GetTeam() == _self.GetTeam())
                        {
                            if (_show_tip)
                            {

                            }
                            return true;
                        }
                        return false;
                    // TEAM rejects a dead target or one on another team.
                    case SkillTakeTargetLimit.TEAM:
                        if (_target == null)
                        {
                            if (_show_tip)
                            {

                            }
                            return true;

                        }
                        if (_target.GetHp() <= 0)
                        {
                            if (_show_tip)
                            {

                            }
                            return true;
                        }
                        if (_target.GetTeam() == _self.GetTeam())
                        {
                            return false;
                        }
                        if (_show_tip)
                        {

                        }
                        return true;
                }
                
                break;
        }
	    return false;
    }
    /// <summary>
    /// Finds the client sprite an attack can reach within a_a hundredths plus the target radius. A
    /// live current target from FightState that passes TargetFilter takes priority: it is returned
    /// when in range, and otherwise null is returned without looking at other sprites.
    /// </summary>
    public static ClientSprite AttackAreaCheck(ClientEngine _ce, ClientSprite _self, JDNSkillSub _raw_data)
    {
        if (Single<FightState>.Instance.CurrentTarget != null && Single<FightState>.Instance.CurrentTarget.GetCore().GetHp() > 0 && TargetFilter(_raw_data, _self.GetCore(), Single<FightState>.Instance.CurrentTarget.GetCore(), false) == false)
        {
            if (Vector3.Distance(Single<FightState>.Instance.CurrentTarget.GetPos(), _self.GetPos()) <= _raw_data.a_a * .01f + Single<FightState>.Instance.CurrentTarget.GetCore().GetRadius())
                return Single<FightState>.Instance.CurrentTarget;
            return null;
        }
        else
        {
            // Without a usable current target, the nearest live sprite in range that fits the team
            // rule is chosen. Under ANY, t_a[1] of 1 requires the same team, 2 requires another
            // team, and other values accept either.
            SkillTakeTargetLimit target_limit = (SkillTakeTargetLimit)_raw_data.t_a[0];
            ClientSprite fit_target = null;
            float min_dis = 99999;
            for (int i = 0; i < _ce.GetSpriteList().Count; ++i)
            {
                ClientSprite temp = _ce.GetSpriteList()[i];
                if (temp.Gcs().GetHp() <= 0)
                    continue;
                if (Vector3.Distance(temp.GetPos(), _self.GetPos()) <= _raw_data.a_a * .01f + temp.GetCore().GetRadius())
                {
                    float tdis = Vector3.Distance(temp.GetPos(), _self.GetPos());
                    // min_dis only drops when a sprite is accepted, so a nearer rejected sprite
                    // does not hide a farther valid one. For example, for an ENEMY skill with a
                    // rejected ally at 1.0 and an enemy at 2.0, the enemy is still returned.
                    if (tdis < min_dis)
                    {
                        switch (target_limit)
                        {
                            case SkillTakeTargetLimit.ANY:
                                {
                                    if (_raw_data.t_a[1] == 1)
                                    {
                                        if (temp.GetTeam() == _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                        {
                                            fit_target = temp;
                                            min_dis = tdis;
                                        }
                                    }
                                    else if (_raw_data.t_a[1] == 2)
                                    {
                                        if (temp.GetTeam() != _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                        {
                                            fit_target = temp;
                                            min_dis = tdis;
                                        }
                                    }
                                    else
                                    {
                                        if (TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                        {
                                            fit_target = temp;
                                            min_dis = tdis;
                                        }
                                    }
                                }
                                break;
                            case SkillTakeTargetLimit.ENEMY:
                                if (temp.GetTeam() != _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                {
                                    fit_target = temp;
                                    min_dis = tdis;
                                }
                                break;
                            case SkillTakeTargetLimit.TEAM:
                                if (temp.GetTeam() == _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                {
                                    fit_target = temp;
                                    min_dis = tdis;
                                }
                                break;
                        }
                    }
                }
            }
            // Null when no sprite qualifies.
            return fit_target;
        }
    }
	
    /// <summary>
    /// Works like AttackAreaCheck but uses the s_a range. A current target that is valid but out of
    /// range does not end the search; the nearest qualifying sprite within s_a is returned instead.
    /// </summary>
    public static ClientSprite SearchAreaCheck(ClientEngine _ce, ClientSprite _self, JDNSkillSub _raw_data)
    {
        if (Single<FightState>.Instance.CurrentTarget != null && Single<FightState>.Instance.CurrentTarget.GetCore().GetHp() > 0 && TargetFilter(_raw_data, _self.GetCore(), Single<FightState>.Instance.CurrentTarget.GetCore(), false) == false)
        {
            if (Vector3.Distance(Single<FightState>.Instance.CurrentTarget.GetPos(), _self.GetPos()) <= _raw_data.s_a * .01f + Single<FightState>.Instance.CurrentTarget.GetCore().GetRadius())
                return Single<FightState>.Instance.CurrentTarget;
        }
        // The scan uses the same team rule, TargetFilter check and nearest-first update as
        // AttackAreaCheck.
        SkillTakeTargetLimit target_limit = (SkillTakeTargetLimit)_raw_data.t_a[0];
        float min_dis = 99999;
        ClientSprite fit_target = null;
        for (int i = 0; i < _ce.GetSpriteList().Count; ++i)
        {
            ClientSprite temp = _ce.GetSpriteList()[i];
            if (temp.Gcs().GetHp() <= 0)
                continue;
            // The reach is s_a in hundredths plus each sprite's own radius, so larger sprites are
            // found from farther away.
            if (Vector3.Distance(temp.GetPos(), _self.GetPos()) <= _raw_data.s_a * .01f + temp.GetCore().GetRadius())
            {
                float tdis = Vector3.Distance(temp.GetPos(), _self.GetPos());
                if (tdis < min_dis)
                {
                    switch (target_limit)
                    {
                        case SkillTakeTargetLimit.ANY:
                            {
                                if (_raw_data.t_a[1] == 1)
                                {
                                    if (temp.GetTeam() == _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                    {
                                        fit_target = temp;
                                        min_dis = tdis;
                                    }
                                }
                                else if (_raw_data.t_a[1] == 2)
                                {
                                    if (temp.GetTeam() != _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                    {
                                        fit_target = temp;
                                        min_dis = tdis;
                                    }
                                }
                                else
                                {
                                    if (TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                                    {
                                        fit_target = temp;
                                        min_dis = tdis;
                                    }
                                }
                            }
                            break;
                        case SkillTakeTargetLimit.ENEMY:
                            if (temp.GetTeam() != _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                            {
                                fit_target = temp;
                                min_dis = tdis;
                            }
                            break;
                        case SkillTakeTargetLimit.TEAM:
                            if (temp.GetTeam() == _self.GetTeam() && TargetFilter(_raw_data, _self.GetCore(), temp.GetCore(), false) == false)
                            {
                                fit_target = temp;
                                min_dis = tdis;
                            }
                            break;
                    }
                }
            }
        }
        return fit_target;
    }
}
