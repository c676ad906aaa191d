//数据类型：payweal

public class JDpayweal
{
    /// <summary>
    /// DItem and PItem are each a single ItemGroupInfo; ttl is a float.
    /// </summary>
    public ItemGroupInfo DItem;
    public int id;
    public string name;
    public ItemGroupInfo PItem;
    public int q;
    public int rmb;
    public float ttl;
}
