/*
 * Succeeds only while the shared fight state reports that auto-fight is on, and fails otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;


public class AutoFightCondition : ParameterizedConditional
{
    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        return (bool)Single<FightState>.Instance.IsAutoFight ? TaskStatus.Success : TaskStatus.Failure;
    }
} 
