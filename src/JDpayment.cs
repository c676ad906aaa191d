//数据类型：payment

public class JDpayment
{
    /// <summary>
    /// android_sku and ios_sku are separate string columns, one per store.
    /// </summary>
    public string android_sku;
    public int first;
    public int gift;
    public int hide;
    public int id;
    public string ios_sku;
    public string name;
    /// <summary>
    /// rmb is an int, so the amount carries no fraction.
    /// </summary>
    public int rmb;
    public int val;
}
