//决斗增益

public class ButffItem
{
    /// <summary>
    /// Only public fields with no behaviour; ints default to zero, des to null.
    /// </summary>
    public int id;
    public int val;
    public int type;
    public int sub;
    public int item;//消耗道具
    public int num;
    public string des;
}
