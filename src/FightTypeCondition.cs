/*
 * Succeeds when the global FightState's current fight type equals the configured Type, which
 * defaults to UNDER and is not read from Parameters.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


public class FightTypeCondition : ParameterizedConditional
{
    public FightType Type = FightType.UNDER;

    public override TaskStatus OnUpdate()
    {
        bool success = Single<FightState>.Instance.currentFightType == Type;
        return success ? TaskStatus.Success : TaskStatus.Failure;
    }
}
