//数据类型：clubRaidAuction

public class JDclubRaidAuction
{
    /// <summary>
    /// Four int fields only: floor, id, inc and recycle.
    /// </summary>
    public int floor;
    public int id;
    public int inc;
    public int recycle;
}
