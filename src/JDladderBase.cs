//数据类型：ladderBase

public class JDladderBase
{
    public string val;
}
