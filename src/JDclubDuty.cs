//数据类型：clubDuty

public class JDclubDuty
{
    /// <summary>
    /// All ten fields except des are ints; each reads 0 until assigned.
    /// </summary>
    public int id;
    public int apply;
    public string des;
    public int duty;
    public int edit;
    public int expel;
    public int mail;
    public int news;
    public int raid;
    public int resign;
}
