/// <summary>
/// Three defence kinds: CLOTH 1, LEATHER 2, PLATE 3; zero matches no member.
/// </summary>
public enum DefenceType
{
    CLOTH = 1,
    LEATHER,
    PLATE
}
