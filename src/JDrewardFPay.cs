//数据类型：rewardFPay

public class JDrewardFPay
{
    /// <summary>
    /// Three integer columns, so no field can be null.
    /// </summary>
    public int id;
    public int num;
    public int value;
}
