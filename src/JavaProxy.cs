/*
 * Forwards calls to static methods of one Java class, building a Java call in steps whose state
 * lives on the Java side between calls. A caller sets a class or a keyed object, then a method,
 * adds arguments in order, and finishes with callStatic or callObject. Because that state is
 * shared, sequences must not interleave. JavaProxyHelper wraps the common static-call sequence and
 * reads static fields directly.
 */
using UnityEngine;

public static class JavaProxy
{

    /// <summary>
    /// The class handle is created once, when JavaProxy is first used.
    /// </summary>
    static AndroidJavaClass clazz = new AndroidJavaClass("solroria.unity.csharpchannel.Proxy");

    public static void setObjectByKey(string key)
    {
        clazz.CallStatic("setObjectByKey",key);
    }


    public static void setClass(string fullname)
    {
        clazz.CallStatic("setClass", fullname);
    }

    public static void setMethod(string name)
    {
        clazz.CallStatic("setMethod", name);
    }

    public static void addArg(object arg)
    {
        // Object arguments are passed as given; typed variants below pass a string, int or bool.
        clazz.CallStatic("addArg",arg);
    }

    public static void addArgString(string str)
    {
        clazz.CallStatic("addArgString", str);
    }

    public static void addArgInt(int num)
    {
        clazz.CallStatic("addArgInt", num);
    }
    public static void addArgBool(bool b)
    {
        clazz.CallStatic("addArgBool", b);
    }
    public static void addArgByKey(string key)
    {
        clazz.CallStatic("addArgByKey", key);
    }

    public static void callObject(string returnKey, bool postToUIThread)
    {
        clazz.CallStatic("callObject", returnKey, postToUIThread);
    }

    public static void callStatic(string returnKey, bool postToUIThread)
    {
        clazz.CallStatic("callStatic", returnKey, postToUIThread);
    }
    /// <summary>
    /// The Java method is called for its effect only; the message is then read from a static field
    /// it fills.
    /// </summary>
    public static string dequeueMessage()
    {
        clazz.CallStatic("dequeueMessage");
        string msg = clazz.GetStatic<string>("dequeueMessageReturn");
        return msg;
    }
    public static void createInstance(string fullName, string key)
    {
        clazz.CallStatic("createInstance", fullName, key);
    }
    public static void getStaticField(string classFullName , string fieldName , string returnKey)
    {
        clazz.CallStatic("getStaticField", classFullName, fieldName, returnKey);
    }
    public static void log(string msg)
    {
        clazz.CallStatic("log", msg);
    }

    public static void addArgType(string simpleName)
    {
        clazz.CallStatic("addArgType", simpleName);
    }
}

public class JavaProxyHelper
{
    /// <summary>
    /// Runs setClass, setMethod, each argument in order, then callStatic with no return key and
    /// false for the UI-thread flag.
    /// </summary>
    public static void CallStatic(string classFullName , string methodName , params object[] args)
    {
        JavaProxy.setClass(classFullName);
        JavaProxy.setMethod(methodName);
        foreach (object item in args)
        {
            JavaProxy.addArg(item);
        }
        JavaProxy.callStatic(null,false);
    }

    /// <summary>
    /// Bypasses the proxy and creates a new class handle on each call.
    /// </summary>
    public static T GetStaticFeild<T>(string classFullName, string feildName)
    {
        using (AndroidJavaClass tempClass = new AndroidJavaClass(classFullName))
        {
            return tempClass.GetStatic<T>(feildName);
        }
    }
}
