//商城道具
public class ShopItemModel
{
    //购买流水号
    public int TransactionId;

    //商店类型ID定义
    public int ShopId;

    //商品位置 
    public int ShopPos;

    //道具
    public string ShopItemId;

    //道具ID
    public int ItemId;

    //道具数量
    public int Count;

    //价格资源类型
    public int ResourceId;

    //价格
    public int Price;   

    //折扣
    public int Discount;

    //是否已经购买
    public bool IsBought;

    //限制
    public int Limit;

    //竞技场排名是否未达到限制
    public bool IsLimited
    {
        get
        {
            JDarenaRank jDarenaRank = ShopController.Instance.GetMyArenaRank();
            return jDarenaRank.id > Limit && Limit > 0;
        }
    }
}
