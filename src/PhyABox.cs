/*
 * Oriented box value type; default rotation is all zeros, not identity.
 */
using UnityEngine;

//
// 物理盒：中心、尺寸与朝向
//
public struct PhyABox
{
    public Vector3 center;
    public Vector3 size;
    public Quaternion rotation;
}
