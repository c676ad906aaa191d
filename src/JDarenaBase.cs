//数据类型：arenaBase

public class JDarenaBase
{
    public int val;
}
