/*
 * Pairs a PhyObjectType with an id, a position and a PhyABox, making one entry for the physics
 * server.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum PhyObjectType
{
    LAND,
    BAS,
    BOARD,
}

//
// 物理服要求的物理数据对象（条目）
//
public struct PhyObjectAddStruct
{
    public PhyObjectType phy_type;

    public int id;

    public Vector3 postion;
    public PhyABox box;
}
