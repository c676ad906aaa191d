/// <summary>
/// One reward of a draw: item id and count.
/// </summary>
public class DrawItem
{
    public int id;
    public int num;
}
