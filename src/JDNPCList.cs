//数据类型：静态NPC
/* 静态NPC表
 * */

public class JDNPCList
{
    public int id;
    public string name;
    public string pos;//地图坐标（100,77,-17）
    public int move;//移动变幻角度（0,90,180,270）
    public string anim;//动作名称
    public string title;//标题
    public int model;//模型
    public string path;//预设体路径
    public int scale;//缩放
    public string topic;//标题
    public string music;//语音
    public int jump;//跳转功能
}
