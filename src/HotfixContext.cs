/// <summary>
/// Four values with None 0, then Replace 1, Before 2, After 3.
/// </summary>
public enum HotfixContext
{
    None = 0,
    Replace,
    Before,
    After
}
