//数据类型：autoNamePlayer

public class JDautoNamePlayer
{
    public string id;
}
