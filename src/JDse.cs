//数据类型：se

public class JDse
{
    public string name;
}
