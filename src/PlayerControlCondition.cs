/*
 * Returns Success while the global FightState IsPlayerControl flag is set and Failure otherwise,
 * without parameters.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


public class PlayerControlCondition : ParameterizedConditional
{


    public override TaskStatus OnUpdate()
    {
        return (Single<FightState>.Instance.IsPlayerControl) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
