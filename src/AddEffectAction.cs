/*
 * Reads the effect id, lets the base action run, then applies the effect locally or, in socket
 * fights, only when SendMasterMsg allows it after syncing the change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class AddEffectAction : ParameterizedAction {

    public int EffectId;
    public AddEffectAction() : base() {
    }


    public override TaskStatus OnUpdate() {
        // Parameters[1] replaces the serialized EffectId only when at least two parameters exist.
        if (this.Parameters.Count > 1) {
            this.EffectId = this.Parameters[1];
        }
        base.OnUpdate();

        if (Single<FightState>.Instance.NeedSocket()) {
            // When this returns false, nothing is sent or applied, yet Success is still returned.
            if (AIHelper.SendMasterMsg(this.AiMember.Value.Owner)) {
                DmAiAddEffect dm = new DmAiAddEffect(this.AiMember.Value.Owner.GetID(), this.EffectId);
                OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
                AddEffect(this.AiMember.Value.Owner, this.EffectId, this.AiMember.Value.ActionList);
            }
        } else {
            AddEffect(this.AiMember.Value.Owner, this.EffectId, this.AiMember.Value.ActionList);
        }

        return TaskStatus.Success;
    }


    public static void AddEffect(CoreSprite sprite, int effect_id, List<IAction> alist) {
        CoreEngine engine = God.GetSingle().GetEngine().Core;
        // The owner sprite is passed as both source and target.
        engine.TakeEffect(engine, 0, effect_id, 1, sprite, sprite, alist);
    }
}
