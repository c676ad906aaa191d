//数据类型：enchantLv

public class JDenchantLv
{
    /// <summary>
    /// att is an int, so the value carries no fraction.
    /// </summary>
    public int att;
    public int id;
}
