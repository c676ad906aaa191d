/// <summary>
/// Two menu items: Combine 1 and Embed 2; zero matches no member.
/// </summary>
public enum GemMenuItemType
{
    Combine = 1,
    Embed
}
