/*
 * Counts living monsters, other than the owner, within a radius and compares the count with a
 * target number. A sprite's monster id is its raw info sid, or -1 for non-monsters; MonsterId 0
 * accepts any monster, while a positive value matches only that id. Parameters overwrite fields
 * each update in the order distance, monster id, operator, number.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class CircleMonsterNumCondition : ParameterizedConditional
{
    ///距离
    public int Distance;
    /// 目标怪物Id
    public int MonsterId;
    /// 算子
    public CompareType Operation;


    /// 比较符
    public int CompareOperation;
    /// 数量
    public int Number;




    public override TaskStatus OnUpdate()
    {
        // Distance stays an integer here and is scaled at the comparison instead, so 500 means a
        // 5.0 unit radius.
        if(Parameters.Count > 0) Distance = Parameters[0];
        if(Parameters.Count > 1) MonsterId = Parameters[1];
        if(Parameters.Count > 2) Operation = (CompareType)Parameters[2];
        if(Parameters.Count > 3) Number = Parameters[3];

        CoreSprite self = AiMember.Value.Owner;
        int count = AiMember.Value.CoreEngine.GetSpriteList().FindAll((sprite) =>
        {
            int sid = sprite.GetRawInfo().IsMonster() ? sprite.GetRawInfo().sid : -1;
            if (sprite.GetHp() > 0)
            {
                // With a negative MonsterId neither branch holds and nothing is counted, so the
                // count is always 0.
                if (sprite != self && ((MonsterId > 0 && sid == MonsterId) || (MonsterId == 0 && sid != -1)))
                {
                    float dis = (self.GetPos() - sprite.GetPos()).magnitude;
                    return dis < Distance * 0.01f;
                }
            }
            return false;
        }).Count;

        switch (Operation)
        {
            case CompareType.Equal:
                if (count == Number)
                    return TaskStatus.Success;
                break;
            case CompareType.Greater:
                if (count > Number)
                    return TaskStatus.Success;
                break;
            case CompareType.Less:
                if (count < Number)
                    return TaskStatus.Success;
                break;
            case CompareType.EqualGreater:
                if (count >= Number)
                    return TaskStatus.Success;
                break;
            case CompareType.EqualLess:
                if (count <= Number)
                    return TaskStatus.Success;
                break;
            default:
                break;
        }
        return TaskStatus.Failure;
    }
}
