/*
 * Counts living sprites on other teams inside a horizontal sector in front of the owner and
 * compares the count with Number. Parameters supply operator, number and distance in that order;
 * Degree, the full sector angle, keeps its field value.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;


public class SectorEnermyNumCondition : ParameterizedConditional
{
    /// 算子
    public CompareType Operation;

    /// 数量
    public int Number;
    /// 比较符
    public int CompareOperation;
    /// 距离
    public float Distance;
    /// 角度
    public int Degree;

    public override TaskStatus OnUpdate()
    {
        if(Parameters.Count > 0) Operation = (CompareType)Parameters[0];
        if(Parameters.Count > 1) Number = Parameters[1];
        if(Parameters.Count > 2) Distance = Parameters[2] * 0.01f;

        CoreSprite self = AiMember.Value.Owner;
        int count = AiMember.Value.CoreEngine.GetSpriteList().FindAll((sprite) =>
        {
            if (sprite.GetTeam() != self.GetTeam() && sprite.GetHp() > 0)
            {
                Vector3 selfToSprite = sprite.GetPos() - self.GetPos();
                Vector3 forward = self.GetFowrad().normalized;
                // Zeroing y projects both vectors onto the ground plane, so height differences
                // affect neither the distance nor the angle.
                selfToSprite.y = 0;
                forward.y = 0;

                float dis = selfToSprite.magnitude;
                selfToSprite.Normalize();
                // Half the angle is tested on each side of forward: with Degree 90 the threshold
                // is cos 45°, about 0.707, so sprites up to 45° off-axis count; the test is
                // strict, so a sprite exactly on the edge is excluded.
                return dis <= Distance && Vector3.Dot(selfToSprite, forward) > Mathf.Cos(Mathf.Deg2Rad * Degree / 2);
            }
            return false;
        }).Count;

        switch (Operation)
        {
            case CompareType.Equal:
                return (count == Number ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.Greater:
                return (count > Number ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.Less:
                return (count < Number ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.EqualGreater:
                return (count >= Number ? TaskStatus.Success : TaskStatus.Failure);
            case CompareType.EqualLess:
                return (count <= Number ? TaskStatus.Success : TaskStatus.Failure);
            default:
                return TaskStatus.Failure;
        }

    }
}
