/*
 * Behaviour-tree task that walks the owner toward DestinationPos while watching CloseTarget. It
 * fails and sets Mode to SKILL when the target is missing, the owner is already within
 * CloseGuideDis plus the target radius, or it has arrived and stopped; if the owner cannot move it
 * fails with Mode unchanged. Otherwise it queues a navigation move on the shared ActionList and
 * stays Running.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class MoveAction : Action
{
    public SharedCoreAiBaseMember AiMember;

    public override TaskStatus OnUpdate()
    {
        if (!AiMember.Value.Owner.CanMove())
            return TaskStatus.Failure;
        // Distances at or under this tolerance, just below 0.1, count as arrived.
        if (Vector3.Distance(AiMember.Value.Owner.GetPos(), AiMember.Value.DestinationPos) > 0.099999994f)
        {
            if (AiMember.Value.CloseTarget == null)
            {
                AiMember.Value.Mode = CoreAiNormal.Mode.SKILL;
                return TaskStatus.Failure;
            }
            AiMember.Value.CloseTargetPos = AiMember.Value.CloseTarget.GetPos();
            // Example: CloseGuideDis 3 and target radius 0.5 stop the walk once the owner is
            // within 3.5 units.
            if (Vector3.Distance(AiMember.Value.Owner.GetPos(), AiMember.Value.CloseTarget.GetPos()) <= AiMember.Value.CloseGuideDis + AiMember.Value.CloseTarget.GetRadius())
            {
                AiMember.Value.Owner.StopMove();
                AiMember.Value.Mode = CoreAiNormal.Mode.SKILL;
                return TaskStatus.Failure;
            }

            // The destination is first adjusted by NavHelper.Check, and a move is queued only if
            // the adjusted point is beyond the tolerance, so no zero-length moves are issued.
            Vector3 serguedPos = NavHelper.GetSingle().Check(AiMember.Value.Owner, AiMember.Value.Owner.GetPos(), AiMember.Value.DestinationPos, true, true, true);
            IAction moveAction = NavigationHelper.Move(serguedPos, AiMember, true, 0f);
            if (moveAction != null && Vector3.Distance(AiMember.Value.Owner.GetPos(), serguedPos) > 0.099999994f)
            {
                AiMember.Value.ActionList.Add(moveAction);
            }
            return TaskStatus.Running;
        }

        // Once inside tolerance the task keeps Running while the owner still moves and hands back
        // to SKILL only after it stops.
        if (!AiMember.Value.Owner.IsMoving())
        {
            AiMember.Value.Mode = CoreAiNormal.Mode.SKILL;
            return TaskStatus.Failure;
        }
        return TaskStatus.Running;
    }

    
    private IAction MoveToPos(Vector3 _pos, float _stop_dis)
    {
        AiMember.Value.Mode = CoreAiNormal.Mode.MOVE;        
        Vector3 diff = AiMember.Value.Owner.GetPos() - _pos;
        diff.Normalize();
        _pos += diff * _stop_dis;
        AiMember.Value.Owner.Move(_pos);

        RaMove move = new RaMove(AiMember.Value.Owner.GetID(), _pos);
        return move;
    }
}
