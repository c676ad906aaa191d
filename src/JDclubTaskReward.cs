//数据类型：clubTaskReward

public class JDclubTaskReward
{
    /// <summary>
    /// Two int fields, id and times, each 0 until assigned.
    /// </summary>
    public int id;
    public int times;
}
