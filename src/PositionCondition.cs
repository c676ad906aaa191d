/*
 * Condition that succeeds while the owner is closer than a threshold to a fixed point.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class PositionCondition : ParameterizedConditional
{
    // params.
    public Vector3 Destination = Vector3.zero;
    public float Threshold = 0.1f;

    public override TaskStatus OnUpdate()
    {
        // Parameters 0 and 1 are X and Z in hundredths; with fewer than two, the point keeps its
        // previous value.
        if (Parameters.Count > 1)
        {
            Destination.x = Parameters[0] * 0.01F;
            Destination.y = 0;
            Destination.z = Parameters[1] * 0.01F;
        }

        if (Parameters.Count > 2)
        {
            Threshold = Parameters[2] * 0.01f;
        }
        else
        {
            // Threshold falls back to 0.1 when parameter 2 is missing, rather than keeping an
            // older value.
            Threshold = 0.1f;
        }

        if ((AiMember.Value.Owner.GetPos() - Destination).magnitude < Threshold)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
