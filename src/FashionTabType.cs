/// <summary>
/// Two tabs: Weapon is 0 and the default, and Cloth is 1.
/// </summary>
public enum FashionTabType
{
    Weapon,
    Cloth
}
