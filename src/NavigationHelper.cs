/*
 * Issues one movement step for an AI unit toward a destination and tests whether it is close
 * enough to a target. Move takes only the next path point as its waypoint and moves the owner
 * there. It then either sends a sync message online or returns a RaMove action offline.
 * ReachDestination compares the distance between centres against the two units' model radii.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;

public static class NavigationHelper
{
    public static float LastUpdateTime;
    public static bool LocalAvoidenceEnable = true;
    //移动时触发导航重置时间间隔
    public static float Interval = 0.5f;

    private static float mDefaultRadius = 1.0f;
    private static float mForwardDistance = 0.1f;

    public static IAction Move(Vector3 dest, SharedCoreAiBaseMember aiData, bool ignoreSprite, float speed = 0)
    {
        aiData.Value.Mode = CoreAiNormal.Mode.MOVE;//在此处更改状态，扇形攻击等后续动作才可取消移动
        // A speed of 0 means use the owner's own speed and clear any fixed value; any other speed
        // is pinned as a static speed.
        if (speed == 0)
        {
            aiData.Value.Owner.ClearStaticSpeedValue();
            speed = aiData.Value.Owner.GetSpeed();
        }
        else
        {
            aiData.Value.Owner.SetStaticSpeedValue(speed);
        }
        Vector3[] _path = NavHelper.GetSingle().GetPath(aiData.Value.Owner.GetPos(), dest);
        // Only one step is taken per call: index 1 of the path, or dest when the path is null or
        // shorter than two points, so callers must call Move repeatedly to advance.
        Vector3 _next = _path != null && _path.Length > 1 ? _path[1] : dest;

        aiData.Value.Owner.Move(_next);//自动播放动画
        Vector3 mDir = _next - aiData.Value.Owner.GetPos();

        // Online, the move is sent only when AIHelper.SendMasterMsg allows it for this owner, and
        // null is returned either way; offline a RaMove for the same waypoint is returned.
        if (Single<FightState>.Instance.NeedSocket())
        {
            #region 网络部分
            if (AIHelper.SendMasterMsg(aiData.Value.Owner))
            {
                DmAiMove _signal = new DmAiMove(aiData.Value.Owner.GetID(), _next, mDir, speed);
                OnlineMgr.GetSingle().SendSyncInfo(_signal.GetMsg(), _signal);
            }
            #endregion
            return null;
        }
        else
        {
            IAction _act = new RaMove(aiData.Value.Owner.GetID(), _next);
            return _act;
        }
    }

    public static void AddNavComponent(GameObject go, CoreAiBaseMember aiMember)
    {
    }

    public static void AddNavObstacleComponent(GameObject go, CoreAiBaseMember aiMember)
    {
    }

    public static void StopMove(CoreAiBaseMember aiMember)
    {
        // Finishes the move at the current position, then disables the nav agent and enables the
        // obstacle where present.
        aiMember.Owner.FinishMove(aiMember.Owner.GetPos());
        if (aiMember.NavAgent != null)
        {
            aiMember.NavAgent.enabled = false;
        }
        if (aiMember.NavObstacle != null)
        {
            aiMember.NavObstacle.enabled = true;
        }
    }

    public static bool ReachDestination(CoreSprite target, CoreAiBaseMember aiMember)
    {
        int id1 = target.GetRawInfo().model_id;
        // A missing model id falls back to radius 1.0, so two unknown models reach at a centre
        // distance under about 2.
        float _targetRadius = StaticDatar.G.m_model_dic.ContainsKey(id1) ? StaticDatar.G.m_model_dic[id1].radius : mDefaultRadius;
        int id2 = aiMember.Owner.GetRawInfo().model_id;
        float _myRadius = StaticDatar.G.m_model_dic.ContainsKey(id2) ? StaticDatar.G.m_model_dic[id2].radius : mDefaultRadius;
        float mask_radius = _myRadius + _targetRadius;
        // When MoveToTarget is positive, the radius grows to the current distance if that lies
        // between the combined radius and MoveToTarget; e.g. radii sum 2, MoveToTarget 5 and
        // distance 4 gives radius 4, so the unit counts as arrived.
        if (aiMember.AiStatus.MoveToTarget > 0)
        {
            float _currDist = aiMember.AiStatus.MoveToTarget;
            float _diff = Vector3.Magnitude(target.GetPos() - aiMember.Owner.GetPos());
            if ((_diff > mask_radius) && (_diff < _currDist))
            {
                mask_radius = _diff;
            }
        }
        // The 0.1 margin is subtracted from the squared distance, so it is in squared units; e.g.
        // radius 2 accepts squared distances below 4.1.
        return ((target.GetPos() - aiMember.Owner.GetPos()).sqrMagnitude - mForwardDistance) < Mathf.Pow(mask_radius, 2);
    }
}
