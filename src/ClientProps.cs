/*
 * Wraps core map props in client-side behavior. A static block gets a box collider sized from its
 * map data and is put on the AirWall layer. A tower checks its core tower's state every Update;
 * when the state changes, it plays a sound chosen by the local team and passes the new state to
 * its MapTowerFx. A resource object copies its core position onto its GameObject every frame. Each
 * constructor casts the given CoreProp to its own subtype, so the prop passed in must be of that
 * subtype.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 走位地砖
/// </summary>
#region 走位地砖
public class ClientStaticBlock : ClientProp
{
    public ClientStaticBlock(CoreProp _cp)
        : base(_cp)
    {
        // Reuses a BoxCollider already on the GameObject, so building the block twice never stacks
        // a second collider.
        var col = m_go.GetComponent<BoxCollider>();
        if (col == null)
        {
            col = m_go.AddComponent<BoxCollider>();
        }
        col.center = _cp.GetMmProp().m_box_pos;
        col.size = _cp.GetMmProp().m_box_size;
        m_go.layer = LayerMask.NameToLayer("AirWall");
    }

    public override void Release()
    {

    }

    public override void Update(float _dtime)
    {

    }

}
#endregion
/// <summary>
/// 防御塔
/// </summary>
#region 防御塔
public class ClientTower : ClientProp
{
    CpTower m_core_tower = null;

    MapTowerFx m_fx = null;

    float m_flags = 0f;
    CpTower.State m_state;

    public ClientTower(CoreProp _cp) : base(_cp)
    {
        // The cast yields null for any prop that is not a CpTower, and the next line then throws,
        // so only tower props may be passed here.
        m_core_tower = _cp as CpTower;

        m_fx = m_core_tower.GetMmProp().m_tower_fx;
    }

    public override void Release()
    {

    }

    public override void Update(float _dtime)
    {
        float tempflag = m_core_tower.GetFlags();
        if (tempflag != m_flags)
        {
            m_flags = tempflag;
        }
        CpTower.State state = m_core_tower.GetState();
        // m_state starts at the enum's zero value. The first Update therefore reacts only when the
        // core state differs from that value.
        if (state != m_state)
        {           
            // LEFT plays "ui_barfull" when MyTeam is true and "battle_lose" otherwise, and RIGHT
            // is the mirror of that. CENTER plays no sound but still switches the effects below.
            switch (state)
            {
                case CpTower.State.LEFT:
                    if (Single<FightState>.Instance.MyTeam)
                    {
                        SoundMgr.GetSingle().play_se("ui_barfull", false);
                    }
                    else
                    {
                        SoundMgr.GetSingle().play_se("battle_lose", false);
                    }
                    break;
                case CpTower.State.RIGHT:
                    if (Single<FightState>.Instance.MyTeam)
                    {
                        SoundMgr.GetSingle().play_se("battle_lose", false);
                    }
                    else
                    {
                        SoundMgr.GetSingle().play_se("ui_barfull", false);
                    }
                    break;
            }
            m_state = state;
            // MapTowerFx only records the state here and applies it after its own short delay.
            m_fx.SwitchState(state);
        }
    }

    public CpTower GetCoreTower()
    {
        return m_core_tower;
    }
}
#endregion
/// <summary>
/// 资源物体
/// </summary>
#region 资源物体
public class ClientZcRes : ClientProp
{
    private ClientSprite m_onwer;
    CpZcres m_core_res = null;

    ObscuredFloat m_flags = 0f;

    public ClientZcRes(CoreProp _cp)
        : base(_cp)
    {
        // As with the tower, the prop must be a CpZcres, or Update dereferences null.
        m_core_res = _cp as CpZcres;
    }

    public override void Release()
    {

    }

    public override void Update(float _dtime)
    {
        m_go.transform.position = m_core_res.GetPos();
    }

    public CpZcres GetCoreZcRes()
    {
        return m_core_res;
    }

    public void BoundPlayer(ClientSprite _cs)
    {
        m_onwer = _cs;
    }
}
#endregion
