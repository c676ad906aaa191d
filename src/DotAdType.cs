/// <summary>
/// Three values 0 to 2; the member named NULL is 0 and the default.
/// </summary>
public enum DotAdType
{
    NULL,
    XUE_MO,
    LINK
}
