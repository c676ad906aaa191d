using System.Collections.Generic;
//数据类型：特殊技能（buffer）
/* 特殊技能表
 * */

//buffer依赖
public class SkillBuffOutInfo
{
    public int dep;
    public int arg;
}
//buffer类型
public class SkillBufferInfo
{
    public int b_type;//buffer类型
    public int clear_effect;//驱散特效
    public int finish_effect;//结束特效
    public List<SkillBuffOutInfo> out_deps;//周期性依赖
    public int die_jia;//死亡是否有加
}
//主表
public class JDNSkillEffectSpe
{
    public int id;
    public string name;//名称，测试

    //施加特效
    public SkillTargetInfo target_info;//target(范围)
    public int rate;//概率
    public int follow;//是否跟随
    public int effect_id;//高级效果id
    public List<int> arg;//参数
    public int take_fx;//是否取施加者的特效

    //buffer数据
    public int is_buffer;//是否有buffer
    public SkillBufferInfo buffer;
}
