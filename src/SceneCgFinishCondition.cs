/*
 * Succeeds once after a SceneCgFinish event while the most recent PlaySceneCg name equals CgName.
 * Two listeners cooperate: SetCgName records the name from each PlaySceneCg, and BattleFinished
 * checks that record on finish and flags this task's AiTaskLimit if it matches, provided the awake
 * guide is active and the owner exists. OnUpdate consumes the flag.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class SceneCgFinishCondition : ParameterizedConditional
{
    /// CG 名字
    public string CgName = string.Empty;


    private string mRecevieCgName;

    public override void OnAwake()
    {
        Single<EventManager>.Instance.AddListener("SceneCgFinish", BattleFinished);
        Single<EventManager>.Instance.AddListener<string>("PlaySceneCg", SetCgName);
    }

    void SetCgName(string name)
    {
        // Only the latest name is kept, so if another CG starts before the finish event the
        // earlier name is lost.
        mRecevieCgName = name;
    }
    public override TaskStatus OnUpdate()
    {
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        TaskStatus result = limit.EventReceived ? TaskStatus.Success : TaskStatus.Failure;

        limit.EventReceived = false;

        return result;
    }

    void BattleFinished()
    {
        if (!Single<GuideCenter>.Instance.IsInAwakeGuide) return;
        if (AiMember.Value.Owner == null) return;
        Debug.Log("BattleFinished");
        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        // The comparison is ordinal string equality, so names must match exactly, including case.
        if (CgName == mRecevieCgName)
            limit.EventReceived = true;
    }

    public override void OnBehaviorComplete()
    {
        Single<GameCore.EventManager>.Instance.RemoveListener("SceneCgFinish", BattleFinished);
        Single<EventManager>.Instance.RemoveListener<string>("PlaySceneCg", SetCgName);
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
