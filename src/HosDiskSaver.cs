/*
 * Writes the saved preferences to disk: at once when asked to, otherwise once the next Check
 * finds a save pending.
 */
using UnityEngine;

public class HosDiskSaver
{
    static HosDiskSaver m_single;
    bool m_dirty;

    public static HosDiskSaver GetSingle()
    {
        if (m_single == null)
        {
            m_single = new HosDiskSaver();
        }
        return m_single;
    }

    public void Save(bool writeNow = false)
    {
        if (writeNow)
        {
            PlayerPrefs.Save();
            m_dirty = false;
        }
        else
        {
            m_dirty = true;
        }
    }

    public void Check()
    {
        if (m_dirty)
        {
            Save(true);
        }
    }
}
