//数据类型：club

public class JDclub
{
    public int val;
}
