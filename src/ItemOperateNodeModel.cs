/// <summary>
/// A row of the gem and rune plug lists: the item, the button that acts on it and a hint.
/// </summary>
public class ItemOperateNodeModel
{
    public ItemModel ItemModel = new ItemModel();
    public BtnModel BtnModel = new BtnModel();
    public string Hint = string.Empty;
}
