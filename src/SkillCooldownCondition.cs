/*
 * Behaviour-tree condition that succeeds while the skill is still cooling down and fails once it
 * is ready; a skill not in the list also gives Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 技能冷却
/// Param1 : 技能Id
/// </summary>
public class SkillCooldownCondition : ParameterizedConditional
{
	public int SkillId;

	public override TaskStatus OnUpdate()
	{
		CoreSkill skill = AiMember.Value.SkillList.Find(s => s.GetId() == SkillId);
		if (skill != null && skill.GetCD() / 1000.0f <= 0)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
