/*
 * Deducts the stored mp cost from a sprite through the client engine and finishes at once; for
 * example, a cost of 30 becomes UpdateMp(id, -30).
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

//处理中间状态表现的处理类
public class RaRealUseSkill : IAction
{
	private int m_id;
	private int m_mp_cost;

	public RaRealUseSkill(int _id, int _mp_change)
	{
		m_id = _id;
		m_mp_cost = _mp_change;
	}

	public override void DoLogic()
	{
		m_client_engine.UpdateMp(m_id, -m_mp_cost);
		m_finish = true;
	}
}
