//数据类型：rewardVipExp

public class JDrewardVipExp
{
    /// <summary>
    /// Row key with one integer value.
    /// </summary>
    public int id;
    public int val;
}
