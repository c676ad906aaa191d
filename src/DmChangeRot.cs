/*
 * Defines a drive message that turns a sprite to face a direction and emits a rotation action with
 * that direction and a speed. The wire form is "type|id|vector|speed", and R3SkillUtiliy converts
 * the vector to and from text.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class DmChangeRot : IDriveMsg {

	public ObscuredInt m_id;
	public Vector3 m_dir;
	public ObscuredFloat m_speed;

	public DmChangeRot(string _msg)
	{
		m_type = DriveMsgType.CHANGE_ROT;
		string[] str = _msg.Split('|');
	
		m_id = int.Parse(str[1]);
		m_dir = R3SkillUtiliy.GetVec3FromStr(str[2]);
		m_speed = R3SkillUtiliy.GetFloatFromStr(str[3]);
	}

	public DmChangeRot(int _id, Vector3 _dir, float _speed)
	{
		m_type = DriveMsgType.CHANGE_ROT;
		m_id = _id;
	
		// A format-and-parse round trip rounds each component and the speed to two decimals, so
		// 0.4567 becomes 0.46. GetMsg writes the speed in the same two-decimal format.
		_dir.x = float.Parse(_dir.x.ToString("0.00"));
		_dir.y = float.Parse(_dir.y.ToString("0.00"));
		_dir.z = float.Parse(_dir.z.ToString("0.00"));
		m_speed = float.Parse(_speed.ToString("0.00"));
		
		m_dir = _dir;
	}

	public override string GetMsg()
	{
		return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" +R3SkillUtiliy.GetStrFromeVec3(m_dir) + "|" + m_speed.ToString("0.00");
	}

	public override List<IAction> DoLogic()
	{
		// The facing is applied to the core sprite at once. The returned RaChangeRot carries the
		// same id, direction and speed for the action side.
		m_core_engine.GetSprite(m_id).SetFoward(m_dir);

		return _MakeSingleAction(new RaChangeRot(m_id, m_dir, m_speed));
	}

	public override List<IAction> Reback(float _time)
	{
		UnityEngine.Debug.LogWarning("Dm ChangeRot ReBack");
		return null;
	}

}
