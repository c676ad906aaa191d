//数据类型：dayTaskType

public class JDdayTaskType
{
    public string val;
}
