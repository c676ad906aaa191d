// The soul book (soul rows of the static data): a fill puts num of a monster's soul pieces (the
// item its row keys) into the role's soul, up to the row's max; the answer is the count put in,
// which the client adds to its own soul.
using System.Text.Json.Nodes;

public partial class Game
{
    JsonObject SoulCollect(Role role, string id, int num, JsonObject cache)
    {
        var row = Row("soul", id);
        if (row == null) return Error(1401, "SoulNotExist");
        var soul = (role.Data["soul"] ??= new JsonObject()).AsObject();
        if (Num(soul[id]) + num > Num(row["max"])) return Error(1402, "SoulReachMax");
        if (num <= 0 || !Spend(role, (int)Num(row["key"]), num, cache)) return Error(603, "NotEnoughItem");
        soul[id] = Num(soul[id]) + num;
        return Ok(num, cache);
    }
}
