/*
 * Walks the owner along path points kept in the AI status task limit, so the route and its current
 * index live there and not in the task. Each tick it advances the index once the owner is within
 * about 0.1 of the current point, then queues a move toward the current point. With repeating on,
 * the index wraps back to the start.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;


//必有地图寻路动作
public class RouteAction : ParameterizedAction
{
	public bool Repeated = false;
	
	public List<Vector3> PathPoints = new List<Vector3>();
	
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		if (Parameters.Count > 1)
		{
			Repeated = (Parameters[1] == 1);
		}

		AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
		// 保存在状态里共享
		PathPoints = limit.PathPoints;
		
		if(AiMember.Value.Owner.CanMove() && !IsRouteEnd)
		{
			Vector3 dest = PathPoints[limit.RouteIndex];
			if ((AiMember.Value.Owner.GetPos() - dest).magnitude < 0.099999994f)
			{
				// With 3 points at index 2, repeating gives (2+1)%3 = 0. Otherwise the index
				// becomes 3, which ends the route and fails the task.
				limit.RouteIndex = (Repeated ? (limit.RouteIndex + 1) % PathPoints.Count : limit.RouteIndex + 1);
				if (IsRouteEnd)
				{
					return TaskStatus.Failure;
				}
			}
			dest = PathPoints[limit.RouteIndex];
			
			IAction ra = NavigationHelper.Move(dest, AiMember, true);
			if (ra != null)
			{
				AiMember.Value.ActionList.Add(ra);
			}
			
			base.OnUpdate();
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
	
	bool IsRouteEnd { get {
			AiTaskLimit limit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
			// A repeating route never ends. Repeating is on when parameter index 1 is 1.
			return limit.RouteIndex >= PathPoints.Count && !Repeated;
		}}
}
