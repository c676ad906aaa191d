//数据类型：honorAttr

public class JDhonorAttr
{
    /// <summary>
    /// icon is the only text column; the other seven are ints.
    /// </summary>
    public string icon;
    public int id;
    public int key;
    public int max;
    public int sub;
    public int type;
    public int val;
    public int zhiye;
}
