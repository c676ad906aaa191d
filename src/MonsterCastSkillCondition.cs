/*
 * Listens for SkillCast events and reports Success on the next update after a matching cast is
 * seen. The handler sets EventReceived on this task's AiTaskLimit when the caster's sid equals
 * MonsterId, the skill id matches and the caster is within the radius; OnUpdate reads and clears
 * that flag, so each match yields one Success. Parameters are read once in OnAwake, before
 * subscribing.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;


public class MonsterCastSkillCondition : ParameterizedConditional
{

    public int Radius;
    public int MonsterId;
    public int SkillId = 0;

    public override void OnAwake()
    {
        if (Parameters.Count > 0) Radius = Parameters[0];
        if (Parameters.Count > 1) MonsterId = Parameters[1];
        if (Parameters.Count > 2) SkillId = Parameters[2];

        Single<EventManager>.Instance.AddListener<DamageRecord>("SkillCast", SkillCast);
    }

    public override TaskStatus OnUpdate()
    {

        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        TaskStatus result = limit.EventReceived ? TaskStatus.Success : TaskStatus.Failure;

        limit.EventReceived = false;

        return result;
    }

    void SkillCast(DamageRecord record)
    {
        if (AiMember.Value.AiStatus == null) return;

        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        // Heroes map to sid 0, so MonsterId 0 matches casts by any hero.
        int sid = !record.Caster.IsHero() ? record.Caster.GetRawInfo().sid : 0;
        if (sid == MonsterId && record.SkillId == SkillId)
        {
            if (AiMember.Value.Owner == null) return;

            float dis = (record.Caster.GetPos() - AiMember.Value.Owner.GetPos()).magnitude;

            // Radius is scaled by 100 and compared strictly: 300 accepts casters closer than 3.0
            // units.
            if (Radius * 0.01f > dis)
            {
                limit.EventReceived = true;
            }
        }
    }

    public override void OnBehaviorComplete()
    {
        Single<EventManager>.Instance.RemoveListener<DamageRecord>("SkillCast", SkillCast);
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
