/*
 * Counts the living sprites of other teams that are within a radius of the owner and carry a given
 * flag, then tests that count against a number with the chosen comparison. Parameters are read on
 * every tick in this order: radius in hundredths of a unit, flag id, comparison, number. Absent
 * parameters keep their earlier values.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;


public class CircleEnermyFlagNumCondition : ParameterizedConditional
{
	public CompareType Operation;
	public int FlagIdId = 0;
	public int Number = 0;
	
	public int CompareOperation = 0;
	public float Distance;
	
    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
		if (Parameters.Count > 0)
		{
			// For example, 300 becomes a radius of 3.0 units. The distance test is strict, so a
			// sprite exactly 3.0 away is not counted.
			Distance = Parameters[0] * 0.01f;
		}
		
		if (Parameters.Count > 1)
		{
			FlagIdId = Parameters[1];
		}
		if (Parameters.Count > 2)
		{
			Operation = (CompareType)Parameters[2];
		}
		
		if (Parameters.Count > 3)
		{
			Number = Parameters[3];
		}
		
		
		CoreSprite aiSprite = AiMember.Value.Owner;
		// Scans the engine's whole sprite list on every tick. Team and hp are checked before
		// distance and flag.
		int calcListCount = AiMember.Value.CoreEngine.GetSpriteList().FindAll(( CoreSprite sprite) => {
			
			// 用策划的话：以怪物为中心，对参数2-5的圆周范围内，筛选出[敌对|冲出来的]且没有死亡的怪物
			if(sprite.GetTeam() != aiSprite.GetTeam() && sprite.GetHp() > 0) 
			{
				float len = (aiSprite.GetPos() - sprite.GetPos()).magnitude;
				bool bufferFlag = sprite.GetFlagList().Contains(FlagIdId);
				return len < Distance && bufferFlag;
			}
			return false;
		}).Count;
		
		bool flag = false;
		switch(this.Operation) 
		{
		case CompareType.Equal:
			if(calcListCount == Number) 
			{
				flag = true;
			}
			break;
		case CompareType.Greater:
			if(calcListCount > Number) 
			{
				flag = true;
			}
			break;
		case CompareType.Less:
			if(calcListCount < Number) 
			{
				flag = true;
			}
			break;
		case CompareType.EqualGreater:
			if(calcListCount >= Number) 
			{
				flag = true;
			}
			break;
		case CompareType.EqualLess:
			if(calcListCount <= Number) 
			{
				flag = true;
			}
			break;
		}
		
		// An unknown comparison leaves flag false, so the task fails.
		return (flag ? TaskStatus.Success : TaskStatus.Failure);
    }
} 
