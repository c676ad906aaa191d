/// <summary>
/// A valkyrie a fighter brings: its id, level and rank (the pet rank row is id x 1000 + rank).
/// </summary>
public class R3GirlGodInfo
{
    public int id;
    public int lv;
    public int rank;
}
