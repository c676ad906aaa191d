/*
 * Reports one Success after a PropRemoved event whose id equals PropId, which is read from
 * Parameters once in OnAwake. The handler stores the hit as EventReceived on this task's
 * AiTaskLimit, and OnUpdate consumes it.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class PropRemovedCondition : ParameterizedConditional
{
    public int PropId;

    public override void OnAwake()
    {
        if (Parameters.Count > 0) PropId = Parameters[0];
        Single<EventManager>.Instance.AddListener<int>("PropRemoved", PropRemoved);
    }

    void PropRemoved(int propId)
    {
        if (AiMember.Value.AiStatus == null) return;
        if (AiMember.Value.Owner == null) return;

        // Repeated matching events before the next update collapse into a single Success because
        // the flag is a boolean.
        if (PropId == propId)
        {
            AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
            limit.EventReceived = true;
        }
    }

    public override TaskStatus OnUpdate()
    {
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        if (limit.EventReceived)
        {
            limit.EventReceived = false;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;


    }

    public override void OnBehaviorComplete()
    {
        Single<EventManager>.Instance.RemoveListener<int>("PropRemoved", PropRemoved);
        // The guard lets teardown run when the member or its status is already gone; besides the
        // event flag it also clears DamageEventReceived on the shared limit.
        if (AiMember != null && AiMember.Value != null && AiMember.Value.AiStatus != null && AiMember.Value.AiStatus.TaskLimits != null)
        {
            AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
            limit.EventReceived = false;
            limit.DamageEventReceived = false;
        }
    }

    public override void OnEnd()
    {
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
        limit.EventReceived = false;
    }
}
