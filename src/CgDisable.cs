/*
 * Cutscene step that deactivates its target object after begin_time seconds. Release drops the
 * reference to it.
 */
using UnityEngine;

public class CgDisable : CgInterFace
{
	public GameObject target;
	public float begin_time = -1.0f;
	float begin_tick = -1.0f;
	
	public CgDisable()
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
				target.SetActive(false);
			}
		}
	}
	
	public override void Release()
	{
		target = null;
	}
}
