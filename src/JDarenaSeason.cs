//数据类型：竞技场赛季（列表）
/* 竞技场赛季表
 * */

public class JDarenaSeason
{
    /// <summary>
    /// Each bound is split into two ints, begin_m with begin_d and end_m with end_d.
    /// </summary>
    public int id;
    public int begin_m;
    public int begin_d;
    public int end_m;
    public int end_d;
}
