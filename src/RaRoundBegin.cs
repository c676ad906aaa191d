/*
 * Waits for the stored delay and then finishes. DoLogic does nothing, and Update counts the delay
 * down.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

public class RaRoundBegin : IAction
{
	private ObscuredInt m_round;
	private ObscuredFloat m_delay_time = 0;

	public RaRoundBegin(int _round, float _delay_time)
	{
		m_round = _round;
		m_delay_time = _delay_time;
	}

	public override void DoLogic()
	{
	}

	public override void Update(float _dtime)
	{
		// A delay of 0 finishes on the first Update, since it passes >= 0 and then <= 0. Setting
		// -1 afterwards keeps later Updates inert.
		if (m_delay_time >= 0)
		{
			 m_delay_time -= _dtime;

			if (m_delay_time <= 0)
			{
				m_delay_time = -1;

				m_finish = true;
			}
		}
	}
}
