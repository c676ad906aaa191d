using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using DG.Tweening;
using Common.ResMgr;


public class PlayerControlCondition : ParameterizedConditional
{


    public override TaskStatus OnUpdate()
    {
        return (Single<FightState>.Instance.IsPlayerControl) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
