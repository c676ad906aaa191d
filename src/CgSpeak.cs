/*
 * Cutscene step that shows a speech bubble after begin_time seconds. It takes a pooled NPCDialog,
 * parents it under the main UI panel and shows the first plot line of the dailog_id group, passing
 * camera, target, HeadY and Duration to Show. A timer returns the bubble to the pool after
 * Duration seconds.
 */
using System;

using GameCore;

using UnityEngine;

public class CgSpeak : CgInterFace
{
	/// <summary>
	/// Static, so changing it affects every speech step, both for how long the bubble shows and for
	/// when it is returned.
	/// </summary>
	public static float Duration = 3f;

    public GameObject target;
    public int dailog_id;
    public Camera camera;
    public float begin_time = -1.0f;
    float begin_tick = -1.0f;

	public float HeadY=0.5f;
	
	public CgSpeak()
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

				var uiRoot = Single<UIHandler>.Instance.MainPanel;
				if(uiRoot != null)
				{
					var inst = Single<UnitPoolMgr>.Instance.GetInstance<NPCDialog>("NPCDialog");
					inst.transform.parent = uiRoot;

					var plots = Single<GuideCenter>.Instance.GetPlotsByGroupID(dailog_id);
					if(plots != null && plots.Count > 0)
					{
						inst.Show(plots[0].chat, camera, target.transform, HeadY, Duration);
						Single<TimerMgr>.Instance.Wait(Duration,()=>Single<UnitPoolMgr>.Instance.Return(inst.gameObject));
					}
					else
					{
						Single<UnitPoolMgr>.Instance.Return(inst.gameObject);
					}
				}
			}
		}
	}
	
	public override void Release()
	{
		target = null;
	}

	public override void End()
	{
        begin_tick = -1.0f;
		target = null;
	}
}
