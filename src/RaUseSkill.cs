/*
 * Turns a sprite to the stored direction and then has the client engine use the stored skill. A
 * boss sprite also reports a guide checkpoint first.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;
using System;

//处理中间状态表现的处理类
public class RaUseSkill : IAction
{
	private int m_id;
	private int m_skill_id;
	private int m_target_id;
	private Vector3 m_pos;
	private Vector3 m_dir;
	private int m_mp_cost;

	public RaUseSkill(int _id, int _skill_id, int _target_id, Vector3 _pos, Vector3 _for)
	{
		m_id = _id;
		m_skill_id = _skill_id;
		m_target_id = _target_id;
		m_pos = _pos;
		// The _for argument is the direction the sprite faces in DoLogic.
		m_dir = _for;
	}

	public override void DoLogic()
	{
		var _s = m_client_engine.GetSprite(m_id);

		// A missing sprite returns at once, skipping the rotation, the skill and m_finish.
		if (_s == null)
		{
			return;
		}

		if (_s.GetSpriteType() == SpriteType.BOSS)
		{
			Single<GuideCenter>.Instance.CheckPoint("BeginBossAttack");
		}

		// The rotation is set before UseSkill, so the skill starts from the new facing.
		_s.SetRotate(Quaternion.LookRotation(m_dir));
		m_client_engine.UseSkill(m_id, m_skill_id);
		m_finish = true;
	}
}
