/*
 * Cutscene step that finds an object by path after begin_time seconds and turns its Renderer back
 * on. GameObject.Find sees only active objects, so this reveals a hidden renderer, not an inactive
 * object.
 */
using UnityEngine;

public class CgShowGo : CgInterFace
{
	public string path;
	public float begin_time = -1.0f;
	float begin_tick = -1.0f;

	public CgShowGo()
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
						renderer.enabled = true;
					}
				}
			}

		}
	}
}
