/*
 * Pairs a shop's state with its cost resource info.
 */
using GameCore;

public class ShopUnitInfo
{
    public ShopState ShopState;
    public CostResource CostInfo;
}
