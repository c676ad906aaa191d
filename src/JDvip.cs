//数据类型：vip

public class JDvip
{
    /// <summary>
    /// Every column except des is an int, BaoZang, QiFu and SaoDang included.
    /// </summary>
    public int BaoZang;
    public int clubRaid;
    public int dayHonor;
    public string des;
    public int gold;
    public int id;
    public int juedou;
    public int ladder;
    public int power;
    public int QiFu;
    /// <summary>
    /// rmb is an int, so the amount carries no fraction.
    /// </summary>
    public int rmb;
    public int SaoDang;
    public int stage0;
}
