//数据类型：taskGroup

public class JDtaskGroup
{
    /// <summary>
    /// All three columns are ints; task holds one integer per row.
    /// </summary>
    public int id;
    public int task;
    public int type;
}
