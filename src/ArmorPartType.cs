/// <summary>
/// Ten slot values numbered 0 to 9, WEAPON first and ACCESSORY last.
/// </summary>
public enum ArmorPartType
{
	WEAPON,
	HEAD,
	SHOULDER,
	CLOTHES,
	GLOVE,
	PANTS,
	SHOES,
	RING,
	NACKLACE,       //项链
	ACCESSORY,     //装饰
}
