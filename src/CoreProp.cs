/*
 * Abstract base for scene props. The constructor copies an MmProp's position, rotation, radius and
 * collision box, and sets hp to 100. MakeCoreProp picks the core subclass by PropType, and
 * MakeClientProp wraps a core prop in its client counterpart. Bound attaches the engine, and
 * subclasses implement Update by appending actions to the supplied list.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// 基础道具
public abstract class CoreProp
{
    protected MmProp m_mp;
    protected ObscuredInt m_id;
    protected Vector3 m_pos;
    protected Vector3 m_box_size;
    protected Vector3 m_box_pos;
    protected Quaternion m_rot;
    protected ObscuredFloat m_radius;
    protected ObscuredInt m_hp = 100; // 基础道具暂定100

    protected CoreEngine m_core_engine;
    public CoreProp(int _id, MmProp _mprop)
    {
        m_id = _id;
        m_mp = _mprop;
        // Vector3 and Quaternion are structs, so these are copies taken once; moving the transform
        // afterwards does not change them.
        m_pos = _mprop.transform.position;
        m_radius = _mprop.radius;
        m_hp = 100; // 基础道具暂定100
        m_box_size = _mprop.m_box_size;
        m_box_pos = _mprop.m_box_pos;
        m_rot = _mprop.gameObject.transform.rotation;
    }

    /// <summary>
    /// Unlisted prop types return null, so callers must check the result.
    /// </summary>
    public static CoreProp MakeCoreProp(MmProp _mp, int _id)
    {
        switch (_mp.PropType)
        {
            case CorePropType.TOWER:
                return new CpTower(_id, _mp);
            case CorePropType.ZCRES:
                return new CpZcres(_id, _mp);
                case CorePropType.ZCRES_HOME:
                return new CpZcResHome(_id, _mp);
            case CorePropType.BLOCK:
                return new CpBlock(_id, _mp);
            case CorePropType.STATIC_BLOCK:
                return new CpStaticBlock(_id, _mp);
        }
        return null;
    }

    /// <summary>
    /// Switches on the same PropType as MakeCoreProp, but ZCRES_HOME has no case here, so it
    /// returns null like any other unlisted type.
    /// </summary>
    public static ClientProp MakeClientProp(CoreProp _cp)
    {
        switch (_cp.GetMmProp().PropType)
        {
            case CorePropType.TOWER:
                return new ClientTower(_cp);
            case CorePropType.ZCRES:
                return new ClientZcRes(_cp);
            case CorePropType.BLOCK:
                return new ClientBlock(_cp);
            case CorePropType.STATIC_BLOCK:
                return new ClientStaticBlock(_cp);
        }
        return null;
    }

    public void Bound(CoreEngine _ce)
    {
        m_core_engine = _ce;
    }

    public abstract void Update(float _dtime,List<IAction> _list);
    public MmProp GetMmProp() { return m_mp; }
    public Vector3 GetPos() { return m_pos; }
    public int GetId() { return m_id; }
    public int GetHp() { return m_hp; }
    /// <summary>
    /// Adds the signed change without clamping: hp 100 with change -30 gives 70, and with -150
    /// gives -50.
    /// </summary>
    public void UdpateHp(int _change)
    {
        m_hp = m_hp + _change;
    }

    public Vector3 GetBoxPos() {  return m_box_pos; }
    public Vector3 GetBoxSize() { return m_box_size; }
    public Quaternion GetRot() { return m_rot; }
}
