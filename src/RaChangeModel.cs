/*
 * Changes a sprite into another model and finishes in the same DoLogic call.
 */
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// 变身动作.
/// </summary>
public class RaChangeModel : IAction
{
    public RaChangeModel(int _id, int _model)
    {
        m_id = _id;
        m_model = _model;
    }
    public override void DoLogic()
    {
        var csprite = m_client_engine.GetSprite(m_id);
        csprite.ChangeModel(m_model);
        m_finish = true;
    }

    ObscuredInt m_id;
    ObscuredInt m_model;
}
