//数据类型：drawBase

public class JDdrawBase
{
    /// <summary>
    /// Row key; cd and free are whole numbers with no fraction.
    /// </summary>
    public int id;
    public int cd;
    public int free;
}
