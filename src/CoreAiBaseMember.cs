/*
 * Serializable bag of per-AI state shared by behaviour-tree tasks: owner, engine, hate and love
 * trackers, current targets, the movement goal and skill candidate lists, plus helpers that clear
 * damage checkers from other states and reload AiStatus limits.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
[System.Serializable]
public class CoreAiBaseMember
{
    public int AiId;
    public CoreSprite Owner;
    public CoreEngine CoreEngine;

    public float IOE;
    public ICoreHate Hater;
    public CoreLover Lover;

    public CoreSprite Target;
    public CoreSprite LoveTarget;
    public CoreAiNormal.Mode Mode;
    public List<CoreSkill> SkillList;

    public CoreSprite CloseTarget;
    public Vector3 CloseTargetPos;
    public Vector3 DestinationPos;
    public float CloseGuideDis;
    public UnityEngine.NavMeshAgent NavAgent;
    public UnityEngine.NavMeshObstacle NavObstacle;
    public bool FindClosestEnermy;

    /// <summary>
    /// These lists are created up front so tasks can Clear and Add to them without null checks.
    /// </summary>
    public List<DamagePerPeriodChecker> DamageCheckers = new List<DamagePerPeriodChecker>();
    public List<CoreSkill> BaseFitList = new List<CoreSkill>();
    public List<CoreSkill> AllFitList = new List<CoreSkill>();
    public List<int> SkillFilter = new List<int>(); // can't use skill id in this list
    
    // share
    public int Beat; // number of skill has casting
    public List<IAction> ActionList;
    public bool checkCollision = true;

    public AiStatus AiStatus = new AiStatus(); 

    /// <summary>
    /// Only checkers whose StateId differs from curState are cleared; checkers for the current
    /// state keep their records.
    /// </summary>
    public void ClearInvalidDamageChecker(int curState)
    {
        foreach (DamagePerPeriodChecker checker in DamageCheckers)
        {
            if (checker.StateId != curState)
            {
                checker.ClearRecords();
            }
        }
    }

    public void ResetAiStatus()
    {
        // Reassigns AiStatus to whatever God returns for AiId; a caller that took the earlier
        // AiStatus reference keeps the old object.
        AiStatus = God.GetSingle().GetInitAiLimits(AiId);
    }
}
