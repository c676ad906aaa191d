// The union point war as its pages read it: each union's points on each UnionPoint (the union's
// "pointWar", a point's id to its points) ranked on the point, the point held by the union with the
// most, and the role's own war standing (its points, win streak and reward claimed).
using System.Text.Json.Nodes;

public partial class Game
{
    long WarPoints(JsonObject club, string point) => Num(club["pointWar"]?[point]);

    IEnumerable<JsonObject> PointRanking(string point) =>
        clubs.Values.Where(c => WarPoints(c, point) > 0).OrderByDescending(c => WarPoints(c, point)).ThenBy(c => Num(c["id"]));

    JsonObject PointData(Role role)
    {
        var log = new JsonObject();
        foreach (var point in Table("UnionPoint"))
            if (PointRanking(Num(point!["id"]).ToString()).FirstOrDefault() is JsonObject holder)
                log[Num(point["id"]).ToString()] = ClubRow(holder);
        var war = role.Data["clubArena"]?.DeepClone() ?? new JsonObject { ["point"] = 0, ["streak"] = 0, ["reward"] = 0 };
        return Ok(new JsonObject { ["data"] = war, ["log"] = log });
    }

    // The unions with points on the point, the most first, from place start to place end.
    JsonObject PointSort(string point, int start, int end)
    {
        var rows = PointRanking(point).Select((c, i) => new JsonObject { ["_id"] = Num(c["id"]), ["name"] = c["name"]!.DeepClone(), ["sort"] = i, ["val"] = WarPoints(c, point) });
        return Ok(new JsonObject { ["rows"] = new JsonArray(rows.Skip(Math.Max(start, 0)).Take(end - Math.Max(start, 0) + 1).ToArray()) });
    }
}
