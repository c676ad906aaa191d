/// <summary>
/// Four items numbered 0 to 3: Charge, VIPGIFT, Gift, Month in order.
/// </summary>
public enum MarketMenuItemType
{
    Charge = 0,
    VIPGIFT ,
    Gift ,
    Month ,
}
