/*
 * Loads a hotfix text asset, splits it into Lua scripts stored in HotfixConfig, and runs those
 * scripts around named hook points. The expected order is LoadHotfix, then parse once the callback
 * reports true, then TryDoHotfix calls at each point. For a point, TryDoHotfix looks up Before,
 * Replace and After handlers by a key built from context name, point name and an argument. The
 * constructor routes every UIButton click through the ButtonMessage point.
 */
using System.Collections.Generic;
using ResourceLoad;


public class HotfixManager : Single<HotfixManager>
{
    /// <summary>
    /// Raw text from the last successful load, consumed and set to null by parse.
    /// </summary>
    public string hotscripts;

    /// <summary>
    /// Failed-load counter passed by ref to TryDoIt; reset to zero after a successful load.
    /// </summary>
    private int try_count = 0;

    private GameCore.BoolCallBack mCallBack;

    /// <summary>
    /// Module names whose script has already been run, so each script is executed at most once.
    /// </summary>
    private HashSet<string> mModuleNameHashSet = new HashSet<string>();

	public HotfixManager ()
	{
        // The button's own delegate is wrapped as an Action<UIButton>, so TryDoHotfix can run it
        // with the button as its only argument.
        UIButton.hotfix = (button, del) => TryDoHotfix(HotfixPoint.ButtonMessage, GetButtonHotfixArugument(button.name, del), (System.Action<UIButton>)(b => del.Execute()), button);
	}

    public void parse()
    {
        UnityEngine.Debug.Log(">>>>>>>>>>>>parse:"+hotscripts);

        char[] spliter = { '#' };
        // Entries are separated by '#' and read as "arg@script"; an entry without '@' is skipped,
        // and text after a second '@' is lost. Example:
        // "BeforeButtonMessage-BtnOkShopOnBuy-1@print(1)" is stored under
        // "BeforeButtonMessage-BtnOkShopOnBuy".
        string[] scriptacts = hotscripts.Split(spliter);
        foreach (string act in scriptacts)
        {
            string[] attr = act.Split('@');
            if (attr.Length >= 2)
            {
                AddHotfixScript(attr[0], attr[1]);
            }
        }
        hotscripts = null;
    }
    

    public void LoadHotfix(GameCore.BoolCallBack cb)
    {
        // Scripts are dropped before loading, so a failed load leaves no hotfixes in place.
        ClearHotfixScript();
        mCallBack = cb;

        LoadFromServer();
    }

    private void LoadFromServer()
    {
        Single<AssetHandler>.Instance.LoadAsset("Hotfix_" + GameCore.Config.curHotFixVersion, delegate(string data)
        {
            // A null result is treated as a failed load.
            if (data != null)
            {
                try_count = 0;
                hotscripts = data;
                mCallBack(true);
            }
            else
            {
                // On failure the retry helper gets this method, a localized error text and the
                // counter; the caller's callback is also told false on each failed attempt.
                Single<GameCore.Utility>.Instance.TryDoIt(LoadFromServer, Localization.Get("hotfixerror"), ref try_count, true);
                mCallBack(false);
            }
        }, true);
    }

    /// <summary>
    /// 添加脚本
    /// </summary>
    /// <param name="arg"></param>
    public void AddHotfixScript(string arg, string script)
    {
        Single<HotfixConfig>.Instance.AddHotfixScript(arg, script);
    }

    /// <summary>
    /// ClearAllScript
    /// </summary>
    public void ClearHotfixScript()
    {
        Single<HotfixConfig>.Instance.HotfixDic.Clear();
    }

    /// <summary>
    /// TryGetFunction
    /// </summary>
    /// <param name="injectPoint"></param>
    /// <param name="moment"></param>
    /// <param name="argument"></param>
    /// <param name="luaFunc"></param>
    /// <returns></returns>
    public bool TryGetFunction(HotfixPoint injectPoint, HotfixContext moment, string argument, out LuaInterfaceWrapper.LuaFunction luaFunc)
    {
        var script = (string)null;
        luaFunc = null;
        // Example: Before, ButtonMessage and "BtnOkShopOnBuy" give
        // "BeforeButtonMessage-BtnOkShopOnBuy", matching the key stored by HotfixConfig.
        string moduleName = System.Enum.GetName(typeof(HotfixContext), moment) + System.Enum.GetName(typeof(HotfixPoint), injectPoint) + "-" + argument;

        if (Single<HotfixConfig>.Instance.HotfixDic.ContainsKey(moduleName))
        {
            script = GameCore.CollectionExtensions.GetElement(Single<HotfixConfig>.Instance.HotfixDic, moduleName).LuaScript;
            // The script runs only on the first lookup of this name; later lookups reuse what it
            // left in the interpreter.
            if (!mModuleNameHashSet.Contains(moduleName))
            {
                mModuleNameHashSet.Add(moduleName);
                LuaEngine.Instance.Interpreter.DoString(script);                 
            }
            luaFunc = LuaEngine.Instance.Interpreter.GetFunction(moduleName + ".main");
            UnityEngine.Debug.Log("luaFunc:"+moduleName);

            // A key whose script defines no moduleName.main function returns false, as if no key
            // existed.
            if (luaFunc != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// TryDoHotfix
    /// </summary>
    /// <param name="injectPoint"></param>
    /// <param name="argument"></param>
    /// <param name="callback"></param>
    /// <param name="args"></param>
    /// <param name="returnValues"></param>
    public bool TryDoHotfix(HotfixPoint injectPoint, string argument, System.Delegate callback, out object[] returnValues, params object[] args)
    {
        returnValues = null;

        if (Single<HotfixConfig>.Instance.HotfixDic.Count == 0)
            return false;

        LuaInterfaceWrapper.LuaFunction luaFunc = null;
        bool hasHotfix = false;
        // The Before handler's outcome does not affect the return value.
        if (TryGetFunction(injectPoint, HotfixContext.Before, argument, out luaFunc))
            Call(luaFunc, args, ref returnValues);

        if (TryGetFunction(injectPoint, HotfixContext.Replace, argument, out luaFunc))
        {
            // A Replace handler counts only if its call did not throw.
            hasHotfix = Call(luaFunc, args, ref returnValues);
        }

        if (TryGetFunction(injectPoint, HotfixContext.After, argument, out luaFunc))
        {
            // The original callback runs, before After, only when no Replace succeeded; its return
            // becomes a one-element result array, and its exceptions are logged and swallowed.
            if (!hasHotfix && callback != null)
            {
                try
                {
                    var result = callback.DynamicInvoke(args);
                    returnValues = new object[] { result };
                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.Log(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
                }
            }
            Call(luaFunc, args, ref returnValues);
            // The point counts as hotfixed even if the After handler threw.
            hasHotfix = true;
        }
        // False means no Replace succeeded and no After exists, so the callback was not run here.
        return hasHotfix;
    }

    // A handler that fails is logged as the engine logs an exception (GameLogical.HandleLog takes
    // it), and the point goes on as if it had none.
    private static bool Call(LuaInterfaceWrapper.LuaFunction luaFunc, object[] args, ref object[] returnValues)
    {
        try
        {
            // Each successful stage overwrites returnValues, so the last successful handler's
            // results are kept.
            returnValues = luaFunc.Call(args);
            return true;
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            return false;
        }
    }

    /// <summary>
    /// TryDoHotfix
    /// </summary>
    /// <param name="injectPoint"></param>
    /// <param name="argument"></param>
    /// <param name="args"></param>
    /// <param name="returnValues"></param>
    /// <returns></returns>
    public bool TryDoHotfix(HotfixPoint injectPoint, string argument, System.Delegate callback, params object[] args)
    {
        object[] returnValues;

        return TryDoHotfix(injectPoint, argument, callback, out returnValues, args);
    }

    /// <summary>
    /// 获取按钮的热修复参数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="del"></param>
    /// <returns></returns>
    public static string GetButtonHotfixArugument(string sender, EventDelegate del)
    {
        // Example: button "BtnOk", target "Shop", method "OnBuy" give "BtnOkShopOnBuy", with no
        // separators.
        if (!string.IsNullOrEmpty(sender) && del.target != null && !string.IsNullOrEmpty(del.methodName))
        {
            return sender + del.target.name + del.methodName;
        }
        return string.Empty;
    }
}
