using System;
using System.Collections.Generic;
using GameCore;

/// <summary>
/// The charges paid in this session (amount, kind, charge item, server time), so the pages can
/// tell whether the player has paid today.
/// </summary>
public class OrderData : Single<OrderData>
{
    public class PaidOrder
    {
        public float rmb;
        public int type;
        public string item;
        public DateTime time;
    }

    public List<PaidOrder> orders = new List<PaidOrder>();

    public void GenOrder(float rmb, int type, string item)
    {
        PaidOrder order = new PaidOrder();
        order.rmb = rmb;
        order.type = type;
        order.item = item;
        order.time = ServerTime.Now;
        orders.Add(order);
    }

    public bool isPayToday
    {
        get
        {
            DateTime today = ServerTime.Now.Date;
            return orders.Exists(order => order.rmb > 0 && order.time.Date == today);
        }
    }
}
