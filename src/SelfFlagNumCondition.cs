/*
 * Behaviour-tree condition that counts how many times a flag id appears in the owner's flag list
 * and compares that count with a number. The parameters are read again on every update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 自身标记数
/// Param1 : 标记Id
/// Param2 : 比较类型
/// Param3 : 数量
/// </summary>
public class SelfFlagNumCondition : ParameterizedConditional
{
	public int FlagId;
	public CompareType Operation;
	public int Number;

	public override TaskStatus OnUpdate()
	{
		if (Parameters.Count > 0)
		{
			FlagId = Parameters [0];
		}
		if (Parameters.Count > 1)
		{
			Operation = (CompareType)Parameters [1];
		}
		if (Parameters.Count > 2)
		{
			Number = Parameters [2];
		}
		var flags = AiMember.Value.Owner.GetFlagList ();
		// The list can hold the same id more than once; each copy counts. With flags [3, 5, 3] and
		// FlagId 3 the count is 2, so Equal 2 succeeds.
		for (int i = 0; i < flags.Count; ++i)
		{
			int flagId = flags [i];
			int flagNum = 0;
			for (int j = 0; j < flags.Count; ++j)
			{
				if (flags [j] == flagId)
				{
					++flagNum;
				}
			}
			// If FlagId never appears, no comparison runs and the result is Failure, even for Less
			// or EqualLess.
			if (flagId == FlagId)
			{
				switch (Operation)
				{
				case CompareType.Equal:
					if (flagNum == Number)
					{
						return TaskStatus.Success;
					}
					break;
				case CompareType.Greater:
					if (flagNum > Number)
					{
						return TaskStatus.Success;
					}
					break;
				case CompareType.Less:
					if (flagNum < Number)
					{
						return TaskStatus.Success;
					}
					break;
				case CompareType.EqualGreater:
					if (flagNum >= Number)
					{
						return TaskStatus.Success;
					}
					break;
				case CompareType.EqualLess:
					if (flagNum <= Number)
					{
						return TaskStatus.Success;
					}
					break;
				}
			}
		}
		return TaskStatus.Failure;
	}
}
