//数据类型：exchangeList

public class JDexchangeList
{
    /// <summary>
    /// cost and item are each a single ItemCount, not a list.
    /// </summary>
    public ItemCount cost;
    public int id;
    public ItemCount item;
    public int pos;
    public int shop;
}
