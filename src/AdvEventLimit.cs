/// <summary>
/// Why an adventure event can't be entered now; AdvEventHelper combines them as flags.
/// </summary>
[System.Flags]
public enum AdvEventLimit
{
    None = 0,
    Level = 1,
    Period = 2,
    ChallengeTimes = 4,
    LevelLimit = Level,
    ExpireLimit = Period,
    CountLimit = ChallengeTimes,
}
