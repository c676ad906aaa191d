/*
 * Compares the owner's current MP with a threshold using the chosen comparison, and succeeds when
 * the comparison holds. When script parameters are present, they overwrite the inspector fields on
 * every tick. Index 0 is the comparison and index 1 is the threshold. A missing parameter leaves
 * the last value in place.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;


/// <summary>
/// MP对比
/// </summary>
public class CheckMpCondition : ParameterizedConditional
{
	public CompareType Operation;
	public int MP = 0;
	
    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
		if (Parameters.Count > 0)
		{
			Operation = (CompareType)Parameters[0];
		}
		if (Parameters.Count > 1)
		{
			MP = Parameters[1];
		}
		
        switch (this.Operation) 
		{
			case CompareType.Equal:
				return (AiMember.Value.Owner.GetMp() == MP ? TaskStatus.Success : TaskStatus.Failure);
			case CompareType.Greater:
				return (AiMember.Value.Owner.GetMp() > MP ? TaskStatus.Success : TaskStatus.Failure);
			case CompareType.Less:
				return (AiMember.Value.Owner.GetMp() < MP ? TaskStatus.Success : TaskStatus.Failure);
			case CompareType.EqualGreater:
				return (AiMember.Value.Owner.GetMp() >= MP ? TaskStatus.Success : TaskStatus.Failure);
			case CompareType.EqualLess:
				return (AiMember.Value.Owner.GetMp() <= MP ? TaskStatus.Success : TaskStatus.Failure);
		}
		
		// Reached only when the comparison value matches none of the five cases, which counts as
		// failure.
		return TaskStatus.Failure;
	
	}
} 
