/*
 * Behaviour-tree condition that succeeds only when the skill is in the AI member's list, is off
 * cooldown, has an enemy in range and is allowed by the owner.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 技能释放条件
/// Param1 : 技能Id
/// </summary>
public class SkillCanCastCondition : ParameterizedConditional
{
	public int SkillId;

	public override TaskStatus OnUpdate()
	{
		CoreSkill skill = AiMember.Value.SkillList.Find(s => s.GetId() == SkillId);
		if (skill == null)
		{
			return TaskStatus.Failure;
		}
		//cd判定
		if (skill.GetCD() / 1000.0f > 0)
		{
			return TaskStatus.Failure;
		}
		//距离判定
		var enemy = AiMember.Value.Owner.GetEnemy();
		if (enemy != null)
		{
			float dis = UnityEngine.Vector3.Distance(AiMember.Value.Owner.GetPos(), enemy.GetPos());
			// Range includes the enemy's radius: a skill range of 5 and a radius of 1 allow a
			// distance of up to 6.
			if (dis > skill.GetSkillDis() + enemy.GetRadius())
			{
				return TaskStatus.Failure;
			}
		}
		else
		{
			return TaskStatus.Failure;
		}
		//技能施放判定
		if (!AiMember.Value.Owner.CanUseSkill(skill.GetRawdata()))
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
