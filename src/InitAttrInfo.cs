//数据类型：战斗初始化
/* 战斗初始化
 * */

public class InitAttrInfo
{
    /// <summary>
    /// JDMonster.initAttr holds a list of these; initValue and grow are floats.
    /// </summary>
    public int id;
    public float initValue;
    public float grow;
}
