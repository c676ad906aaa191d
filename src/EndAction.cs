/*
 * Closes each generated row Sequence: it counts one execution for its task id and restarts that
 * task's period at the current time.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class EndAction : ParameterizedAction
{
	public EndAction()
	{
	}

	public override TaskStatus OnUpdate()
	{
		AiTaskLimit task = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
		task.ExcutedTimes++;
		task.PeriodStartTime = Time.time;
        return TaskStatus.Success;
	}
}
