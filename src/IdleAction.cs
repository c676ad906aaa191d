/*
 * Stops the owner: a finish-move action is queued only while it is moving, but the navigation stop
 * always runs and the task succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class IdleAction : ParameterizedAction
{
    public override TaskStatus OnUpdate()
    {
        if (AiMember.Value.Owner.IsMoving())
        {
            var op = new RaFinishMove(AiMember.Value.Owner.GetID());
            AiMember.Value.ActionList.Add(op);
        }
        NavigationHelper.StopMove(AiMember.Value);

        return TaskStatus.Success;
    }
}
