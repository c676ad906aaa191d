using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using DG.Tweening;
using Common.ResMgr;


public class HalfAutoFightCondition : ParameterizedConditional
{


    public override TaskStatus OnUpdate()
    {
        return (Single<FightState>.Instance.IsHalfAuto) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
