/// <summary>
/// Three values: ANGER 1, POWER 2, MAGIC 3; zero matches no member.
/// </summary>
public enum FightPower
{ 
    ANGER = 1,
    POWER,
    MAGIC
}
