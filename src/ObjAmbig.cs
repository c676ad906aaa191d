/*
 * Enumerates four values, None through All, numbered 0 to 3 in declared order.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public enum ObjAmbig
{
    None,
    U3dObj,
    NetObj,
    All,
}
