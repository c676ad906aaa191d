// The gems: a role's GPos holds the gem item id set in each gemPos slot (0 for none). A slot opens
// at its row's ulv and takes gems of its type (type 0 takes any); the gems come from and go back
// to the role's items. The client sets GPos itself; the cache carries the items. The sub gems of
// a level make one of the same colour a level up.
using System.Text.Json.Nodes;

public partial class Game
{
    // With id, sets that gem in the slot pos (the gem there goes back to the items); without, takes
    // the gem out of the slot.
    JsonObject GemEmbed(Role role, string id, string pos, JsonObject cache)
    {
        var slot = Row("gemPos", pos);
        var slots = role.Data["GPos"]!.AsArray();
        if (slot == null || !int.TryParse(pos, out int at) || at >= slots.Count) return Error(608, "GemPosNotExist");
        if (Num(role.Data["lv"]) < Num(slot["ulv"])) return Error(607, "LevelLimit");
        int old = (int)Num(slots[at]);
        if (string.IsNullOrEmpty(id))
        {
            if (old == 0) return Error(609, "GemNotExist");
        }
        else
        {
            var gem = Row("gem", id);
            if (gem == null) return Error(609, "GemNotExist");
            if (Num(slot["type"]) != 0 && Num(gem["type"]) != Num(slot["type"])) return Error(610, "GemTypeWrong");
            if (!Spend(role, int.Parse(id), 1, cache)) return Error(603, "NotEnoughItem");
        }
        if (old != 0) Grant(role, old, 1, cache);
        slots[at] = string.IsNullOrEmpty(id) ? 0 : int.Parse(id);
        return Ok(null, cache);
    }

    // Takes every gem out of the slots of the armour part equ.
    JsonObject GemRemove(Role role, string equ, JsonObject cache)
    {
        var slots = role.Data["GPos"]!.AsArray();
        var taken = Table("gemPos").Where(r => r!["equip"]?.ToString() == equ && Num(r["id"]) < slots.Count && Num(slots[(int)Num(r["id"])]) != 0).ToList();
        if (taken.Count == 0) return Error(609, "GemNotExist");
        foreach (var r in taken)
        {
            int at = (int)Num(r!["id"]);
            Grant(role, (int)Num(slots[at]), 1, cache);
            slots[at] = 0;
        }
        return Ok(null, cache);
    }

    // Makes one gem of the colour of id and a level up from its row's sub gems of id.
    JsonObject GemMake(Role role, string id, JsonObject cache)
    {
        var gem = Row("gem", id);
        if (gem == null) return Error(609, "GemNotExist");
        var next = Table("gem").FirstOrDefault(g => Num(g!["type"]) == Num(gem["type"]) && Num(g["lv"]) == Num(gem["lv"]) + 1);
        if (next == null || Num(gem["sub"]) <= 0) return Error(614, "GemMaxLevel");
        if (!Spend(role, int.Parse(id), (int)Num(gem["sub"]), cache)) return Error(603, "NotEnoughItem");
        Grant(role, (int)Num(next["id"]), 1, cache);
        return Ok(null, cache);
    }
}
