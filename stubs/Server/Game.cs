// The server stand-in's state and answers: accounts, their roles on each server and each role's
// data, kept in memory and seeded from data/seed.json; the static data, version and hot-fix files
// of data/ are served as they are. Every answer is {code, msg, time, cache, data}: code 0 or an
// error code with msg the client's text key, time the server's clock in milliseconds, cache what
// the request changed in the role's data (item_add, item_sub, info_add, info_sub, info_set...).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

public class Account
{
    public string Name, Password, Oid, Token;
    public int LastSid, ListedSid;
    public string LastUid;
}

public class Role
{
    public string Uid, Oid, Cookie;
    public int Sid;
    public JsonObject Data;
    public List<JsonObject> Mails = new();
    public HashSet<string> Friends = new(), Applies = new();
    public long Online;
    public JsonObject Active = new();
}

public partial class Game
{
    readonly string dataDir;
    readonly string address;
    readonly JsonObject seed, empty;
    readonly Dictionary<string, Account> accounts = new();
    readonly Dictionary<string, Role> roles = new();
    public string BattleAddress;
    int nextId = 1;

    public Game(string dataDir, string address)
    {
        this.dataDir = dataDir;
        this.address = address;
        seed = JsonNode.Parse(System.IO.File.ReadAllText(Path.Combine(dataDir, "seed.json")))!.AsObject();
        empty = JsonNode.Parse(System.IO.File.ReadAllText(Path.Combine(dataDir, "empty.json")))!.AsObject();
        foreach (var a in seed["accounts"]?.AsArray() ?? new JsonArray())
        {
            var account = Register(a!["username"]!.GetValue<string>(), a["password"]!.GetValue<string>());
            foreach (var r in a["roles"]?.AsArray() ?? new JsonArray())
            {
                // A seeded role: a new role of its class whose data the seed's values replace.
                var role = NewRole(account.Oid, (int)Num(r!["sid"]), r["name"]!.GetValue<string>(), (int)Num(r["zhiye"]));
                foreach (var (key, value) in r["data"]?.AsObject() ?? new JsonObject()) role.Data[key] = value!.DeepClone();
                // The client counts an achievement under "<uid>-<type>..."; the seed writes it from the "-".
                role.Data["achieve"] = new JsonObject(role.Data["achieve"]!.AsObject().Select(a => KeyValuePair.Create(a.Key.StartsWith("-") ? role.Uid + a.Key : a.Key, a.Value?.DeepClone())));
                // The account last played its first seeded role.
                if (account.LastUid != null) continue;
                account.LastSid = role.Sid;
                account.LastUid = role.Uid;
            }
        }
    }

    public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    string NewId(string prefix) => prefix + (nextId++).ToString("x6") + Guid.NewGuid().ToString("N")[..10];

    static string Md5(byte[] bytes) => Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();

    // The highest N of the files named <prefix>N (or <prefix><region>_N) in data/, 0 when there is none.
    int Latest(string prefix, out string file)
    {
        file = null;
        int best = 0;
        foreach (var f in Directory.GetFiles(dataDir, prefix + "*"))
        {
            var name = Path.GetFileName(f);
            if (int.TryParse(name.Substring(name.LastIndexOf('_') + 1), out int n) && n >= best)
            {
                best = n;
                file = f;
            }
        }
        return best;
    }

    // GET <ResBaseURL>/<name>: the version file is computed, any other name is a file of data/.
    public byte[] File(string path)
    {
        var name = Path.GetFileName(Uri.UnescapeDataString(path));
        if (name.StartsWith("DataVer"))
        {
            return Encoding.UTF8.GetBytes(Version(name).ToJsonString());
        }
        var file = Path.Combine(dataDir, name);
        if (!System.IO.File.Exists(file) && (name.StartsWith("StaticData_") || name.StartsWith("Hotfix_")))
        {
            // A version is served under the stamp of its content (see Version).
            Latest(name[..(name.IndexOf('_') + 1)], out file);
        }
        return name.Length > 0 && System.IO.File.Exists(file) ? System.IO.File.ReadAllBytes(file) : null;
    }

    // The version the client is told: the stamp of the file's content, so that a copy the client
    // cached under an earlier version's name is never taken for a changed file.
    static int Stamp(string md5) => Convert.ToInt32(md5[..6], 16) + 1;

    JsonObject Version(string name)
    {
        int gver = int.TryParse(name.Substring(7).Replace(".txt", ""), out int v) ? v : 4;
        int ver = 0, hotver = 0;
        string md5 = "", hotMd5 = "";
        if (Latest("StaticData_", out var data) > 0)
        {
            md5 = Md5(System.IO.File.ReadAllBytes(data));
            ver = Stamp(md5);
        }
        if (Latest("Hotfix_", out var hot) > 0)
        {
            hotMd5 = Md5(System.IO.File.ReadAllBytes(hot));
            hotver = Stamp(hotMd5);
        }
        var coll = new JsonArray();
        foreach (var branch in seed["pfcode"]!.AsObject().Select(pf => pf.Value!["branch"]!.GetValue<string>()).Distinct())
        {
            coll.Add(new JsonObject { ["head"] = branch, ["force"] = 0, ["ver"] = ver, ["gver"] = gver, ["hotver"] = hotver, ["packver"] = 0, ["url"] = "", ["size"] = 0 });
        }
        return new JsonObject
        {
            ["md5"] = md5, ["hot_md5"] = hotMd5, ["pack_md5"] = "", ["coll"] = coll,
            ["pfcode"] = seed["pfcode"]!.DeepClone(), ["timezone"] = 8, ["disableThread"] = 0, ["usephp"] = 0,
            // The developer console's switch: SERVER_CUI=1991 in the server's environment turns it on.
            ["cui"] = int.TryParse(Environment.GetEnvironmentVariable("SERVER_CUI"), out int cui) ? cui : 0,
        };
    }

    static JsonObject Reply(int code, string msg, JsonNode data = null, JsonObject cache = null)
    {
        var reply = new JsonObject { ["code"] = code, ["msg"] = msg, ["time"] = Now };
        if (cache != null) reply["cache"] = cache;
        if (data != null) reply["data"] = data;
        return reply;
    }

    public static JsonObject Ok(JsonNode data = null, JsonObject cache = null) => Reply(0, "", data, cache);

    public static JsonObject Error(int code, string msg) => Reply(code, msg);

    Account Register(string name, string password)
    {
        var account = new Account { Name = name, Password = password, Oid = NewId("o"), Token = NewId("t") };
        accounts[name] = account;
        return account;
    }

    Account AccountByOid(string oid) => accounts.Values.FirstOrDefault(a => a.Oid == oid);

    public JsonObject Handle(string path, Dictionary<string, string> f)
    {
        string Arg(string key) => f.TryGetValue(key, out var v) ? v : "";
        var parts = path.Trim('/').Split('/');
        if (parts[0] == "Platform")
        {
            return Platform(parts.Length > 2 ? parts[2] : "", Arg);
        }
        switch (path)
        {
            case "/user/role": return RoleList(int.Parse(Arg("sid")), Arg("oid"));
            case "/user/register": return CreateRole(Arg("oid"), Arg("token"), Arg("name"), int.Parse(Arg("zhiye")));
            case "/user/login": return Checkin(Arg("uid"), Arg("oid"), Arg("token"));
            case "/game/ping": return Ping(Arg("branch"));
        }
        var role = roles.Values.FirstOrDefault(r => r.Cookie != null && r.Cookie == Arg("$id"));
        // Another player's data (/data/attr) is asked for without a session.
        if (role == null && path != "/data/attr")
        {
            return Error(203, "AccountLogout");
        }
        return Play(role, path, Arg);
    }

    JsonObject Platform(string cmd, Func<string, string> arg)
    {
        switch (cmd)
        {
            case "register":
                if (accounts.ContainsKey(arg("username"))) return Error(101, "AccountExist");
                Register(arg("username"), arg("password"));
                return Ok();
            case "token":
                if (!accounts.TryGetValue(arg("username"), out var account)) return Error(102, "AccountNotExist");
                if (account.Password != arg("password")) return Error(103, "PasswordWrong");
                var data = new JsonObject { ["oid"] = account.Oid, ["token"] = account.Token };
                if (account.LastUid != null) data["login"] = new JsonObject { ["sid"] = account.LastSid, ["uid"] = account.LastUid };
                return Ok(data);
            case "resetPass":
                if (!accounts.TryGetValue(arg("username"), out var changed)) return Error(102, "AccountNotExist");
                if (changed.Password != arg("oldPass")) return Error(103, "PasswordWrong");
                changed.Password = arg("newPass");
                return Ok();
            case "server":
                var rows = new JsonArray();
                foreach (var s in seed["servers"]!.AsArray())
                {
                    var server = s!.DeepClone().AsObject();
                    server["host"] = address;
                    server["socket"] = address;
                    server["pve_queue"] = BattleAddress;
                    server["pvp_queue"] = BattleAddress;
                    rows.Add(server);
                }
                return Ok(new JsonObject { ["rows"] = rows });
            case "news":
                return Ok(seed["news"]!.DeepClone());
            case "payment":
                // Payment is never made here: every order stays unpaid.
                return Error(301, "PayFail");
            default:
                return Ok();
        }
    }

    JsonObject RoleInfo(Role role) => new JsonObject
    {
        ["_id"] = role.Uid, ["name"] = role.Data["name"]!.DeepClone(), ["lv"] = role.Data["lv"]!.DeepClone(),
        ["zhiye"] = role.Data["zhiye"]!.DeepClone(), ["time"] = role.Data["time"]!.DeepClone(),
        ["EPos"] = role.Data["EPos"]?.DeepClone() ?? new JsonArray(), ["wing"] = role.Data["wing"]?.DeepClone(),
    };

    JsonObject RoleList(int sid, string oid)
    {
        var account = AccountByOid(oid);
        if (account == null) return Error(203, "AccountLogout");
        account.ListedSid = sid;
        var list = new JsonArray();
        foreach (var role in roles.Values.Where(r => r.Oid == oid && r.Sid == sid))
        {
            list.Add(RoleInfo(role));
        }
        return Ok(list);
    }

    JsonObject CreateRole(string oid, string token, string name, int zhiye)
    {
        var account = AccountByOid(oid);
        if (account == null || account.Token != token) return Error(203, "AccountLogout");
        if (string.IsNullOrWhiteSpace(name)) return Error(104, "PleaseInputRoleName");
        if (roles.Values.Any(r => (string)r.Data["name"]! == name)) return Error(105, "NameExist");
        return Ok(RoleInfo(NewRole(oid, account.ListedSid, name, zhiye)));
    }

    Role NewRole(string oid, int sid, string name, int zhiye)
    {
        var role = new Role { Uid = NewId("u"), Oid = oid, Sid = sid };
        role.Data = seed["role"]!.DeepClone().AsObject();
        role.Data["uid"] = role.Uid;
        role.Data["oid"] = oid;
        role.Data["sid"] = role.Sid;
        role.Data["name"] = name;
        role.Data["zhiye"] = zhiye;
        role.Data["time"] = Now;
        // One level-1 skill for each bar position of its class.
        role.Data["SPos"] = new JsonArray(Table("NSkillPos").Where(r => Num(r!["zhiye"]) == zhiye).Select(_ => (JsonNode)1).ToArray());
        // No talent chosen yet in any talent group of its class (talent[0] is unused).
        role.Data["talent"] = new JsonArray(Table("NTalentPos").Where(r => Num(r!["zhiye"]) == zhiye).Append(null).Select(_ => (JsonNode)0).ToArray());
        // Its rune slots (runeOpen), all empty.
        role.Data["RPos"] = new JsonArray(Table("runeOpen").Select(_ => (JsonNode)null).ToArray());
        foreach (var mail in seed["mails"]?.AsArray() ?? new JsonArray())
        {
            var m = mail!.DeepClone().AsObject();
            m["_id"] = NewId("m");
            m["time"] = Now;
            m["flag"] = 0;
            role.Mails.Add(m);
        }
        roles[role.Uid] = role;
        return role;
    }

    JsonObject Checkin(string uid, string oid, string token)
    {
        var account = AccountByOid(oid);
        if (account == null || account.Token != token || !roles.TryGetValue(uid, out var role) || role.Oid != oid)
        {
            return Error(203, "AccountLogout");
        }
        // The role logged in elsewhere: the program that held it is told on its message channel.
        if (role.Cookie != null) Push.Send(role.Uid, "usrError", new JsonObject { ["code"] = 203, ["msg"] = "AccountLogout" });
        role.Cookie = NewId("c");
        role.Online = Now;
        CountLogin(role);
        role.Data["cookie"] = role.Cookie;
        account.LastSid = role.Sid;
        account.LastUid = role.Uid;
        return Ok(role.Data.DeepClone());
    }
}
