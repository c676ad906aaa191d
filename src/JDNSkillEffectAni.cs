//数据类型：NSkillEffectAni

public class SkillPauseInfo
{
    /// <summary>
    /// The fields form three sets, numbered 1 to 3, each of pause_btime, pause_etime and pause_time
    /// ints.
    /// </summary>
    public int pause_btime1;
    public int pause_etime1;
    public int pause_time1;
    public int pause_btime2;
    public int pause_etime2;
    public int pause_time2;
    public int pause_btime3;
    public int pause_etime3;
    public int pause_time3;
}
public class JDNSkillEffectAni
{
    public int id;
    public string ani_name;
    public int force_stop;
    public int mode;
    public string name;
    /// <summary>
    /// pause_info holds one SkillPauseInfo object and stays null until assigned.
    /// </summary>
    public SkillPauseInfo pause_info;
    public float speed;
    public float time;
}
