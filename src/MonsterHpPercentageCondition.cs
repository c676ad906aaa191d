/*
 * Succeeds as soon as any sprite whose monster sid equals MonsterId and lies within Radius has an
 * HP ratio, scaled so full HP is 10000, that satisfies the operator; if none qualifies it fails.
 * Parameters overwrite fields each update in the order radius, monster id, operator, percentage.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;



public class MonsterHpPercentageCondition : ParameterizedConditional
{

    public int Radius;

    public int MonsterId;

    public CompareType Operation;

    public int Percentage = 0;


    public override TaskStatus OnUpdate()
    {
        if(Parameters.Count > 0) Radius = Parameters[0];
        if(Parameters.Count > 1) MonsterId = Parameters[1];
        if(Parameters.Count > 2) Operation = (CompareType)Parameters[2];
        if(Parameters.Count > 3) Percentage = Parameters[3];


        TaskStatus state = TaskStatus.Failure;

        foreach (CoreSprite sprite in AiMember.Value.CoreEngine.GetSpriteList())
        {
            // Non-monsters get -1 and so never match a positive MonsterId; dead monsters are not
            // excluded, so one at 0 HP in range yields a ratio of 0.
            int sid = sprite.GetRawInfo().IsMonster() ? sprite.GetRawInfo().sid : -1;

            Vector3 dis = AiMember.Value.Owner.GetPos() - sprite.GetPos();
            float  dist = dis.magnitude;

            // Radius is compared without the 0.01 scaling used by the circle conditions.
            if (sid == MonsterId && dist < Radius)
            {
                // For example 300 of 1200 HP floors to 2500, which passes Less with 3000.
                int result = Mathf.FloorToInt(10000f * sprite.GetHp() / sprite.GetMaxHp());
                switch (Operation)
                {
                    case CompareType.Equal:
                        if (result == Percentage)
                            return TaskStatus.Success;
                        break;
                    case CompareType.Greater:
                        if (result > Percentage)
                            return TaskStatus.Success;
                        break;
                    case CompareType.Less:
                        if (result < Percentage)
                            return TaskStatus.Success;
                        break;
                    case CompareType.EqualGreater:
                        if (result >= Percentage)
                            return TaskStatus.Success;
                        break;
                    case CompareType.EqualLess:
                        if (result <= Percentage)
                            return TaskStatus.Success;
                        break;
                    default:
                        break;
                }
            }
        }

        return state;

    }
}
