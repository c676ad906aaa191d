//数据类型：battleBase

public class JDbattleBase
{
    public int val;
}
