/// <summary>
/// Ten slots numbered 1 to 10 from HEAD, so the default value 0 matches no member.
/// </summary>
public enum AvatarType
{
	HEAD = 1,
	FACE,
	SHOUDER,
	CHEAST,
	HAND,
	LEG,
	FOOT,
	WEAPON_TWO,
	WEAPON_ONE,
    DUNPAI
}
