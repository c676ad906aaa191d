// Stand-in for NGUI's EventDelegate: a callback, or a target's method found by name with its
// parameters, kept in lists that widgets execute when their event happens.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Runs either a stored callback or the first method of the target's name found by walking up its
/// base types, converting IConvertible parameter values to the declared parameter types. Changing
/// the target or method name clears the cached method and parameters. The list executor re-reads
/// the slot after each call, so a delegate that removes or replaces itself is not skipped.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        object mValue;

        public Parameter() { }
        public Parameter(object val) { mValue = val; }

        public object value
        {
            get { return mValue; }
            set { mValue = value; }
        }
    }

    // The target, method name and parameters are what a copy of the object keeps (the engine's
    // Instantiate copies them, pointing the target at its copy); a callback on no behaviour is lost.
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    Callback mCallback;
    MethodInfo mMethod;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; mMethod = null; mParameters = null; } }
    public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; mMethod = null; mParameters = null; } }

    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                Cache();
                int n = mMethod != null ? mMethod.GetParameters().Length : 0;
                mParameters = new Parameter[n];
                for (int i = 0; i < n; ++i) mParameters[i] = new Parameter();
            }
            return mParameters;
        }
    }

    public void Set(Callback call)
    {
        mCallback = call;
        mMethod = null;
        mParameters = null;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = mTarget != null ? call.Method.Name : null;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mCallback = null;
        mMethod = null;
        mParameters = null;
        mTarget = target;
        mMethodName = methodName;
    }

    void Cache()
    {
        if (mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
            mMethod = Array.Find(t.GetMethods(flags), m => m.Name == mMethodName);
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        Cache();
        if (mMethod == null) return false;
        Parameter[] ps = parameters;
        ParameterInfo[] infos = mMethod.GetParameters();
        object[] args = new object[ps.Length];
        for (int i = 0; i < ps.Length; ++i)
        {
            object v = ps[i] != null ? ps[i].value : null;
            Type pt = infos[i].ParameterType;
            if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible) v = Convert.ChangeType(v, pt);
            args[i] = v;
        }
        Invoke(mMethod, mTarget, args);
        return true;
    }

    // Calls the method, throwing what the method throws rather than the reflection wrapper.
    static void Invoke(MethodInfo method, object target, object[] args)
    {
        try { method.Invoke(target, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }

    /// <summary>
    /// Unlike NGUI, this stub has no one-shot delegates, so nothing is removed from the list after
    /// it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.mCallback != null && d.mCallback.Equals(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

}
