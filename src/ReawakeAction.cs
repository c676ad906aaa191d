/*
 * Scans every sprite and queues an RaAwake action for each living enemy closer than the owner's
 * IOE that Hater.FindOne accepts; the task always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class ReawakeAction : Action
{
	public SharedCoreAiBaseMember AiMember;

    public override TaskStatus OnUpdate()
    {
        // not performance friendly, call it when battle start is better
        foreach (CoreSprite sprite in AiMember.Value.CoreEngine.GetSpriteList())
        {
            // The conditions short-circuit left to right, so FindOne is consulted only for living
            // enemies in range.
            if (sprite.GetTeam() != AiMember.Value.Owner.GetTeam() && sprite.GetHp() > 0
                && Vector3.Distance(sprite.GetPos(), AiMember.Value.Owner.GetPos()) < AiMember.Value.IOE
                && AiMember.Value.Hater.FindOne(sprite))
            {
                AiMember.Value.ActionList.Add(new RaAwake(AiMember.Value.Owner.GetID(), sprite.GetID()));
            }
        }
        return TaskStatus.Success;
    }
}
