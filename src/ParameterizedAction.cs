/*
 * Base class for table-driven actions. The factory fills ActionId, TaskId, AiMember and
 * Parameters; OnStart records the start time and takes the first argument as Delay.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

public class ParameterizedAction : Action 
{
	public int ActionId;
	public int TaskId;
	public SharedCoreAiBaseMember AiMember;
	public List<int> Parameters = new List<int>();
	public int Delay = 0;
	protected float mStartTime = 0;
	protected float mPauseTime = 0;
	
	public ParameterizedAction()
	{
	}

	public override void OnStart()
	{
		mStartTime = Time.time;
		if (Parameters.Count > 0)
		{
			// With no arguments, Delay keeps its existing value, which starts at 0.
			Delay = Parameters[0];
		}
	}
	public override TaskStatus OnUpdate()
	{
		return base.OnUpdate();
	}
}
