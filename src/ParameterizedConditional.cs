/*
 * Base class for table-driven conditions. It holds the task id, shared AI member and arguments
 * filled in by the factory, and OnStart copies ReferenceID into TaskIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class ParameterizedConditional : Conditional
{
	public int TaskId;
	public int TaskIndex;
	public SharedCoreAiBaseMember AiMember;
	public List<int> Parameters = new List<int>();

	public ParameterizedConditional()
	{
	}
	public override void OnStart()
	{
		base.OnStart();
		TaskIndex = this.ReferenceID;
	}
}
