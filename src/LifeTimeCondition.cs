/*
 * Succeeds once Time.time passes the AI's AwakeUpTime plus a delay parameter divided by 1000, so
 * 2500 means 2.5 seconds after awake.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class LifeTimeCondition : ParameterizedConditional
{
    public float TargetTime;


    public override TaskStatus OnUpdate()
    {
        if(Parameters.Count > 0) TargetTime = AiMember.Value.AiStatus.AwakeUpTime + Parameters[0] / 1000f;



        if (TargetTime < Time.time)
            return TaskStatus.Success;
        return TaskStatus.Failure;

    }
}
