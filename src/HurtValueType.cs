/// <summary>
/// Three damage kinds: PHY 1, MAGIC 2, TRUE 3; zero matches no member.
/// </summary>
public enum HurtValueType
{
    PHY = 1,
    MAGIC,
    TRUE
}
