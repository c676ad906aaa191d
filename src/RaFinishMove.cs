/*
 * Tells a sprite to end its current movement, if the engine and the sprite exist.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class RaFinishMove : IAction
{
    public RaFinishMove(int _id)
    {
        m_id = _id;
    }
    public override void DoLogic()
    {
        // With no engine or no sprite, the action still finishes, so it cannot stall.
        if (m_client_engine == null)
        {
            m_finish = true;
            return;
        }

        var cs = m_client_engine.GetSprite(m_id);
        if (cs != null)
        {
            cs.FinishMove();
        }
        m_finish = true;
    }

    ObscuredInt m_id;
}
