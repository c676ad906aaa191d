using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using DG.Tweening;
using Common.ResMgr;
using GameCore;


public class HaveHateCondition : ParameterizedConditional
{


    public override TaskStatus OnUpdate()
    {
        if (AiMember.Value.Hater.HaveHate()) return TaskStatus.Success;
        return TaskStatus.Failure;
    }
}
