/*
 * Holds plain result structs for 2D ray and round-segment tests, plus a sphere collision hit whose
 * id and distance are stored as ObscuredInt and ObscuredFloat.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public struct RaySegResult2D
{
    public bool success;
    public Vector2 position;
    public float distance;
}

public enum RoundSegResultType2D
{
    TWO = 0,
    HEAD,
    TAIL,
    NULL,
}

public struct RoundSegResult2D
{
    public RoundSegResultType2D result;
    public Vector2 postion1;
    public Vector2 postion2;
}

public struct SphereCollResult
{
    public ObscuredInt id;
    public ObscuredFloat distance;
}
