/*
 * Behavior-tree action that moves the owner toward its current enemy, using the squad controller's
 * destination for that enemy. The destination is checked against navigation, without collision for
 * bosses, and a move is queued only when it is more than 0.1 away. Otherwise, or when the owner
 * cannot move or has no enemy, the task fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class MoveToTargetAction : ParameterizedAction
{
    private Vector3 mOrigPos = Vector3.zero;
    private Vector3 mLastDestPos = Vector3.zero;

    public override TaskStatus OnUpdate()
    {
        CoreSprite _target = AiMember.Value.Owner.GetEnemy();

        if (AiMember.Value.Owner.CanMove() && _target != null)
        {
            AiMember.Value.CloseTarget = _target;
            AiMember.Value.CloseTargetPos = _target.GetPos();
            // The owner is added to the target's squad before a destination is asked for.
            SameTargetSquadController.Instance.Add(AiMember.Value, _target);

            Vector3 dest = SameTargetSquadController.Instance.GetDestnation(AiMember.Value, _target, false);

            Vector3 owner = AiMember.Value.Owner.GetPos();
            dest.y = 0;
            owner.y = 0;

            /// fix dest position.
            bool hasCollision = AiMember.Value.Owner.GetRawInfo().m_type != SpriteType.BOSS;
            dest = NavHelper.GetSingle().Check(AiMember.Value.Owner, owner, dest, true, true, hasCollision);

            if (Vector3.Distance(owner, dest) > 0.1F)
            {
                IAction act = NavigationHelper.Move(dest, AiMember, true, 0);

                if(act != null)
                {
                    AiMember.Value.ActionList.Add(act);
                }
                base.OnUpdate();
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }

    public override void OnDrawGizmos()
    {

    }
}
