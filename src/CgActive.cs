/*
 * Cutscene step that hides its target as soon as the scene begins and shows it again after
 * begin_time seconds. With a begin_time of zero or less, the target stays hidden.
 */
using UnityEngine;

public class CgActive : CgInterFace
{
	public GameObject target;
	public float begin_time = -1.0f;
	float begin_tick = -1.0f;

	public CgActive()
	{
	}

	public override void Begin()
	{
		begin_tick = begin_time;
		target.SetActive(false);
	}

	public override void LogicUpdate(float _dtime)
	{
		if(begin_tick > 0.0f)
		{
			begin_tick -= _dtime;
			if(begin_tick <= 0.0f)
			{
				begin_tick = -1.0f;
				target.SetActive(true);
			}
		}
	}

	public override void Release()
	{
		target = null;
	}
}
