/*
 * Reads and writes the system clipboard through GUIUtility's systemCopyBuffer, looked up by
 * reflection as a non-public static property. The PropertyInfo is cached after the first
 * successful lookup; while none is found, every access throws.
 */
using System;
using System.Reflection;


public class ClipboardHelper
{
    static PropertyInfo m_systemCopyBufferProperty = null;
    static PropertyInfo GetSystemCopyBufferProperty()
    {
        if (m_systemCopyBufferProperty == null)
        {
            Type t = typeof(UnityEngine.GUIUtility);
            m_systemCopyBufferProperty = t.GetProperty("systemCopyBuffer", BindingFlags.NonPublic | BindingFlags.Static);
            if (m_systemCopyBufferProperty == null)
            {
                throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
        }

        return m_systemCopyBufferProperty;
    }

    public static string clipBoard
    {
        get
        {
            PropertyInfo prop = GetSystemCopyBufferProperty();
            // The property is static, so no target instance is passed.
            return (string)prop.GetValue(null, null);
        }
        set
        {
            PropertyInfo prop = GetSystemCopyBufferProperty();
            prop.SetValue(null, value, null);
        }
    }
}
