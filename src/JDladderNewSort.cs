//数据类型：ladderNewSort

public class JDladderNewSort
{
    /// <summary>
    /// Text key with an integer value, unlike ladderBase's text value.
    /// </summary>
    public string id;
    public int val;
}
