/// <summary>
/// One reward of the sign-in: item id and count.
/// </summary>
public class AwardItem
{
    public int id;
    public int num;
}
