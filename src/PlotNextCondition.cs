/*
 * Waits for a PlotNext event carrying this task's PlotId and turns it into one Success on the next
 * update. The handler ignores events unless GuideCenter reports IsInAwakeGuide and the owner
 * exists, then sets EventReceived on this task's AiTaskLimit; OnUpdate reads and clears it, and
 * OnEnd or OnBehaviorComplete clear it too, the latter after unsubscribing.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class PlotNextCondition : ParameterizedConditional
{
    /// 剧情ID  全局唯一的
    public int PlotId;



    public override void OnAwake()
    {
        Single<EventManager>.Instance.AddListener<int>("PlotNext", PlotEventHandler);
    }
    public override TaskStatus OnUpdate()
    {
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        TaskStatus result = limit.EventReceived ? TaskStatus.Success : TaskStatus.Failure;

        limit.EventReceived = false;

        return result;
    }

    void PlotEventHandler(int plotId)
    {
        if (!Single<GuideCenter>.Instance.IsInAwakeGuide) return;
        if (AiMember.Value.Owner == null) return;

        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        // Events for other plot ids leave the flag untouched, so an earlier match still pending is
        // kept.
        if (PlotId == plotId)
            limit.EventReceived = true;
    }

    public override void OnBehaviorComplete()
    {
        Single<EventManager>.Instance.RemoveListener<int>("PlotNext", PlotEventHandler);
        if (AiMember != null && AiMember.Value != null && AiMember.Value.AiStatus != null && AiMember.Value.AiStatus.TaskLimits != null)
        {
            AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
            limit.EventReceived = false;
        }
    }
    public override void OnEnd()
    {
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
        limit.EventReceived = false;
    }
}
