/// <summary>
/// Seven values 0 to 6; the member named NULL is 0 and the default.
/// </summary>
public enum FightResType
{
    NULL,
	NU_QI,
	SHENG_NENG,
	SHA_YI,
	JI_ZHONG,
	AO_NENG,
	FU_YIN
}
