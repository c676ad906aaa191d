/*
 * Asks the hate list to switch the owner's target using the core engine, then always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;


public class SelectOtherTargetAction : ParameterizedAction
{
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		AiMember.Value.Hater.ChangeTarget(AiMember.Value.CoreEngine);
		
		base.OnUpdate();
		
		return TaskStatus.Success;
	}
}
