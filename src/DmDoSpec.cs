/*
 * Defines a drive message that replays a skill special effect from one sprite onto another, along
 * with a maker id and two more ids that identify a buffer on the source. The object constructor
 * reduces sprites and effect data to ids: -1 for an absent sprite, and 1 or 0 for the direction
 * flag. GetMsg writes the seven fields in order, and the string constructor reads them back from
 * the same positions. Only a non-master peer turns the ids back into objects and applies the
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmDoSpec : IDriveMsg {

    private ObscuredInt m_self = -1;
	private ObscuredInt m_target = -1;
	private ObscuredInt m_spe = -1;
	private ObscuredInt m_dir = 1;
	private ObscuredInt m_b_maker = -1;
	private ObscuredInt m_b_sid = -1;
	private ObscuredInt m_b_cid = -1;

	
	public DmDoSpec(string _msg)
	{
		m_type = DriveMsgType.DO_SPEC;
		string[] str = _msg.Split('|');

		
		m_self = int.Parse(str[1]);
		m_target = int.Parse(str[2]);
		m_spe = int.Parse(str[3]);
		m_dir = int.Parse(str[4]);
		m_b_maker = int.Parse(str[5]);
		m_b_sid = int.Parse(str[6]);
		m_b_cid = int.Parse(str[7]);
	}

	public DmDoSpec(CoreSprite _self, CoreSprite _target, JDNSkillEffectSpe _spe, bool _dir, int _maker, int _sid, int _cid)
	{
		m_type = DriveMsgType.DO_SPEC;

		// A null sprite is encoded as -1 so that DoLogic can skip the lookup. A null effect leaves
		// m_spe at its -1 default.
		if (_self != null)
		{
			m_self = _self.GetID();
		}
		else
		{
			m_self = -1;
		}

		if (_target != null)
		{
			m_target = _target.GetID();
		}
		else
		{
			m_target = -1;
		}

		if (_spe != null)
		{
			m_spe = _spe.id;
		}

		if (_dir)
		{
			m_dir = 1;
		}
		else
		{
			m_dir = 0;
		}
		
        m_b_maker = _maker;
        m_b_sid = _sid;
        m_b_cid = _cid;
	}

	public override string GetMsg()
	{
		return ((int)m_type).ToString() + "|"
			+ m_self.ToString() + "|"
			+ m_target.ToString() + "|"
			+ m_spe.ToString() + "|"
			+ m_dir.ToString() + "|"

			+ m_b_maker.ToString() + "|"
			+ m_b_sid.ToString() + "|"
			+ m_b_cid.ToString();
	}

	public override List<IAction> DoLogic()
	{
		List<IAction> list = new List<IAction>();

		if (!Single<FightState>.Instance.isMaster)
		{
			CoreSprite self = null;
			if (m_self != -1)
			{
				self = m_core_engine.GetSprite(m_self);
			}

			CoreSprite target = null;
			if (m_target != -1)
			{
				target = m_core_engine.GetSprite(m_target);
			}


            JDNSkillEffectSpe spe = null;
            spe = StaticDatar.G.m_NSkillEffectSpe_dic[m_spe];

            // Any stored value other than 1 decodes as false, which mirrors the 1/0 encoding in
            // the constructor.
            bool dir = m_dir == 1;

			IBuffer buffer = null;
			if (self != null)
			{
				buffer = self.GetBufferByMSC(m_b_maker, m_b_sid, m_b_cid);
			}

			// Without a target, nothing is applied. The source may still be null and is passed
			// through as it is, along with the maker and the two buffer ids.
			if (target != null)
			{
                R3SkillDef.RealDoSpecLogic(m_core_engine, self, target, spe, dir, list, m_b_maker, m_b_sid, m_b_cid);
			}
		}

		return list;
	}

	public override List<IAction> Reback(float _time)
	{
		UnityEngine.Debug.LogWarning("DmDoSpec Reback!");
		return base.Reback (_time);
	}
}
