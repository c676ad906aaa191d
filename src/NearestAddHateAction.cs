/*
 * Behavior-tree action that forces hate, by the amount in parameter 1, onto whichever sprite in
 * the engine list is closest to the owner.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class NearestAddHateAction : ParameterizedAction
{
    // param.
    public int HateValue;

    public override TaskStatus OnUpdate()
    {
        if (Parameters.Count > 1)
        {
            HateValue = Parameters[1];
        }

        CoreSprite target = null;
        float mindis = float.MaxValue;

        for (int i = 0; i < AiMember.Value.CoreEngine.GetSpriteList().Count; i++)
        {
            CoreSprite item = AiMember.Value.CoreEngine.GetSpriteList()[i];
            float dis = (item.GetPos() - AiMember.Value.Owner.GetPos()).magnitude;

            // The strict comparison keeps the first of equally close sprites; an empty list leaves
            // no target and still succeeds.
            if (dis < mindis)
            {
                mindis = dis;
                target = item;
            }
        }

        if (target != null)
        {
            AiMember.Value.Hater.ForceChange(target, HateValue, true);
        }

        return TaskStatus.Success;
    }
}
