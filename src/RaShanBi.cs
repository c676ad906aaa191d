/*
 * Stores a sprite id; DoLogic looks that sprite up from the client engine.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

public class RaShanBi : IAction
{
	private ObscuredInt m_id;

	public RaShanBi(int _id)
	{
		m_id = _id;
	}

	public override void DoLogic()
	{
		ClientSprite _s = m_client_engine.GetSprite(m_id);

		if (_s != null)
		{
		}
	}
}
