/*
 * Asks the client engine to remove a sprite by id, then finishes at once.
 */
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// 消失的动作
/// </summary>
public class RaDisApear : IAction
{
    public RaDisApear(int _id)
    {
        m_id = _id;
    }

    public override void DoLogic()
    {
        m_client_engine.DisApear(m_id);
        m_finish = true;
    }

    ObscuredInt m_id;
}
