/*
 * Drives a skill camera zoom. DoLogic asks the fight camera logic to move by m_offset over m_time.
 * After time plus keep has passed, Update asks it to move back to zero over m_out and finishes.
 * Both steps check the mode in the same way, so a zoom that was applied is also undone.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RaCameraSuojin : IAction
{
    public RaCameraSuojin(int _id, float _offset, float _time, float _keep, float _out,
        SeEffectPlayerMode _mode)
    {
        m_id = _id;
        m_time = _time;
        m_offset = _offset;
        m_mode = _mode;
        m_out = _out;
        // The restore happens after the zoom-in time plus the hold time: with time 0.3 and keep
        // 0.5, it comes at 0.8 s.
        m_offset_tick = _time + _keep;
    }

    public override void DoLogic()
    {
        switch (m_mode)
        {
            // In SELF mode the camera moves only when the sprite's raw type is 0. Modes other than
            // SELF and ALL do nothing.
            case SeEffectPlayerMode.SELF:
                var target = m_client_engine.GetSprite(m_id);
                if ((int)target.GetRawInfo().m_type == 0)
                {
                    MainCamera.GetSingle().GetFightLogic().ChangeSkill((float)m_offset, (float)m_time);
                }
                break;
            case SeEffectPlayerMode.ALL:
                MainCamera.GetSingle().GetFightLogic().ChangeSkill((float)m_offset, (float)m_time);
                break;
        }
    }

    public override void Update(float _dtime)
    {
        base.Update(_dtime);
        if (m_offset_tick > 0.0f)
        {
            m_offset_tick -= _dtime;
            if (m_offset_tick <= 0.0f)
            {
                // A negative value stops the restore from firing again on later frames.
                m_offset_tick = -1.0f;
                switch (m_mode)
                {
                    case SeEffectPlayerMode.SELF:
                        var target = m_client_engine.GetSprite(m_id);
                        if ((int)target.GetRawInfo().m_type == 0)
                        {
                            MainCamera.GetSingle().GetFightLogic().ChangeSkill(0.0f, (float)m_out);
                        }
                        break;
                    case SeEffectPlayerMode.ALL:
                        MainCamera.GetSingle().GetFightLogic().ChangeSkill(0.0f, (float)m_out);
                        break;
                }
                m_finish = true;
            }
        }
    }

    private ObscuredInt m_id;
    private ObscuredFloat m_offset;
    private ObscuredFloat m_time;
    private ObscuredFloat m_keep;
    private ObscuredFloat m_out;
    private SeEffectPlayerMode m_mode;
    private ObscuredFloat m_offset_tick;
}
