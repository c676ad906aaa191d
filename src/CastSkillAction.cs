/*
 * Behavior-tree action that casts a configured skill through AIHelper once a start delay has
 * passed. Parameters, when present, override the fields in order: delay in milliseconds, skill id,
 * level, aim flag, cast flag and RPS. The values are copied into one reused parameter object
 * before each attempt.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class CastSkillAction : ParameterizedAction
{
    public int SkillId;
    public int SkillLevel;

    public bool ShouldAimTarget = true;
    public bool ShouldCast = false;
    public int RPS;
    public bool CheckRes = true;
	public int RuneId;
	
    private AiSkillParameters mSkillParameters = new AiSkillParameters();

    public override TaskStatus OnUpdate()
    {
        // get params
        if (Parameters.Count > 0)
        {
            Delay = Parameters[0];
        }

        if (Parameters.Count > 1)
        {
            SkillId = Parameters[1];
        }

        if (Parameters.Count > 2)
        {
            SkillLevel = Parameters[2];
        }

        if (Parameters.Count > 3)
        {
            // A value of 0 turns aiming on; any other value turns it off.
            ShouldAimTarget = Parameters[3] == 0;
        }

        if (Parameters.Count > 4)
        {
            ShouldCast = Parameters[4] == 1;
        }

        if (Parameters.Count > 5)
        {
            RPS = Parameters[5];
        }

        mSkillParameters.SkillId = SkillId;
        mSkillParameters.SkillLevel = SkillLevel;
        mSkillParameters.ShouldAimTarget = ShouldAimTarget;
        mSkillParameters.ShouldCast = ShouldCast;
        mSkillParameters.TaskId = TaskId;
        mSkillParameters.RPS = RPS;
        // CheckRes and RuneId come only from their fields, never from Parameters.
        mSkillParameters.CheckRes = CheckRes;
        mSkillParameters.RuneId = RuneId;
        // check delay
        if (mStartTime + Delay * 0.001f <= Time.time)
        {
            // With Delay 500 and a start time of 10, casting is tried once Time.time reaches 10.5;
            // before that the task stays Running.
            TaskStatus status = AIHelper.CastSkill(AiMember, mSkillParameters);

            if (status == TaskStatus.Success)
            {
                // The base update runs only after a successful cast; any other status is returned
                // as is.
                base.OnUpdate();
            }

            return status;
        }

        return TaskStatus.Running;
    }
}
