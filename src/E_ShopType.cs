/// <summary>
/// Shop ids as ShopPage takes them after "ShopPage&"; the black market is shop 3 (ShopType.BlackMarket).
/// </summary>
public enum E_ShopType
{
    HEI_SHOP = 3,
}
