/*
 * Behavior-tree action that moves the owner toward the first monster whose sid matches parameter
 * 1, at the speed in parameter 2 given in hundredths. The target is registered with the
 * same-target squad controller, which supplies the destination. It fails when the owner cannot
 * move, no monster matches or the owner is already within 0.1 of the destination.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class MoveToMonsterAction : ParameterizedAction
{
    // param.
    public int MonsterId;
    public float MoveSpeed;

    public override TaskStatus OnUpdate()
    {
        if (Parameters.Count > 1)
        {
            MonsterId = Parameters[1];
        }

        if (Parameters.Count > 2)
        {
            MoveSpeed = Parameters[2] * 0.01f;
        }
        

        CoreSprite _target = null;

        for (int i = 0; i < AiMember.Value.CoreEngine.GetSpriteList().Count; i++)
        {
            CoreSprite item = AiMember.Value.CoreEngine.GetSpriteList()[i];
            int sid = item.GetRawInfo().IsMonster() ? item.GetRawInfo().sid : -1;

            if (sid == MonsterId)
            {
                _target = item;
                break;
            }
        }

        if (AiMember.Value.Owner.CanMove() && _target != null)
        {
            AiMember.Value.CloseTarget = _target;
            AiMember.Value.CloseTargetPos = _target.GetPos();
            SameTargetSquadController.Instance.Add(AiMember.Value, _target);

            // Unlike MoveToTargetAction, this squad destination is not passed through the
            // navigation check.
            Vector3 dest = SameTargetSquadController.Instance.GetDestnation(AiMember.Value, _target, false);

            Vector3 owner = AiMember.Value.Owner.GetPos();
            dest.y = 0;
            owner.y = 0;

            if (Vector3.Distance(owner, dest) > 0.1F)
            {
                IAction act = NavigationHelper.Move(dest, AiMember, true, MoveSpeed);
                
                if (act != null)
                {
                    AiMember.Value.ActionList.Add(act);
                }
                base.OnUpdate();
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
