/*
 * Holds the outcome of one collision test. _copmass compares two results by time alone, ascending,
 * returning 0 for equal times, so sorting a list with it puts the earliest hit first.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DynCollResult
{
    public ObscuredBool hit;
    public PhyObjectType object_type;
    public ObscuredFloat time;
    public Vector3 position;//Hit the point of the object A
    public Vector3 dir;//Direction
    public Vector3 reflex;//The reflective direction
    public Vector3 speed;//the speed set last time by the object

    public static int _copmass(DynCollResult _l, DynCollResult _r)
    {
        if (_l.time > _r.time)
        {
            return 1;
        }
        else if (_l.time < _r.time)
        {
            return -1;
        }
        return 0;
    }
}
