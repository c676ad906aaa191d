// The game requests of a checked-in role, answered from the role's data: mail (read, attachments
// claimed once, deleted), settings, and what the role owns changing through Grant and Spend, which
// also write the reply's cache.
using System.Text.Json.Nodes;

public partial class Game
{
    public string UidByCookie(string cookie) => roles.Values.FirstOrDefault(r => r.Cookie != null && r.Cookie == cookie)?.Uid;

    JsonObject Play(Role role, string path, Func<string, string> arg)
    {
        var cache = new JsonObject();
        switch (path)
        {
            case "/user/setting":
                role.Data["setting"] = JsonNode.Parse(arg("setting") is { Length: > 0 } s ? s : "{}");
                return Ok();
            case "/mail/rows":
                return Ok(new JsonObject { ["rows"] = new JsonArray(role.Mails.Select(m => (JsonNode)m.DeepClone()).ToArray()) });
            case "/mail/info":
            {
                var mail = role.Mails.FirstOrDefault(m => (string)m["_id"]! == arg("id"));
                if (mail == null) return Error(401, "MailNotExist");
                if ((int)Num(mail["flag"]) == 0) mail["flag"] = HasAttachment(mail) ? 1 : 2;
                var info = mail.DeepClone().AsObject();
                info["stat"] = (int)Num(mail["flag"]);
                info["savLoacal"] = false;
                return Ok(info);
            }
            case "/mail/attr":
            {
                var mail = role.Mails.FirstOrDefault(m => (string)m["_id"]! == arg("id"));
                if (mail == null) return Error(401, "MailNotExist");
                if (!HasAttachment(mail) || (int)Num(mail["flag"]) >= 2) return Error(402, "MailClaimed");
                Claim(role, mail, cache);
                return Ok(null, cache);
            }
            case "/mail/fast":
            {
                var claimed = new JsonArray();
                foreach (var mail in role.Mails.Where(m => HasAttachment(m) && (int)m["flag"]! < 2))
                {
                    Claim(role, mail, cache);
                    claimed.Add((string)mail["_id"]!);
                }
                return Ok(claimed, cache);
            }
            case "/mail/clear":
                role.Mails.RemoveAll(m => (arg("id") == "all" || (string)m["_id"]! == arg("id")) && (!HasAttachment(m) || (int)m["flag"]! >= 2));
                return Ok();
        }
        return Ok();
    }

    static bool HasAttachment(JsonObject mail) => mail["attr"] is JsonArray attr && attr.Count > 0;

    void Claim(Role role, JsonObject mail, JsonObject cache)
    {
        foreach (var pair in mail["attr"]!.AsArray())
        {
            Grant(role, (int)Num(pair![0]), (int)Num(pair[1]), cache);
        }
        mail["flag"] = 2;
    }

    // Adds count of an item to the role: a currency or value named in the static data's cmaps table
    // goes to the role's value of that name (cache info_add), anything else to its items (item_add).
    public void Grant(Role role, int id, int count, JsonObject cache)
    {
        Change(role, id, count, cache, "info_add", "item_add");
    }

    // Takes count of an item from the role, false (and nothing taken) when it has less.
    public bool Spend(Role role, int id, int count, JsonObject cache)
    {
        if (Owned(role, id) < count) return false;
        Change(role, id, -count, cache, "info_sub", "item_sub");
        return true;
    }

    public long Owned(Role role, int id)
    {
        var key = ValueName(id);
        return Num(key != null ? role.Data[key] : role.Data["item"]![id.ToString()]);
    }

    void Change(Role role, int id, int delta, JsonObject cache, string infoKey, string itemKey)
    {
        var key = ValueName(id);
        var (owner, name, cacheKey) = key != null ? (role.Data, key, infoKey) : (role.Data["item"]!.AsObject(), id.ToString(), itemKey);
        owner[name] = Num(owner[name]) + delta;
        var changes = (cache[cacheKey] ??= new JsonObject()).AsObject();
        changes[name] = Num(changes[name]) + Math.Abs(delta);
    }
}
