/*
 * Cutscene step that finds an object by path after begin_time seconds, moves it to the AirWall
 * layer and enables its BoxCollider. The layer changes even when there is no BoxCollider.
 * GameObject.Find sees only active objects, and a missing object is skipped.
 */
using UnityEngine;

public class CgShowGoCol : CgInterFace
{
    public string path;
    public float begin_time = -1.0f;
    float begin_tick = -1.0f;

    public CgShowGoCol()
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
                    go.layer = LayerMask.NameToLayer("AirWall");
                    BoxCollider collider = go.GetComponent<BoxCollider>();
                    if (collider != null)
					{
                        collider.enabled = true;
					}
				}
			}
		}
	}
}
