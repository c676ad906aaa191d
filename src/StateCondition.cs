/*
 * Succeeds only while the AI status is in the state given by State.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 状态切换
/// Param1 : 状态Id
/// </summary>
public class StateCondition : ParameterizedConditional
{
	public int State;

	public override TaskStatus OnUpdate()
	{
		if (AiMember.Value.AiStatus.StateId == State)
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
