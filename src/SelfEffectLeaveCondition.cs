/*
 * Behaviour-tree condition that succeeds when a given effect leaves its owner. It subscribes to
 * "FightEffectLeave" in OnAwake, and the handler sets EventReceived on the AiTaskLimit for TaskId
 * when the player id and effect id match. OnUpdate reports the flag once and clears it, and OnEnd
 * and OnBehaviorComplete reset it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

/// <summary>
/// 自身效果离开
/// Param1 : 效果Id
/// </summary>
public class SelfEffectLeaveCondition : ParameterizedConditional
{
	public int EffectId;

	public override void OnAwake()
	{
		base.OnAwake ();
		if (Parameters.Count > 0)
		{
			EffectId = Parameters [0];
		}
		Single<EventManager>.Instance.AddListener<EffectNotifyInfo>("FightEffectLeave", FightEffectLeave);
	}

	public override TaskStatus OnUpdate()
	{
		AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
		// Read-and-clear means one leave event gives exactly one Success.
		TaskStatus result = taskLimit.EventReceived ? TaskStatus.Success : TaskStatus.Failure;
		taskLimit.EventReceived = false;
		return result;
	}

	private void FightEffectLeave(EffectNotifyInfo info)
	{
		if (AiMember.Value.AiStatus == null)
		{
			return;
		}
		if (AiMember.Value.Owner == null)
		{
			return;
		}
		// The event must name both the owner's id and the configured effect id before the flag is
		// set.
		if (info.player_id == AiMember.Value.Owner.GetID() && info.effect_id == EffectId)
		{
			AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
			taskLimit.EventReceived = true;
		}
	}

	/// <summary>
	/// Removes the listener, and resets the flag only if the AI member, its status and its task
	/// limits still exist.
	/// </summary>
	public override void OnBehaviorComplete()
	{
		Single<EventManager>.Instance.RemoveListener<EffectNotifyInfo>("FightEffectLeave", FightEffectLeave);
		if (AiMember != null 
			&& AiMember.Value != null 
			&& AiMember.Value.AiStatus != null
			&& AiMember.Value.AiStatus.TaskLimits != null)
		{
			AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
			taskLimit.EventReceived = false;
		}
	}

	public override void OnEnd ()
	{
		AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
		taskLimit.EventReceived = false;
	}
}
