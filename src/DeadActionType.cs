/// <summary>
/// Two enums with explicit codes: DeadActionType runs 1 to 4, DeadOutType runs 1 to 2.
/// </summary>
public enum DeadActionType
{
	NORMAL = 1,
	FLY_OUT = 2,
	TAO_PAO = 3,
	XIAO_SHI = 4
}
public enum DeadOutType
{
    TRANS_FADE = 1,
    SUI_PIAN = 2
}
