/*
 * Asks the client engine to try a skill for a sprite through DelayTryUseSkill with a 0f argument,
 * then finishes at once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

//处理中间状态表现的处理类
public class RaTryUseSkill : IAction
{
	private int m_id;
	private int m_skill_id;

	public RaTryUseSkill(int _id, int _skill_id)
	{
		m_id = _id;
		m_skill_id = _skill_id;
	}

	public override void DoLogic()
	{
		m_client_engine.DelayTryUseSkill(m_id, m_skill_id, 0f);
		m_finish = true;
	}
}
