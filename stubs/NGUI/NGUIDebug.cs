// Stand-in for NGUI's NGUIDebug: on-screen log lines, written to the engine's log.
using UnityEngine;

public static class NGUIDebug
{
    public static void Log(params object[] objs)
    {
        Debug.Log(string.Join(", ", objs));
    }
}
