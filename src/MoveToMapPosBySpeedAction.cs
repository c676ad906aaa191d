/*
 * Behavior-tree action that moves the owner to a fixed map point at a given speed. Parameters 1 to
 * 3 give speed, X and Y in hundredths, so 250 means 2.5. In a networked fight only a
 * master-message sender sends a move message and queues a local move. Whenever the owner can move,
 * hate is reset, collision checking is turned off and the task succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class MoveToMapPosBySpeedAction : ParameterizedAction
{
    // param
    public float MoveSpeed;
    public float X;
    public float Y;

    public override TaskStatus OnUpdate()
    {
        if (Parameters.Count > 1)
        {
            MoveSpeed = Parameters[1] * 0.01f;
        }

        if (Parameters.Count > 2)
        {
            X = Parameters[2] * 0.01f;
        }

        if (Parameters.Count > 3)
        {
            Y = Parameters[3] * 0.01f;
        }

        if (AiMember.Value.Owner.CanMove())
        {
            if (GameCore.Single<FightState>.Instance.NeedSocket())
            {
                if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
                {
                    Vector3 _target = new Vector3(X, 0, Y);
                    // Bosses are checked without collision here; the local move in MoveToPos
                    // always checks with collision.
                    bool hasCollision = AiMember.Value.Owner.GetRawInfo().m_type != SpriteType.BOSS;
                    
                    _target = NavHelper.GetSingle().Check(AiMember.Value.Owner, AiMember.Value.Owner.GetPos(), _target, true, true, hasCollision);

                    Vector3 dir = _target - AiMember.Value.Owner.GetPos();
                    dir.y = 0;
                    dir.Normalize();

                    DmAiMove move = new DmAiMove(AiMember.Value.Owner.GetID(), _target, dir, MoveSpeed);
                    OnlineMgr.GetSingle().SendSyncInfo(move.GetMsg(), move);

                    AiMember.Value.ActionList.Add(MoveToPos(new Vector3(X, 0, Y), 0.1F));
                }
            }
            else
            {
                AiMember.Value.ActionList.Add(MoveToPos(new Vector3(X, 0, Y), 0.1F));
            }

            AiMember.Value.Hater.Reset();
            AiMember.Value.checkCollision = false;
            base.OnUpdate();
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }

    /// <summary>
    /// Sets move mode, starts the owner's move and returns a move action for the action list.
    /// </summary>
    private IAction MoveToPos(Vector3 dest, float stopDst)
    {
        AiMember.Value.Mode = CoreAiNormal.Mode.MOVE;
        dest = NavHelper.GetSingle().Check(AiMember.Value.Owner, AiMember.Value.Owner.GetPos(), dest, true, true, true);

        // A speed of 0 or less keeps the owner's current speed.
        if (MoveSpeed > 0)
        {
            AiMember.Value.Owner.SetStaticSpeedValue(MoveSpeed);
        }

        AiMember.Value.Owner.Move(dest);

        RaMove op = new RaMove(AiMember.Value.Owner.GetID(), dest);
        return op;
    }
}
