/*
 * A PositionCondition whose Destination is set at start to the owner's area position from
 * GetAreaPos.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;


public class OrigPositionCondition : PositionCondition
{
    public override void OnStart()
    {
        Destination = AiMember.Value.Owner.GetAreaPos();
    }
}
