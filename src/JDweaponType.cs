//数据类型：weaponType

public class JDweaponType
{
    public string desc;
}
