//数据类型：技能特效播放音效
/* 技能特效播放音效
 * */

//主表
public class JDNSkillEffectSe
{
    public int id;
    public string name;//名称，测试
    //统一参数（意义由的 otype 决定）
    public string file_name;//音效路径
    public float speed;//速度（飞机速度）
    public int time;//播放时长
    public int mode;//播放模式（0=播放mode1=循环）
    public int delay;//播放延时
    public float offset;//距离衰减最大距离
}
