/*
 * Asks the client engine to refresh one skill by id and finishes in the same call.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

//处理中间状态表现的处理类
public class RaRefreshSkill : IAction
{
	private int m_skill_id;

	public RaRefreshSkill(int _skill_id)
	{
		m_skill_id = _skill_id;
	}

	public override void DoLogic()
	{
		m_client_engine.RefreshSkill(m_skill_id);

		m_finish = true;
	}
}
