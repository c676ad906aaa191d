/*
 * Holds one shop's state: initialisation, refresh allowance, count and time, shop id (default 1),
 * item list and extra data.
 */
using System;
using System.Collections.Generic;
using GameCore;

public class ShopState {
    public bool IsInit;
    public bool CanRefresh;
    public int RefreshTimes;
    public int ShopId = 1;
    public DateTime RefreshTime = new DateTime();
    public List<ShopItemModel> ShopItemList = new List<ShopItemModel>(); 
    public IsShownField ExtendData = new IsShownField();
}
