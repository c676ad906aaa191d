//套装属性

public class SuitAttrEffect
{
    /// <summary>
    /// Plain data row: fields are set directly and no logic checks them.
    /// </summary>
    public int id;
    public int val;
    public int type;
    public int sub;
    public int num;//件数
    public int skill1;
    public int skill2;
    public int skill3;
    public string desc;
}
