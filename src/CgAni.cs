/*
 * Cutscene step that plays its Animation after begin_time seconds. With the default begin_time of
 * -1, it never plays.
 */
using UnityEngine;

public class CgAni : CgInterFace
{
	public Animation ani;
	public float begin_time = -1.0f;
	float begin_tick = -1.0f;

	public CgAni()
	{
	}

	public override void Begin()
	{
		begin_tick = begin_time;
	}

	public override void LogicUpdate(float _dtime)
	{
		if(begin_tick > 0.0f)
		{
			begin_tick -= _dtime;
			if(begin_tick <= 0.0f)
			{
				begin_tick = -1.0f;
				ani.Play();
			}
		}
	}

	public override void Release()
	{
		ani = null;
	}
}
