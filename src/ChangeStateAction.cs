/*
 * Behavior-tree action that switches the owner's AI state to the id in parameter 1, after running
 * the base update first. In a networked fight only a sprite allowed to send master messages
 * broadcasts the change and applies it; offline it is applied directly.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class ChangeStateAction : ParameterizedAction
{
    // param
    public int State;

    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();

        if (Parameters.Count > 1)
        {
            State = Parameters[1];
        }

        if (GameCore.Single<FightState>.Instance.NeedSocket())
        {
            if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
            {
                DmAiChangeState change = new DmAiChangeState(AiMember.Value.Owner.GetID(), State);
                OnlineMgr.GetSingle().SendSyncInfo(change.GetMsg(), change);
                ChangeState(AiMember.Value.Owner.GetID(), State);
            }
        }
        else
        {
            ChangeState(AiMember.Value.Owner.GetID(), State);
        }

        return TaskStatus.Success;
    }

    /// <summary>
    /// Static and keyed by sprite id, so it needs no task instance; unknown members or members
    /// without status are ignored.
    /// </summary>
    public static void ChangeState(int sprite, int stateId)
    {
        CoreAiBaseMember aiMember = God.GetSingle().GetEngine().Core.GetAiBrain().GetAiMember(sprite);

        if (aiMember != null && aiMember.AiStatus != null)
        {
            // Warnings are logged only for sprite ids above 10.
            if (aiMember.Owner.GetID() > 10)
                UnityEngine.Debug.LogWarningFormat("[{0}] change state ({1} => {2})", aiMember.Owner.GetID(), aiMember.AiStatus.StateId, stateId);

            // The state changes before ClearInvalidDamageChecker runs with the same new id.
            aiMember.AiStatus.ChageState(stateId);
            aiMember.ClearInvalidDamageChecker(stateId);
        }
    }
}
