/// <summary>
/// Item ids of the resources a TopBar shows (see ResourceItemId).
/// </summary>
public enum E_ResourceType
{
    Diamond = 10001,
    Gold = 10002,
    AztecPoint = 10004,
}
