/*
 * Lua-related feature flags, all off by default, and logging shortcuts that format with
 * string.Format before passing the text to Unity's Debug log.
 */
using UnityEngine;

public class Const
{
    public static bool UsePbc = false;
    public static bool UseLpeg = false;
    public static bool UsePbLua = false;
    public static bool UseCJson = false;
    public static bool UseSQLite = false;
}

public static class Debugger
{
    public static void Log(string str, params object[] args)
    {
        // string.Format throws when a placeholder has no matching argument, and literal braces
        // must be doubled when args are passed.
        if (args != null && args.Length > 0)
            str = string.Format(str, args);
        Debug.Log(str);
    }

    public static void LogWarning(string str, params object[] args)
    {
        if (args != null && args.Length > 0)
            str = string.Format(str, args);
        Debug.LogWarning(str);
    }

    public static void LogError(string str, params object[] args)
    {
        if (args != null && args.Length > 0)
            str = string.Format(str, args);
        Debug.LogError(str);
    }
}
