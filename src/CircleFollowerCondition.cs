/*
 * Succeeds when the owner's follower exists and its straight-line distance to the owner satisfies
 * the configured comparison; with no follower the check fails. The parameter order here is
 * operator first, then distance, unlike the counting conditions.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class CircleFollowerCondition : ParameterizedConditional
{

    /// 算子
    public CompareType Operation;

    /// 距离
    public float Distance;



    public override TaskStatus OnUpdate()
    {
        if(Parameters.Count > 0) Operation = (CompareType)Parameters[0];
        // Distance arrives scaled by 100, e.g. 250 gives 2.5 units.
        if(Parameters.Count > 1) Distance = Parameters[1] * 0.01f;

        CoreSprite self = AiMember.Value.Owner;

        CoreSprite target = self.GetFollower();
        if (target != null)
        {
            float dis = (target.GetPos() - self.GetPos()).magnitude;

            switch (Operation)
            {
                // Equal compares floats exactly, so it succeeds only when the computed magnitude
                // matches the scaled distance bit for bit.
                case CompareType.Equal:
                    if (dis == Distance)
                        return TaskStatus.Success;
                    break;
                case CompareType.Greater:
                    if (dis > Distance)
                        return TaskStatus.Success;
                    break;
                case CompareType.Less:
                    if (dis < Distance)
                        return TaskStatus.Success;
                    break;
                case CompareType.EqualGreater:
                    if (dis >= Distance)
                        return TaskStatus.Success;
                    break;
                case CompareType.EqualLess:
                    if (dis <= Distance)
                        return TaskStatus.Success;
                    break;
                default:
                    break;
            }
        }

        return TaskStatus.Failure;

    }
}
