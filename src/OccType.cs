/*
 * Six occupations numbered 1 to 6, so a zero value matches none.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public enum OccType
{
    WARRIOR = 1,
    PALADIN = 2,
    RUGUE = 3,
    HUNTER = 4,
    MAGE = 5,
    PRIEST = 6
}
