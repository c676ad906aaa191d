using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using DG.Tweening;
using Common.ResMgr;
using GameCore;


public class OrigPositionCondition : PositionCondition
{
    public override void OnStart()
    {
        Destination = AiMember.Value.Owner.GetAreaPos();
    }
}
