/// <summary>
/// Holds per-stage display state as public fields, with no behaviour of its own.
/// </summary>
public class WorldTreeStageModel
{
    public bool IsEndStage;
    public bool IsLastStage;
    public bool IsPassed;
    public bool IsSelected;
    public bool PlayDotAnim;
    public int StageNumber;
    public int StyleIndex;
    public int StarNum;
}
