/*
 * Succeeds while the owner's IsInFightArea reports true and fails otherwise; no parameters are
 * read.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;


public class FightAreaCondition : ParameterizedConditional
{

    public override TaskStatus OnUpdate()
    {
        if (AiMember.Value.Owner.IsInFightArea()) return TaskStatus.Success;
        return TaskStatus.Failure;
    }
}
