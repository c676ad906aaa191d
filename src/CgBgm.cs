/*
 * Cutscene step that switches the background music to the named sound through SoundMgr after
 * begin_time seconds. With the default begin_time of 0 the countdown never starts. End cancels a
 * pending switch, so skipping the scene stops it.
 */
using UnityEngine;

public class CgBgm : CgInterFace
{
	public string sound;
	public float begin_time;
	float begin_tick;
	
	public CgBgm()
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
					sdm.play_bgm(sound,1);
				}
			}
		}
	}
	
	public override void End()
	{
		begin_tick = -1.0f;
	}
}
