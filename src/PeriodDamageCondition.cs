/*
 * Delegates a damage-over-period test to a DamagePerPeriodChecker created lazily for this task and
 * stored on its AiTaskLimit.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class PeriodDamageCondition : ParameterizedConditional
{
    /// 检测时间 
    public float Period;

    /// 检测类型
    public CheckDamageType DamageType;

    /// 算子
    public CompareType Operation;

    /// 伤害值
    public int Damage;


    public override TaskStatus OnUpdate()
    {
        // A period of 1500 becomes 1.5.
        if(Parameters.Count > 0) Period = Parameters[0]/1000f;
        if(Parameters.Count > 1) DamageType = (CheckDamageType)Parameters[1];
        if(Parameters.Count > 2) Operation = (CompareType)Parameters[2];
        if(Parameters.Count > 3) Damage = Parameters[3];


        AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);

        // Creating it only when absent keeps one checker per task limit, also registered in the
        // member's DamageCheckers list.
        if (limit.DamageChecker == null)
        {
            limit.DamageChecker = new DamagePerPeriodChecker(this, limit);
            AiMember.Value.DamageCheckers.Add(limit.DamageChecker);
        }

        return limit.DamageChecker.IsPassed() ? TaskStatus.Success : TaskStatus.Failure;

    }
}
