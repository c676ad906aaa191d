/*
 * Behavior-tree action that reactivates the owner's AI task limit named by parameter 1, the
 * counterpart of CloseTaskAction. In a networked fight only a master-message sender broadcasts and
 * applies it; offline it is applied directly.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class OpenTaskAction : ParameterizedAction
{
    // param
    public int OpenTaskId;

    public override TaskStatus OnUpdate()
    {
        if (Parameters.Count > 1)
        {
            OpenTaskId = Parameters[1];
        }

        if (GameCore.Single<FightState>.Instance.NeedSocket())
        {
            if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
            {
                DmAiOpenTask task = new DmAiOpenTask(AiMember.Value.Owner.GetID(), OpenTaskId);
                OnlineMgr.GetSingle().SendSyncInfo(task.GetMsg(), task);
                OpenTask(AiMember.Value.Owner.GetID(), OpenTaskId);
            }
        }
        else
        {
            OpenTask(AiMember.Value.Owner.GetID(), OpenTaskId);
        }

        return TaskStatus.Success;
    }

    /// <summary>
    /// Static and keyed by sprite id, so it needs no task instance.
    /// </summary>
    public static void OpenTask(int spriteId, int taskId)
    {
        CoreAiBaseMember aiMember = God.GetSingle().GetEngine().Core.GetAiBrain().GetAiMember(spriteId);

        if (aiMember != null && aiMember.AiStatus != null)
        {
            // Only existing limits are switched on; an unknown id or a missing member does
            // nothing.
            AiTaskLimit limit = (aiMember.AiStatus.TaskLimits.ContainsKey(taskId)) ? aiMember.AiStatus.GetAiTaskLimit(taskId) : null;

            if (limit != null)
            {
                limit.IsActive = true;
            }
        }
    }
}
