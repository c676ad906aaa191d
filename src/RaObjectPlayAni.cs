/*
 * Plays a named animation on an object that ResMgr holds by id, and can remove that object once
 * the clip ends. DoLogic starts the clip. When removal is requested, Update counts down the clip
 * length and only then unregisters the object and finishes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;

public class RaObjectPlayAni : IAction
{
	private int m_id;
	private string m_ani;
	private bool m_des;

	public RaObjectPlayAni(int _id, string _ani, bool _des)
	{
		m_id = _id;
		m_ani = _ani;
		m_des = _des;
	}

	public override void DoLogic()
	{
		if (!string.IsNullOrEmpty(m_ani))
		{
			GameObject _o = ResMgr.GetSingle().GetObject(m_id);
			_o.GetComponentInChildren<Animation>().Play(m_ani);

			if (m_des)
			{
				// The clip length seeds the countdown: a 1.5-second clip removes the object once
				// Update has added up 1.5 seconds of delta time.
				m_release_tick = _o.GetComponentInChildren<Animation>()[m_ani].length;
			}
			else
			{
				m_finish = true;
			}
		}
		else
		{
			m_finish = true;
		}
	}

	/// <summary>
	/// -1 means no countdown is running, because Update ignores any value that is not above zero.
	/// </summary>
	private float m_release_tick = -1;

	public override void Update(float _dtime)
	{
		if (m_release_tick > 0)
		{
			m_release_tick -= _dtime;

			if (m_release_tick <= 0)
			{
				m_release_tick = -1;
				ResMgr.GetSingle().RemoveObject(m_id);
				m_finish = true;
			}
		}
	}
}
