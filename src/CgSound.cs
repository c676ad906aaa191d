/*
 * Cutscene step that plays a one-shot sound effect through SoundMgr after begin_time seconds. With
 * the default begin_time of 0 the countdown never starts.
 */
using UnityEngine;

public class CgSound : CgInterFace
{
	public string sound;
	public float begin_time;
	float begin_tick;
	
	public CgSound()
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
				SoundMgr sdm = SoundMgr.GetSingle();
				if(sdm != null)
				{
					sdm.play_se(sound,false);
				}
			}
		}
	}
}
