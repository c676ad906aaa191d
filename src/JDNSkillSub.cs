/*
 * Holds one NSkillSub row under short field names kept as they stand; cd, hy, p_t, qy and rlt are
 * floats, d and n strings.
 */
using System.Collections.Generic;
//数据类型：NSkillSub

public class JDNSkillSub
{
    public int a_a;
    public int a_t;
    public int b_c_a;
    public int b_d_u;
    public int b_m;
    public int b_s;
    public int b_t_d;
    public int c_m;
    public int c_ma;
    public int c_r;
    public float cd;
    public string d;
    public float hy;
    public int i;
    public int li;
    public string n;
    public int o;
    public int p;
    public float p_t;
    public float qy;
    public int r_f;
    public int r_p;
    public float rlt;
    public int s_a;
    /// <summary>
    /// s_e_c and t_a are the only lists and stay null until assigned.
    /// </summary>
    public List<SkillEffectInfo> s_e_c;
    public List<int> t_a;
    public int t_t;
}
