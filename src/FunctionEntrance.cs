//获取途径：系统开启 id 与页面参数

public class FunctionEntrance
{
    public int id;
    public string arg;
}
