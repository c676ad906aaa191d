public class ShopItemBuyInfo
{
    //商店ID
    public int ShopId;
    //商品位置
    public int ShopPos;
}
