//数据类型：ladderBase

public class JDladderBase
{
    /// <summary>
    /// Text key and text value; any number in val stays unparsed.
    /// </summary>
    public string id;
    public string val;
}
