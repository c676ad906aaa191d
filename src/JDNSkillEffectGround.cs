/*
 * Holds one NSkillEffectGround row; its lists are area_arg, dep_coll, dtarget_info and
 * origin_offset, and trap is a nested NseTrapInfo.
 */
using System.Collections.Generic;
//数据类型：NSkillEffectGround

public class JDNSkillEffectGround
{
    public int id;
    public int area;
    public List<int> area_arg;
    public int base_fx;
    public float delay_time;
    public List<TegDepInfo> dep_coll;
    public List<TegTargetInfo> dtarget_info;
    public int fx;
    public int is_trap;
    public string name;
    public List<int> origin_offset;
    public int se;
    public NseTrapInfo trap;
}
