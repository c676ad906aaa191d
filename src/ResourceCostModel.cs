/// <summary>
/// Holds a cost as a resource id and a price, plus optional header text. IsEnough is true when the
/// player's count of that resource, from GameInfo.GetCount, is at least Price.
/// </summary>
public class ResourceCostModel
{
    public string HeadMsg;

    public int ResourceId;
    public int Price;

    public bool IsEnough
    {
        get
        {
            return Price <= GameCore.GameInfo.GetCount(ResourceId, "");
        }
    }

    public ResourceCostModel() { }

    public ResourceCostModel(int resourceId, int price, string headMsg = "")
    {
        this.ResourceId = resourceId;
        this.Price = price;
        this.HeadMsg = headMsg;
    }
}
