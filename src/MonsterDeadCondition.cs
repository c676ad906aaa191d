/*
 * Turns SpriteDead events into a one-shot Success: the handler flags this task's AiTaskLimit when
 * the dead sprite is a monster with the given id near the owner, and the next OnUpdate returns
 * Success and clears the flag. Radius and MonsterId come from Parameters once in OnAwake. OnEnd
 * and OnBehaviorComplete both clear the flag, and the latter also unsubscribes.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;
using System.Collections.Generic;

public class MonsterDeadCondition : ParameterizedConditional
{
    ///怪物死亡检查半径
    public int Radius;
    ///怪物Id
    public int MonsterId;

    private Dictionary<int, int> mMonsterHpMap = new Dictionary<int, int>();


    public override void OnAwake()
    {
        if (Parameters.Count > 0) Radius = Parameters[0];
        if (Parameters.Count > 1) MonsterId = Parameters[1];

        Single<EventManager>.Instance.AddListener<CoreSprite>("SpriteDead", SpriteDead);
    }

    public override TaskStatus OnUpdate()
    {

        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        TaskStatus result = limit.EventReceived ? TaskStatus.Success : TaskStatus.Failure;

        limit.EventReceived = false;

        return result;
    }

    void SpriteDead(CoreSprite sprite)
    {
        if (AiMember.Value.AiStatus == null) return;
        if (AiMember.Value.Owner == null) return;

        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        // Non-monsters get -1, so a MonsterId of -1 would match any dead non-monster sprite.
        int sid = sprite.GetRawInfo().IsMonster() ? sprite.GetRawInfo().sid : -1;

        float dis = (AiMember.Value.Owner.GetPos() - sprite.GetPos()).magnitude;


        // Radius is compared unscaled here, unlike the cast and circle checks, so a value of 300
        // is taken as 300 units.
        if (sid == MonsterId && dis < Radius)
        {
            limit.EventReceived = true;
        }
    }

    public override void OnBehaviorComplete()
    {
        Single<EventManager>.Instance.RemoveListener<CoreSprite>("SpriteDead", SpriteDead);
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
