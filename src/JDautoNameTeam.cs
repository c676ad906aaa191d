//数据类型：autoNameTeam

public class JDautoNameTeam
{
    public string id;
}
