//数据类型：首次战斗参数
/* 首次战斗参数
 * */

//参数集合
public class JDFirstBattle
{
    public string id;
    public string val;
}
