/*
 * Behavior-tree action that deactivates the owner's AI task limit named by parameter 1. In a
 * networked fight only a sprite allowed to send master messages broadcasts the close and applies
 * it; offline it is applied directly. It always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class CloseTaskAction : ParameterizedAction
{
    // param
    public int CloseTaskId;
    
    public override TaskStatus OnUpdate()
    {
        if (Parameters.Count > 1)
        {
            CloseTaskId = Parameters[1];
        }

        if (GameCore.Single<FightState>.Instance.NeedSocket())
        {
            if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
            {
                DmAiCloseTask task = new DmAiCloseTask(AiMember.Value.Owner.GetID(), CloseTaskId);
                OnlineMgr.GetSingle().SendSyncInfo(task.GetMsg(), task);
                CloseTask(AiMember.Value.Owner.GetID(), CloseTaskId);
            }
        }
        else
        {
            CloseTask(AiMember.Value.Owner.GetID(), CloseTaskId);
        }

        return TaskStatus.Success;
    }

    public static void CloseTask(int spriteId, int taskId)
    {
        CoreAiBaseMember aiMember = God.GetSingle().GetEngine().Core.GetAiBrain().GetAiMember(spriteId);

        if (aiMember != null && aiMember.AiStatus != null)
        {
            // The key is checked first, so an unknown task id, like a missing member, leaves
            // everything unchanged.
            AiTaskLimit limit = (aiMember.AiStatus.TaskLimits.ContainsKey(taskId)) ? aiMember.AiStatus.GetAiTaskLimit(taskId) : null;
            
            if (limit != null)
            {
                limit.IsActive = false;
            }
        }
    }
}
