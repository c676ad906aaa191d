//数据类型：battleBase

public class JDbattleBase
{
    public float val;
}
