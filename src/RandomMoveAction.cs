/*
 * Makes the owner wander by choosing random points at a set radius and queuing navigation moves
 * toward them. OnStart reads the radius from parameter index 2 and records the origin. Each update
 * keeps moving toward the point stored in the AI status task limit. ResetNextPoint picks a new
 * point around the current position when none is set or the last one has been reached.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 随机移动
/// </summary>
public class RandomMoveAction : ParameterizedAction
{
	public int Period = 0;
	
	public int Radius = 0;
	
	private  int randomCount;
	
	Vector3 mOrigPos = Vector3.zero;
	/// <summary>
	/// The distance in units below which the owner counts as having arrived at the point.
	/// </summary>
	float mThrethold = 0.01f;
	
	public override void OnStart()
	{
		base.OnStart();
		if (Parameters.Count > 1)
		{
			Period = Parameters[1];
		}
		if (Parameters.Count > 2)
		{
			Radius = Parameters[2];
		}
		
		mOrigPos = AiMember.Value.Owner.GetPos();
	}
	
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
		
		
		if (Time.time >= mStartTime + Delay * 0.001f && AiMember.Value.Owner.CanMove())
		{
			Vector3 dest = AiMember.Value.Owner.GetPos();
			// A zero vector means no point has been picked yet. The origin moves to the current
			// position, so each new leg is centered where the owner stands.
			if (limit.RandomNextPoint == Vector3.zero || IsCloseToNextPos)
			{
				mOrigPos = AiMember.Value.Owner.GetPos();
				ResetNextPoint();
				
			}
			
			IAction ra = NavigationHelper.Move(limit.RandomNextPoint, AiMember, true);
			if (ra != null)
			{
				AiMember.Value.ActionList.Add(ra);
			}
			base.OnUpdate();
			// Succeeds on every tick the move runs. Fails while the delay is pending or the owner
			// cannot move.
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
	
	bool IsCloseToNextPos { get{ 
			Vector3 dest = AiMember.Value.Owner.GetPos();
			AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
			float tmp = (dest - limit.RandomNextPoint).magnitude;
			bool ret = tmp < mThrethold;
			return ret;
		}}
	
	
	
	void ResetNextPoint()
	{
		AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
		Vector3 offset = Vector3.zero;
		Vector3 len = Vector3.zero;
		randomCount = 0;
		// Retries while the step is shorter than a tenth of the radius, with at most 20 tries. For
		// radius 300 that minimum is 0.3. The last candidate is kept even if it is still short.
		do
		{
			randomCount ++;
			// 偏移量
			offset = Vector3.right * this.Radius * 0.01f;
			// 随机旋转角度
			int degree = DRandomer.Single().Range(0, 360);
			// Radius is in hundredths of a unit, so 300 gives a 3.0 offset. The offset is turned
			// by a random whole degree about the vertical axis, then passed through
			// NavHelper.Check from the origin, with y set to zero.
			offset = Quaternion.AngleAxis(degree, Vector3.up) * offset;
			
			Vector3 possiblePosition = NavHelper.GetSingle().Check(AiMember.Value.Owner, mOrigPos, mOrigPos + offset, true, false, true);
			possiblePosition.y = 0;
			limit.RandomNextPoint = possiblePosition;
			len = limit.RandomNextPoint - mOrigPos;
		} while (len.magnitude < Radius * 0.01f * 0.1f && randomCount < 20); // 限制下步长
	}
}
