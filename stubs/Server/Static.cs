// The static data the client also loads (data/StaticData_<region>_<ver>, the highest version), read
// here for what the answers need: which item ids are the role's named values (cmaps), prices and
// costs.
using System.Globalization;
using System.Text.Json.Nodes;

public partial class Game
{
    JsonObject staticData;

    public static long Num(JsonNode n) => n == null ? 0 : (long)double.Parse(n.ToJsonString().Trim('"'), CultureInfo.InvariantCulture);

    public JsonArray Table(string name)
    {
        if (staticData == null)
        {
            var file = Directory.GetFiles(dataDir, "StaticData_*").OrderBy(f => int.TryParse(f.Split('_').Last(), out int n) ? n : 0).LastOrDefault();
            staticData = file == null ? new JsonObject() : JsonNode.Parse(System.IO.File.ReadAllText(file))!.AsObject();
        }
        return staticData[name] as JsonArray ?? new JsonArray();
    }

    public JsonObject Row(string table, string id) => Table(table).FirstOrDefault(r => r!["id"]?.ToString() == id)?.AsObject();

    string ValueName(int id) => Row("cmaps", id.ToString())?["val"]?.ToString();
}
