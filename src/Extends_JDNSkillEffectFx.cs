using System.Collections.Generic;
//数据类型：技能特效
/* 技能特效表
 * */

//飞行信息
public class SefFlyInfo
{
    public int fly_type;
    public int arg;
    public int arg1;
    public int init_num;
    public int init_max_num;
    public int indev;
}
//结束信息
public class SefFinishInfo
{
    public int ftype;
    public List<int> effect;
}
//主表
public class JDNSkillEffectFx
{
    public int id;
    public string name;//名称，测试
    public string file_name;//特效文件路径
    public int target;//目标类型
    public int follow;//跟随
    public int one_shot;//子弹单体/群体
    public string bone;//跟随骨骼
    public int bone_model;//飞行部位
    public float speed;//速度（飞机速度）
    public int time;//特效时间/飞行时间
    public int loop;//是否循环
    public int delay;//播放延时
    public float offset_x;//左右偏移
    public float offset_y;//上下偏移
    public float offset_z;//前后偏移
    public float x;//缩放
    public float y;//缩放
    public float z;//缩放
    public int extern_life;//额外的生存
    public float magic1;//魔法参数
    public float magic2;//魔法参数2
    public int rot_x;//x轴旋转角度
    public int rot_y;//y轴旋转角度
    public int rot_z;//z轴旋转角度
}
