/*
 * Plays sound file m_file through SoundMgr's play_se, turning the delay from milliseconds into
 * seconds, so 250 becomes 0.25; a null or empty name plays nothing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 播放技能音效
public class RaPlaySound : IAction
{
    string m_file;
    ObscuredInt m_delay;
    Vector3 m_pos;

    public RaPlaySound(string _file, int _delay, Vector3 _pos)
    {
        m_file = _file;
        m_delay = _delay;
        m_pos = _pos;
    }

    public override void DoLogic()
    {
        if (!string.IsNullOrEmpty(m_file))
            SoundMgr.GetSingle().play_se(m_file, false, m_delay * 0.001f, false);
        m_finish = true;
    }
}
