/*
 * Conditional task that succeeds when the owner's parameterless CanUseSkill returns true and fails
 * otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class SpriteIsFree : Conditional
{
	public SharedCoreAiBaseMember AiMembers;

    public override TaskStatus OnUpdate()
    {
        if (AiMembers.Value.Owner.CanUseSkill())
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }

}
