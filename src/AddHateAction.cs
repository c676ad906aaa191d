/*
 * Behavior-tree action that adds one point of hate toward the owner's current hate target, if it
 * has one, and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class AddHateAction : ParameterizedAction
{
    public override TaskStatus OnUpdate()
    {
        var currentTarget = AiMember.Value.Hater.GetTarget();

        if (currentTarget != null)
        {
            AiMember.Value.Hater.ForceChange(currentTarget, 1, true);
        }

        return TaskStatus.Success;
    }
}
