/*
 * Adds the FilteSkill field to the AI member's skill filter, skipping it if already present so no
 * duplicates build up.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class FilteSkillAction : ParameterizedAction
{
    public int FilteSkill;

    public override TaskStatus OnUpdate()
    {
        if (!AiMember.Value.SkillFilter.Contains(FilteSkill))
        {
            AiMember.Value.SkillFilter.Add(FilteSkill);
        }

        return TaskStatus.Success;
    }
}
