/*
 * Scales a round area to a radius on x and z, either at once or by lerping over a given time.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class SkillAreaRound : MonoBehaviour
{
	ObscuredFloat m_tick;
	ObscuredFloat m_time;
	ObscuredFloat m_target;
	ObscuredFloat m_begin;

	void Start()
	{

	}

	void Update()
	{
		if (m_tick > 0)
		{
			m_tick -= Time.deltaTime;
			if (m_tick <= 0)
			{
				m_tick = -1;
				gameObject.transform.localScale = new Vector3(m_target, 1, m_target);
			}
			else
			{
				// For example, with begin 1, target 3, time 2 and 0.5 left, the blend is 1 - 0.25
				// = 0.75, giving scale 2.5.
				float t_value = Mathf.Lerp(m_begin, m_target, 1 - m_tick / m_time);
				gameObject.transform.localScale = new Vector3(t_value, 1, t_value);
			}
		}
	}

	public void SetInfo(float _banjing, float _trans_tick = -1)
	{
		// A radius equal to the current target is ignored, even if the transition time differs.
		if (_banjing == m_target) return;

		m_tick = m_time = _trans_tick;

		// The default -1 applies the scale at once; otherwise Update lerps from the current x
		// scale.
		if (m_tick == -1)
		{
			gameObject.transform.localScale = new Vector3(_banjing, 1, _banjing);
			m_target = _banjing;
		}
		else
		{
			m_begin = gameObject.transform.localScale.x;
			m_target = _banjing;
		}
	}
}
