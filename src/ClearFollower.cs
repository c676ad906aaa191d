/*
 * Clears the owner's follower and sets its destination to its current position, then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class ClearFollower : ParameterizedAction
{
    public override TaskStatus OnUpdate()
    {
        AiMember.Value.Owner.SetFollower(null);
        AiMember.Value.DestinationPos = AiMember.Value.Owner.GetPos();
        return TaskStatus.Success;
    }
}
