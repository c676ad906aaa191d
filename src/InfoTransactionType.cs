/// <summary>
/// Four operations numbered 0 to 3 in order: Add, Sub, Set, Del.
/// </summary>
public enum InfoTransactionType
{
    Add,
    Sub,
    Set,
    Del
}
