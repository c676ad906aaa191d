//数据类型：drawBase

public class JDdrawBase
{
    public int cd;
    public int free;
}
