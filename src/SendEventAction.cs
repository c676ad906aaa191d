/*
 * Sends the event named in the inspector through the shared EventManager and always succeeds. It
 * reads no script parameters.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

using GameCore;

[BehaviorDesigner.Runtime.Tasks.TaskIcon("{SkinColor}SendEventIcon.png")]
public class SendEventAction : ParameterizedAction
{
	public string EventName;
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		Single<EventManager>.Instance.SendEvent(EventName);
		return TaskStatus.Success;
	}
}
