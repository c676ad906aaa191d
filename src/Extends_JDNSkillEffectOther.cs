/*
 * Plain records: NseTrapInfo groups fx, model, area, action and out settings; TegTargetInfo and
 * TegDepInfo each carry an effect field; SkeMoveEndInfo lists end effects; the main row keeps its
 * arguments as a string list, so readers receive every argument as text.
 */
using System.Collections.Generic;
//数据类型：自定义专用类型
/* 自定义专用类型表
 * */

//陷阱
public class NseTrapInfo
{
    public int fx;
    public int fx1;
    public string model;
    public int area;
    public List<int> area_arg;
    public List<int> origin_offset;
    public int action_type;
    public int action_arg;
    public int out_type;
    public int out_arg;
    public int out_effect;
}
//目标
public class TegTargetInfo
{
    public int target;
    public int action_type;
    public int atction_arg;
    public int effect;
}
//依赖
public class TegDepInfo
{
    public int dep;
    public int arg;
    public int effect;
}
//移动结束
public class SkeMoveEndInfo
{
    public int end_type;
    public List<int> end_effect;
}
//主表
public class JDNSkillEffectOther
{
    public int id;
    public string name;//名称，测试
    //技能目标类型(ENumCbscTarget.cs)
    public int target;//目标类型

    //自定义专用类型类型(ENumOtherType)
    public int otype;
    //统一参数（意义由 otype 决定）
    public List<string> arg;
}
