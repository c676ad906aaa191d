/*
 * Behavior-tree action that moves the owner toward the next point of its map path, first moving
 * the goal onto the path line when the owner has drifted from it. It succeeds after queuing the
 * move. If the owner cannot move, an air wall blocks the way or it already stands at the goal, it
 * sends the hate reset event and fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class MoveNextAreaPosAction : ParameterizedAction
{
    private string HateResetEvent = "HateResetEvent";
    public override TaskStatus OnUpdate()
    {
        if (AiMember.Value.Owner.CanMove())
        {
            Vector3 dest = AiMember.Value.CoreEngine.Map.GetNextPathPos(AiMember.Value.Owner.GetPathId());
            Vector3 owner = AiMember.Value.Owner.GetPos();
            dest.y = 0;
            owner.y = 0;

            var lastPos = AiMember.Value.CoreEngine.Map.GetNextPathPos(Mathf.Max(0, AiMember.Value.Owner.GetPathId() - 1));
            if (dest != lastPos)
            {
                var dirPath = (lastPos - dest).normalized;
                var dirPros = AiMember.Value.Owner.GetPos() - dest;

                // Projects the owner onto the line through dest and the previous point: with dest
                // (0,0,0), previous (10,0,0) and owner (3,0,4), len is 3 and fixPos is (3,0,0),
                // which is 4 away, so it replaces dest.
                float len = Mathf.Abs(Vector3.Dot(dirPros, dirPath));
                Vector3 fixPos = dest + dirPath * len;

                if ((fixPos - owner).magnitude > 1)
                {
                    dest = fixPos;
                }
            }

            dest = NavHelper.GetSingle().Check(AiMember.Value.Owner, owner, dest, true, true, true);

            bool blockAirWall = NavHelper.GetSingle().AirWallBlock(owner, dest);

            if (!blockAirWall)
            {
                if (owner != dest)
                {
                    IAction act = NavigationHelper.Move(dest, AiMember, true, 0);

                    if (act != null)
                    {
                        AiMember.Value.ActionList.Add(act);
                    }
                    base.OnUpdate();
                    return TaskStatus.Success;
                }
            }
        }
        Single<EventManager>.Instance.SendEvent<CoreSprite>(HateResetEvent, AiMember.Value.Owner);
        return TaskStatus.Failure;
    }
}
