/*
 * Restores the owner to full hp by passing the missing amount to the engine's hp change, with the
 * owner as its own source and the CRIT attack state.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class SelfHpRestoeAction : ParameterizedAction
{
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();
		// For max hp 1000 and hp 350 the amount is 650. At full hp it is 0.
		int maxHp = AiMember.Value.Owner.GetMaxHp() - AiMember.Value.Owner.GetHp();
		AiMember.Value.CoreEngine.HpChange(AiMember.Value.Owner.GetID(), maxHp, AiMember.Value.Owner.GetMaxHp(), AttackState.CRIT, AiMember.Value.Owner.GetID(), AiMember.Value.ActionList, Vector3.zero, true, false);

		
		return TaskStatus.Success;
	}
}
