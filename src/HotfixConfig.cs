/*
 * Stores hotfix Lua scripts in the HotfixConfig singleton, keyed by the first two '-' parts of
 * their argument.
 */
using System.Collections.Generic;


public class HotfixType
{
    public HotfixPoint InjectPoint;
    public HotfixContext Moment;
}

public class Hotfix
{
    public HotfixType HotfixType = new HotfixType();
    public string Argument = string.Empty;
    public string LuaScript;
}


public class HotfixConfig : Single<HotfixConfig>
{
    public Dictionary<string, Hotfix> HotfixDic = new Dictionary<string, Hotfix>();

	public HotfixConfig ()
	{
	}

    public void AddHotfixScript(string arg, string script)
    {
        Hotfix hotfix = new Hotfix();
        string[] augs = arg.Split('-');
        // Arguments that do not split into exactly three parts are ignored; the third part is
        // dropped, and a repeated key makes Add throw.
        if (augs.Length == 3)
        {
            hotfix.LuaScript = script;
            HotfixDic.Add(augs[0] + "-" + augs[1], hotfix);
        }
    }
}
