/*
 * Compares the owner's HP ratio, scaled so that full HP gives 10000, with a threshold taken from
 * Parameters in the order operator, threshold.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;


public class HpPercentageCondition : ParameterizedConditional
{
    public CompareType Operation;

    public int Percentage;



    public override TaskStatus OnUpdate()
    {
        if(Parameters.Count > 0) Operation = (CompareType)Parameters[0];
        if(Parameters.Count > 1) Percentage = Parameters[1];

        // The multiplication is done in float before flooring, so 150 of 200 HP gives 7500 and 1
        // of 3 HP gives 3333; a Percentage of 5000 therefore means half health.
        int result = Mathf.FloorToInt(10000f * AiMember.Value.Owner.GetHp()/AiMember.Value.Owner.GetMaxHp());

        switch (Operation)
        {
            case CompareType.Equal:
                return (result == Percentage ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.Greater:
                return (result > Percentage ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.Less:
                return (result < Percentage ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.EqualGreater:
                return (result >= Percentage ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.EqualLess:
                return (result <= Percentage ? TaskStatus.Success : TaskStatus.Failure);
            default:
                break;
        }
        return TaskStatus.Failure;
    }
}
