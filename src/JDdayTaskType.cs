//数据类型：dayTaskType

public class JDdayTaskType
{
    /// <summary>
    /// One key per row with one value, kept as unparsed text.
    /// </summary>
    public int id;
    public string val;
}
