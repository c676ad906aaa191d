/*
 * Counts living sprites on other teams that lie within a radius of the AI owner and carry a given
 * effect id in their buffer type list, then compares that count with a target number. Parameters,
 * when present, overwrite the inspector fields on every update in the order distance, effect id,
 * operator, number, so a shorter list keeps the remaining field values.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class CircleEnermyOwnEffectCondition : ParameterizedConditional
{
    /// ------------协议参数 
    /// 算子
    public CompareType Operation;

    /// 目标效果Id
    public int EffectId = 0;

    /// 目标数量
    public int Number;
    /// 比较符
    public int CompareOperation;
    /// 距离
    public float Distance;


    public override TaskStatus OnUpdate()
    {
        // A raw distance of 350 becomes 3.5 world units; the test below is strict, so a sprite
        // exactly 3.5 away is not counted.
        if(Parameters.Count > 0) Distance = Parameters[0] * 0.01f;
        if(Parameters.Count > 1) EffectId = Parameters[1];
        if(Parameters.Count > 2) Operation = (CompareType)Parameters[2];
        if(Parameters.Count > 3) Number = Parameters[3];

        CoreSprite self = AiMember.Value.Owner;
        int count = AiMember.Value.CoreEngine.GetSpriteList().FindAll((sprite) =>
        {
            if (sprite.GetTeam() != self.GetTeam() && sprite.GetHp() > 0)
            {
                float dis = (self.GetPos() - sprite.GetPos()).magnitude;

                bool hasEffect = sprite.GetBufferTypeList().Contains(EffectId);

                return dis < Distance && hasEffect;
            }
            return false;
        }).Count;

        // An operator value outside the five listed cases falls through to Failure.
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
