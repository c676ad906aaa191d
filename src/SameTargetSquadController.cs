/*
 * Lazily created singleton that groups AI members chasing the same target sprite and spreads their
 * destinations around it so they do not overlap. Add registers a member under a target;
 * GetDestnation prunes dead or retargeted members, then places each remaining member in list order
 * on a ring around the target, rotating it left or right whenever it would overlap a member
 * already placed in the same call, and returns the caller's slot. Scratch records come from
 * ObjectPool and go back before the call returns; Clear drops all groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BehaviorDesigner.Runtime;

public class SameTargetSquadController
{
    /// <summary>
    /// Placement of a member already positioned in the current call, which later members are
    /// checked against.
    /// </summary>
    private class MemberInfo
    {
        public Vector3 Destination;
        public float Radius;
        public float DistanceToCast;
    }

    private Dictionary<CoreSprite, List<CoreAiBaseMember>> mSameTargetSquadMap = new Dictionary<CoreSprite, List<CoreAiBaseMember>>();
    /// <summary>
    /// Used as the radius when the model table has no entry for a sprite's model_id.
    /// </summary>
    private float mDefaultRadius = 1f;
    /// <summary>
    /// Subtracted from summed radii so members stand slightly inside contact distance.
    /// </summary>
    private float mForwardDistance = 0.1f;
    private Vector3 mFarDest = new Vector3(float.MaxValue, float.MaxValue);

    private SameTargetSquadController() { }

    private static SameTargetSquadController mInstance = null;
    public static SameTargetSquadController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SameTargetSquadController();
            }
            return mInstance;
        }
    }

    public void Add(CoreAiBaseMember sprite, CoreSprite target)
    {
        if (!mSameTargetSquadMap.ContainsKey(target))
        {
            mSameTargetSquadMap.Add(target, new List<CoreAiBaseMember>());
        }
        // The Contains check keeps a member at most once per target, though one member can sit in
        // the lists of several targets.
        if (!mSameTargetSquadMap[target].Contains(sprite))
        {
            mSameTargetSquadMap[target].Add(sprite);
        }
    }

    public Vector3 GetDestnation(CoreAiBaseMember self, CoreSprite target, bool checkCollision = false)
    {
        if (mSameTargetSquadMap.ContainsKey(target))
        {
            Vector3 ownerPos = self.Owner.GetPos();
            // dead target, no formation need
            if (target.GetHp() <= 0)
            {
                // A dead target drops its whole group and the caller's current position is
                // returned, so it stays put.
                mSameTargetSquadMap.Remove(target);
                return ownerPos;
            }

            List<CoreAiBaseMember> squad = mSameTargetSquadMap[target];
            // dead member or has new target, needn't participate in this formation
            squad.RemoveAll(sprite => (sprite.Owner.GetHp() <= 0 || (sprite.Owner.GetEnemy() != target && sprite.Owner.GetFollower() != null && sprite.Owner.GetFollower() != target)));

            int modelId = target.GetRawInfo().model_id;
            float targetRadius = StaticDatar.G.m_model_dic.ContainsKey(modelId) ? StaticDatar.G.m_model_dic[modelId].radius : mDefaultRadius;

            Dictionary<CoreAiBaseMember, MemberInfo> DestInfoForSelf = ObjectPool.Get<Dictionary<CoreAiBaseMember, MemberInfo>>();

            for (int i = 0; i < squad.Count; i++)
            {
                CoreAiBaseMember member = squad[i];

                int memberModelId = member.Owner.GetRawInfo().model_id;
                float memberRadius = StaticDatar.G.m_model_dic.ContainsKey(memberModelId) ? StaticDatar.G.m_model_dic[memberModelId].radius : mDefaultRadius;
                // distance is decide by skill range or follow range primarily
                float castingDistance = memberRadius + targetRadius - mForwardDistance;
                #region decide distance
                // move to enemy situatoin
                if (member.AiStatus.MoveToTarget > 0f)
                {
                    float forwardMoveDistance = member.AiStatus.MoveToTarget - mForwardDistance;
                    float distanceMemberToTarget = Vector3.Magnitude(target.GetPos() - member.Owner.GetPos());
                    if (distanceMemberToTarget > castingDistance && distanceMemberToTarget < forwardMoveDistance)
                    {
                        castingDistance = distanceMemberToTarget;
                    }
                }
                // ensure avoid collision among members
                if (checkCollision)
                {
                    // With checkCollision each member keeps its current distance and is only
                    // rotated around the target.
                    castingDistance = Vector3.Magnitude(target.GetPos() - member.Owner.GetPos());
                }
                #endregion

                // Start point lies on the line from the target toward the member; a member exactly
                // on the target gets a zero direction and so the target's own position.
                Vector3 destination = target.GetPos() + (member.Owner.GetPos() - target.GetPos()).normalized * castingDistance;
                Vector3 leftRightDest = destination, rightLeftDest = destination;

                // Both candidates are tested against every earlier placement in insertion order,
                // and each overlap rotates the candidate from that member's slot, so later tests
                // see the rotated point.
                foreach (var castingMember in DestInfoForSelf.Values)
                {
                    // space triangle cosine formular
                    float a = castingDistance;
                    float b = castingMember.DistanceToCast;
                    float c = memberRadius + castingMember.Radius;
                    // Law of cosines with a and b the two distances from the target and c the
                    // summed radii gives the angle at the target at which the two members just
                    // touch. Example: a = b = 2, c = 2 gives cos 0.5, i.e. 60 degrees. Clamping
                    // keeps Acos defined when c exceeds a + b.
                    float cosCAB = -1 * (Mathf.Pow(c, 2) - Mathf.Pow(a, 2) - Mathf.Pow(b, 2)) / (2 * a * b);
                    cosCAB = Mathf.Clamp(cosCAB, -1, 1);

                    if ((castingMember.Destination - leftRightDest).magnitude < memberRadius + castingMember.Radius)
                    {
                        float leftRightAngle = Mathf.Acos(cosCAB);
                        Vector3 destinationRelativeEnemy = (castingMember.Destination - target.GetPos()).normalized * a;
                        // Rotation is about world up, so slots stay in the horizontal plane; the
                        // two branches rotate the other member's direction by the angle and by a
                        // full turn minus it, one on each side.
                        leftRightDest = target.GetPos() + Quaternion.AngleAxis(leftRightAngle * Mathf.Rad2Deg, Vector3.up) * destinationRelativeEnemy;

                        // checkCollision == false means need fill space
                        if (!checkCollision)
                        {
                            // NearestPoint re-derives the slot from the navigation path between
                            // the member and the target.
                            leftRightDest = NearestPoint(member.Owner.GetPos(), leftRightDest, target.GetPos());
                        }
                    }

                    if ((castingMember.Destination - rightLeftDest).magnitude < memberRadius + castingMember.Radius)
                    {
                        float rightLeftAngle = 2 * Mathf.PI - Mathf.Acos(cosCAB);
                        Vector3 destinationRelativeEnemy = (castingMember.Destination - target.GetPos()).normalized * a;
                        rightLeftDest = target.GetPos() + Quaternion.AngleAxis(rightLeftAngle * Mathf.Rad2Deg, Vector3.up) * destinationRelativeEnemy;

                        // checkCollision == false means need fill space
                        if (!checkCollision)
                        {
                            rightLeftDest = NearestPoint(member.Owner.GetPos(), rightLeftDest, target.GetPos());
                        }
                    }
                }

                // no points has casting to path
                if (DestInfoForSelf.Count == 0 && !checkCollision)
                {
                    leftRightDest = NearestPoint(member.Owner.GetPos(), leftRightDest, target.GetPos());
                    rightLeftDest = NearestPoint(member.Owner.GetPos(), rightLeftDest, target.GetPos());
                }
                // The candidate nearer the member's current position wins; ties go to
                // rightLeftDest.
                if ((member.Owner.GetPos() - leftRightDest).magnitude < (member.Owner.GetPos() - rightLeftDest).magnitude)
                {
                    destination = leftRightDest;
                }
                else
                {
                    destination = rightLeftDest;
                }

                MemberInfo destInfo = ObjectPool.Get<MemberInfo>();
                destInfo.Destination = destination;
                destInfo.Radius = memberRadius;
                destInfo.DistanceToCast = castingDistance;

                DestInfoForSelf.Add(member, destInfo);

                if (member == self)
                {
                    ownerPos = destination;
                }
            }

            // Pooled MemberInfo records go back first, then the dictionary is emptied so it
            // re-enters the pool with no entries.
            for (int i = 0; i < DestInfoForSelf.Count; i++)
            {
                ObjectPool.Return(((KeyValuePair<CoreAiBaseMember, MemberInfo>)DestInfoForSelf.ElementAt(i)).Value);
            }
            DestInfoForSelf.Clear();
            ObjectPool.Return(DestInfoForSelf);

            return ownerPos;
        }

        // With no group registered for the target, the target's own position is returned.
        return target.GetPos();
    }


    private Vector3 NearestPoint(Vector3 begin, Vector3 end, Vector3 target)
    {
        // With more than two path points, the result sits at end's distance from the target along
        // the direction from the last path point back to the one before it; exactly two points
        // return end, and a null or shorter path returns begin.
        Vector3[] tmps = NavHelper.GetSingle().GetPath(begin, target);
        float distanceToBoundary = (target - end).magnitude;
        if (tmps != null && tmps.Length > 2)
        {
            Vector3 boundaryDir = (tmps[tmps.Length - 2] - tmps[tmps.Length - 1]).normalized;
            return target + boundaryDir * distanceToBoundary;
        }
        else if (tmps != null && tmps.Length == 2)
        {
            return end;
        }
        return begin;
    }

    public void Clear()
    {
        mSameTargetSquadMap.Clear();
    }
}
