//数据类型：base

public class JDbase
{
    public string val;
}
