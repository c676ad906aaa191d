/*
 * Succeeds when the AI member's current mode equals the mode set on this task, and fails
 * otherwise.
 */
using UnityEngine;

using BehaviorDesigner.Runtime.Tasks;

public class CheckMode : Conditional
{
	public SharedCoreAiBaseMember AiMember;
	
	public CoreAiNormal.Mode Mode;
	
    public override TaskStatus OnUpdate()
    {
        return Mode == AiMember.Value.Mode ? TaskStatus.Success : TaskStatus.Failure;
    }
} 
