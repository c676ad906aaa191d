//数据类型：系统开启
/* 系统开启表
 * */

public class JDSystemOpen
{
    public int id;
    public int lv;//等级
    public int gkid;//关卡id
    public string name;//名称
    public string uiName;//UI名称
    public string tabGroup;//页签分组
    public int popup;//弹窗类型
    public int vip;//vip等级
    public int order;//排序
    public int visible;//可见(0=不可见,1=可见,可点击,2=可见,不可点击)
    public int condition;//条件
    public string msg;//条件描述
    public string icon;//icon
    public int will_guide;//是否引导
    public int inclub;//公会内
    public string tips;//tips
}
