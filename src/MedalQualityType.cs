/// <summary>
/// Five values 0 to 4 in order Tong, Yin, Jin, BaiJin, ZuanShi.
/// </summary>
public enum MedalQualityType
{
    Tong,
    Yin,
    Jin,
    BaiJin,
    ZuanShi,
}
