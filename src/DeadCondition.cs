/*
 * Fires once, on the update where the owner's HP drops from positive to zero or below, by
 * remembering the HP seen on the previous update. Because the memory starts at 0, an owner already
 * dead on the first update never triggers it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class DeadCondition : ParameterizedConditional
{
    private int mLastHp = 0;
    public override TaskStatus OnUpdate()
    {
        if(mLastHp > 0 && AiMember.Value.Owner.GetHp() <= 0)
        {
            mLastHp = AiMember.Value.Owner.GetHp();
            return TaskStatus.Success;
        }
        
        mLastHp = AiMember.Value.Owner.GetHp();
        return TaskStatus.Failure;
    }
}
