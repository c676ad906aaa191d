/// <summary>
/// Three equipment categories numbered 0 to 2: WEAPON, ARMOR, then ACCESSORY.
/// </summary>
public enum EquipType
{
    WEAPON,
    ARMOR,
    ACCESSORY
}
