/*
 * Empties the AI member's skill filter list and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class ClearSkillFilterAction : ParameterizedAction
{
    public override TaskStatus OnUpdate()
    {
        AiMember.Value.SkillFilter.Clear();
        return TaskStatus.Success;
    }
}
