// The honour (honor and honorAttr rows of the static data): the role's honour level row gives it
// point attribute points to spend on the honorAttr rows, each up to its max; a reset pays the base
// row honorReset in diamonds and gives every point back. Points spent count as the deed honorAttr.
using System.Text.Json.Nodes;

public partial class Game
{
    // data: "attrId,count,attrId,count..."
    JsonObject HonorAttr(Role role, string data, JsonObject cache)
    {
        var added = role.Data["honorAttr"]!.DeepClone().AsObject();
        var parts = data.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
        long free = Num(Row("honor", Num(role.Data["honorLv"]).ToString())?["point"]) - added.Sum(a => Num(a.Value));
        for (int i = 0; i + 1 < parts.Length; i += 2)
        {
            var row = Row("honorAttr", parts[i].ToString());
            if (row == null || parts[i + 1] <= 0) return Error(1201, "HonorAttrNotExist");
            long now = Num(added[parts[i].ToString()]) + parts[i + 1];
            if (Num(row["max"]) > 0 && now > Num(row["max"])) return Error(1202, "HonorAttrMax");
            free -= parts[i + 1];
            added[parts[i].ToString()] = now;
        }
        if (free < 0) return Error(1203, "HonorPointNotEnough");
        SetValue(role, "honorAttr", added, cache);
        Count(role, "honorAttr", 1, cache);
        return Ok(0, cache);
    }

    JsonObject HonorReset(Role role, JsonObject cache)
    {
        if (!Spend(role, 10001, (int)Num(Row("base", "honorReset")?["val"]), cache)) return Error(603, "NotEnoughItem");
        role.Data["honorAttr"] = new JsonObject();
        return Ok("OK", cache);
    }
}
