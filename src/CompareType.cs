/// <summary>
/// Explicit codes not in declaration order: Less 1, Greater 2, Equal 3, EqualGreater 4, EqualLess
/// 5.
/// </summary>
public enum CompareType
{
    Equal=3,
    Greater=2,
    Less=1,
    EqualGreater=4,
    EqualLess=5
}
