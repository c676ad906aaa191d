/*
 * Mirrors the global FightState IsHalfAuto flag as Success or Failure on every update, with no
 * parameters.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


public class HalfAutoFightCondition : ParameterizedConditional
{


    public override TaskStatus OnUpdate()
    {
        return (Single<FightState>.Instance.IsHalfAuto) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
