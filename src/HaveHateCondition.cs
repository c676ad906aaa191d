/*
 * Succeeds whenever the AI member's Hater reports any hate, otherwise fails; no parameters are
 * read.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;


public class HaveHateCondition : ParameterizedConditional
{


    public override TaskStatus OnUpdate()
    {
        if (AiMember.Value.Hater.HaveHate()) return TaskStatus.Success;
        return TaskStatus.Failure;
    }
}
