/*
 * Cutscene step that finds an object by path after begin_time seconds and disables its
 * BoxCollider. Other collider types are left alone. GameObject.Find sees only active objects, and
 * a missing object is skipped.
 */
using UnityEngine;

public class CgHideGoCol : CgInterFace
{
    public string path;
    public float begin_time = -1.0f;
    float begin_tick = -1.0f;

    public CgHideGoCol()
	{
	}

    public override void Begin()
	{
        begin_tick = begin_time;
	}

    public override void LogicUpdate(float _dtime)
	{
        if (begin_tick > 0.0f)
		{
            begin_tick -= _dtime;
            if (begin_tick <= 0.0f)
			{
                begin_tick = -1.0f;
                GameObject go = GameObject.Find(path);
				if(go != null)
				{
                    BoxCollider collider = go.GetComponent<BoxCollider>();
                    if (collider != null)
					{
                        collider.enabled = false;
					}
				}
			}
		}
	}
}
