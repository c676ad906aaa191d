/// <summary>
/// Three levels 0 to 2 in order GOOD, LOW, POOR; GOOD is default.
/// </summary>
public enum FpsState
{
    GOOD,
    LOW,
    POOR
}
