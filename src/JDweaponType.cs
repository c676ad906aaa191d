//数据类型：weaponType

public class JDweaponType
{
    /// <summary>
    /// Row key with a single desc string.
    /// </summary>
    public int id;
    public string desc;
}
