/*
 * Compares the owner's absolute HP with a threshold using the configured operator, re-reading
 * operator then HP from Parameters on every update. HP is compared as a raw integer, not as a
 * fraction of maximum HP.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;


public class HpCondition : ParameterizedConditional
{
    public CompareType Operation;

    public int HP;




    public override TaskStatus OnUpdate()
    {
        if(Parameters.Count > 0) Operation = (CompareType)Parameters[0];
        if(Parameters.Count > 1) HP = Parameters[1];



        // Each case reads HP afresh, and an undefined operator value reaches the default and
        // returns Failure; for example Less with 100 succeeds at 99 HP and fails at 100.
        switch (Operation)
        {
            case CompareType.Equal:
                return (AiMember.Value.Owner.GetHp() == HP ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.Greater:
                return (AiMember.Value.Owner.GetHp() > HP ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.Less:
                return (AiMember.Value.Owner.GetHp() < HP ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.EqualGreater:
                return (AiMember.Value.Owner.GetHp() >= HP ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.EqualLess:
                return (AiMember.Value.Owner.GetHp() <= HP ? TaskStatus.Success : TaskStatus.Failure);
            default:
                break;
        }
        return TaskStatus.Failure;
    }
}
