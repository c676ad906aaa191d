/*
 * Cutscene step that looks up an object by path after begin_time seconds and turns off its
 * Renderer. GameObject.Find sees only active objects, and a missing object or renderer is skipped.
 */
using UnityEngine;

public class CgHideGo : CgInterFace
{
	public string path;
	public float begin_time = -1.0f;
	float begin_tick = -1.0f;

	public CgHideGo()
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
				GameObject go = GameObject.Find(path);
				if(go != null)
				{
					Renderer renderer = go.GetComponent<Renderer>();
					if(renderer != null)
					{
						renderer.enabled = false;
					}
				}
			}
		}
	}
}
