/*
 * Replaces the owner's hate tracker with a new NewBornHater and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class ChangeHater : ParameterizedAction
{
    public override TaskStatus OnUpdate()
    {
        AiMember.Value.Hater = new NewBornHater(AiMember.Value.Owner);
        return TaskStatus.Success;
    }
}
