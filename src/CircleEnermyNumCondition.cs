/*
 * Succeeds when the number of living enemies strictly within a radius of the owner meets a
 * comparison against a target count. Unlike the flag variant, the parameters come as comparison,
 * count, then radius in hundredths of a unit.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;


public class CircleEnermyNumCondition : ParameterizedConditional
{
	public CompareType Operation;
	public int Number = 0;
	
	public int CompareOperation = 0;
	public float Distance;
	
    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
		if (Parameters.Count > 0)
		{
			Operation = (CompareType)Parameters[0];
		}
		
		if (Parameters.Count > 1)
		{
			Number = Parameters[1];
		}
		if (Parameters.Count > 2)
		{
			Distance = Parameters[2] * 0.01f;
		}
		
		CoreSprite aiSprite = AiMember.Value.Owner;
		// Example: a radius parameter of 500 gives 5.0 units. With three live enemies inside that
		// radius, a count of 2 and Greater, the task succeeds.
		int calcListCount = AiMember.Value.CoreEngine.GetSpriteList().FindAll(( CoreSprite sprite) => {
			
			// 以怪物为中心，对参数2-5的圆周范围内，筛选出[敌对]且没有死亡的怪物
			if(sprite.GetTeam() != aiSprite.GetTeam() && sprite.GetHp() > 0) 
			{
				float len = (aiSprite.GetPos() - sprite.GetPos()).magnitude;
				return len < Distance;
			}
			return false;
		}).Count;
		
		
		switch (this.Operation) 
		{
			case CompareType.Equal:
				if (calcListCount == Number) return TaskStatus.Success;
				break;
			case CompareType.Greater:
				if (calcListCount > Number) return TaskStatus.Success;
				break;
			case CompareType.Less:
				if (calcListCount < Number) return TaskStatus.Success;
				break;
			case CompareType.EqualGreater:
				if (calcListCount >= Number) return TaskStatus.Success;
				break;
			case CompareType.EqualLess:
				if (calcListCount <= Number) return TaskStatus.Success;
				break;
		}
		// Reached when the chosen comparison is false or the comparison value matches no case.
		return TaskStatus.Failure;
	
	}
} 
