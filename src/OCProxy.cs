using UnityEngine;
using System.Runtime.InteropServices;

public static class OCProxy {

#if UNITY_IPHONE
    [DllImport("__Internal")]
    public static extern void proxyInit();

    [DllImport("__Internal")]
    public static extern void proxySetMehodName(string name);

    [DllImport("__Internal")]
    public static extern void proxySetClassName(string name);

    [DllImport("__Internal")]
    public static extern void proxyCallStatic();

    [DllImport("__Internal")]
    public static extern void proxyEnqueueMessage(string name);

    [DllImport("__Internal")]
    public static extern string proxyDequeueMessage();

    [DllImport("__Internal")]
    public static extern void proxyAddArgByKey(string key);

    [DllImport("__Internal")]
    public static extern void proxyAddArgString(string str);

    [DllImport("__Internal")]
    public static extern void proxyCreateInstance(string className, string retKey);

    [DllImport("__Internal")]
    public static extern void proxySetObject(string key);

    [DllImport("__Internal")]
    public static extern void proxyCallObject();

    [DllImport("__Internal")]
    public static extern string proxyCallStaticAndGetString(string className, string methodName);
#else
    // Stand-in off iOS: there is no native side, so no message ever comes.
    public static string proxyDequeueMessage() { return null; }
#endif
}
