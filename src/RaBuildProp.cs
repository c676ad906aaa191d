/*
 * Action that takes a unit object from ResMgr by model name, moves it to the stored position and
 * registers it in ResMgr under the stored id.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;

public class RaBuildProp : IAction
{
	private int m_id;
	private string m_model;
	private Vector3 m_pos;

	public RaBuildProp(int _id, string _model, Vector3 _pos)
	{
		m_id = _id;
		m_model = _model;
		m_pos = _pos;
	}

	public override void DoLogic()
	{
		// A null or empty model skips all three steps.
		if (!string.IsNullOrEmpty(m_model))
		{
			GameObject _prop = ResMgr.GetSingle().GetUnit(m_model);
			_prop.transform.position = m_pos;
			ResMgr.GetSingle().PushObject(m_id, _prop);
		}
	}
}
