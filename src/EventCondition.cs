/*
 * Latches a named no-argument event: OnAwake subscribes by EventName, the handler sets a private
 * flag, and every later update succeeds until OnBehaviorComplete unsubscribes and clears it.
 * Unlike the other event conditions here, the flag lives on the task itself rather than in the
 * shared task limit, and OnUpdate does not reset it.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

[TaskIcon("{SkinColor}HasReceivedEventIcon.png")]
public class EventCondition : ParameterizedConditional
{
    public string EventName;

    private bool EventReceived = false;

    public override void OnAwake()
    {
        // EventName must be set before awake, since removal uses whatever name is current at
        // completion.
        Single<EventManager>.Instance.AddListener(EventName, Handle);
    }
    public override TaskStatus OnUpdate()
    {
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        TaskStatus result = EventReceived ? TaskStatus.Success : TaskStatus.Failure;

        return result;
    }
    void Handle()
    {
        if(AiMember.Value.AiStatus == null) return ;

        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        EventReceived = true;
    }

    public override void OnBehaviorComplete()
    {
        Single<EventManager>.Instance.RemoveListener(EventName, Handle);
        if(AiMember != null && AiMember.Value != null && AiMember.Value.AiStatus != null && AiMember.Value.AiStatus.TaskLimits != null)
        {
            AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
            EventReceived = false;
        }
    }
    public override void OnEnd()
    {
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
    }
}
