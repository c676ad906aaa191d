/// <summary>
/// Calls a static method through OCProxy: sets the class and method names, adds each argument as a
/// string in order, then makes the call.
/// </summary>
public static class OCProxyHelper
{
    public static void CallStatic(string className, string methodName, params string[] args)
    {
#if UNITY_IPHONE
        OCProxy.proxySetClassName(className);
        OCProxy.proxySetMehodName(methodName);

        foreach (string item in args)
        {
            OCProxy.proxyAddArgString(item);
        }
        OCProxy.proxyCallStatic();
#endif
    }
}
