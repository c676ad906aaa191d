/*
 * Copies the current hate and love targets from Hater and Lover into the member and onto the owner
 * sprite, succeeding every tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class SetTargetLover : Action
{
	public SharedCoreAiBaseMember AiMember;

    public override TaskStatus OnUpdate()
    {
        AiMember.Value.Target = AiMember.Value.Hater.GetTarget();
        AiMember.Value.LoveTarget = AiMember.Value.Lover.GetTarget();
        AiMember.Value.Owner.SetEnemy(AiMember.Value.Target);
        AiMember.Value.Owner.SetLover(AiMember.Value.LoveTarget);
        return TaskStatus.Success;
    }
}
