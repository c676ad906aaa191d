/*
 * Lists gift bundles from MarketData in a VIP mode (page argument "vip") or a normal mode, and
 * buys them when a row raises "GiftClick". RefreshView sets up the scene, picks the menu tab, and
 * asks MarketData to sync with ShowView as the callback. ShowView sorts the bundles, filters them
 * by status, time window, mode and purchase limits, and fills pooled GiftUnit rows. GiftClick
 * sends the purchase request, and on reply it syncs user data, updates the local shop count and
 * refreshes the page. RefreshView calls menu.SetIndex, so the MarketMenu control's callback from
 * Awake must have run first.
 */
using NetworkFrame;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class GiftPage : GameCore.View
{
	public GameObject giftUnit;
	public UIGrid grid;
	public UIPanel panel;
	public UIScrollBar scrollBar;
	private List<GameObject> items = new List<GameObject>();
	private bool isFirst;
	public GameObject tipObj;
	public UILabel tip;
	private MarketMenu menu;
	public Transform parent;
	/// <summary>
	/// Last tab shown (1 for VIP, 2 for normal); switching tabs sets isFirst again, so the list
	/// scrolls back to the top.
	/// </summary>
	private int curIndex;
	private void Awake()
	{
		Single<GameCore.EventManager>.Instance.AddListener<string>("GiftClick", new Action<string>(this.GiftClick));
		this.giftUnit.SetActive(false);
		Single<GameCore.UIHandler>.Instance.AddControl("GiftPage", "TopBar", 4, null);
		Single<GameCore.UIHandler>.Instance.AddControl("GiftPage", "VipUnit", 6, null);
		Single<GameCore.UIHandler>.Instance.AddControl("GiftPage", "MarketMenu", 4, delegate(GameObject go)
		{
			this.menu = go.GetComponent<MarketMenu>();
		});
		Single<GameCore.UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), base.transform, 1, this.Components);
		this.isFirst = true;
		this.tip.text = Localization.Get(4469, new object[]
		{
			StaticDatar.GetSingle().m_base_dic.GetElement("timeReset").val
		});
	}
	public void OnEnable()
	{
	}
	private void OnDisable()
	{
	}
	private void OnDestroy()
	{
		Single<GameCore.EventManager>.Instance.RemoveListener<string>("GiftClick", new Action<string>(this.GiftClick));
	}
	private void GiftClick(string info)
	{
		// Expects "id,count", e.g. "g12,3" gives id "g12" and num "3"; without a comma, array[1]
		// throws IndexOutOfRangeException.
		string[] array = info.Split(new char[]
		{
			','
		});
		string id = array[0];
		string count = array[1];
		NetworkArgument networkArgument = new NetworkArgument();
		networkArgument.AddParam("$id", GameCore.GameInfo.Cookie);
		networkArgument.AddParam("id", id);
		networkArgument.AddParam("num", count);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_MARKET_GIFT, networkArgument, delegate(uint msgId, object msg)
		{
			NetMsg netMsg = msg as NetMsg;
			GameCore.GameInfo.SyncUserDataAndShow(netMsg.cache, true, string.Empty);
			// count is parsed only when the reply arrives and is added to the local shop record.
			Single<MarketData>.Instance.UpdateShopInfo(id, int.Parse(count));
			this.RefreshView();
		});
	}
	private bool CountLimit(GiftDataItem item)
	{
		// Both counts are capped at their limit, and a limit of 0 means no limit: LDay 2 with 2
		// bought today is blocked, while LTot 0 never blocks.
		int dailyCount = Math.Min(GameCore.CollectionExtensions.GetDataElement(GameCore.GameInfo.UserInfo.record.shop, item._id), item.LDay);
		int totalCount = Math.Min(GameCore.CollectionExtensions.GetDataElement(Single<GameCore.GameInfo>.Instance.shop, item._id), item.LTot);
		return (item.LTot > 0 && totalCount >= item.LTot) || (item.LDay > 0 && dailyCount >= item.LDay);
	}
	/// <summary>
	/// Sorts ascending by sort, then by ordinal-culture string comparison of _id on ties.
	/// </summary>
	private int SortCompare(GiftDataItem item1, GiftDataItem item2)
	{
		if (item1.sort > item2.sort)
		{
			return 1;
		}
		if (item1.sort < item2.sort)
		{
			return -1;
		}
		return string.Compare(item1._id, item2._id);
	}
	public override void RefreshView()
	{
		GameCore.GameInfo.LoadHall(true, delegate
		{
			World.GetSingle().SetMainCity(true);
			World.GetSingle().SetWorld(false);
		});
		MainCamera.GetSingle().SetInfo(null, CameraMode.MALL, null, false, 1f);
		UIScene.LoadUIModel("Prefab_Skill_Effects/UI_Effect/UI_Guide_jinling", this.parent, true);
		Single<GameCore.UIHandler>.Instance.RemovePageInStack("ChargePage");
		Single<GameCore.UIHandler>.Instance.RemovePageInStack("MonthCardPage");
		if (!string.IsNullOrEmpty(this.arg) && this.arg.Equals("vip"))
		{
			if (this.curIndex != 1)
			{
				this.isFirst = true;
			}
			this.curIndex = 1;
			this.menu.SetIndex(1);
		}
		else
		{
			if (this.curIndex != 2)
			{
				this.isFirst = true;
			}
			this.curIndex = 2;
			this.menu.SetIndex(2);
		}
		// The list is built in ShowView only after the market data sync calls back.
		Single<MarketData>.Instance.SyncData(new GameCore.CallBack(this.ShowView));
	}
	private bool isValid(GiftDataItem item)
	{
		// STime and ETime are milliseconds and become seconds for the server-time check; stat must
		// also be positive.
		return item.stat > 0 && Single<GameCore.ServerTime>.Instance.isNowValidTime((int)(item.STime / 1000L), (int)(item.ETime / 1000L));
	}
	private void ShowView()
	{
		bool vipOnly = false;
		if (!string.IsNullOrEmpty(this.arg) && this.arg.Equals("vip"))
		{
			vipOnly = true;
		}
		GiftData giftData = Single<MarketData>.Instance.giftData;
		int index = 0;
		if (giftData != null)
		{
			// Sorts the shared list in place, so MarketData keeps this order.
			giftData.data.Sort(new Comparison<GiftDataItem>(this.SortCompare));
			foreach (GiftDataItem giftItem in giftData.data)
			{
				if (this.isValid(giftItem))
				{
					// VIP mode skips only CType 0 and ignores purchase limits; normal mode skips
					// positive CType and any item whose limit is reached.
					if (vipOnly)
					{
						if (giftItem.CType == 0)
						{
							continue;
						}
					}
					else if (giftItem.CType > 0 || this.CountLimit(giftItem))
					{
						continue;
					}
					if (index >= this.items.Count)
					{
						GameObject item = Single<GameCore.UIHandler>.Instance.Instantiate(this.giftUnit, this.grid.transform);
						this.items.Add(item);
					}
					this.items[index].SetActive(true);
					this.items[index].GetComponent<GiftUnit>().setInfo(giftItem);
					index++;
				}
			}
		}
		// Hides pooled rows beyond the current count.
		for (; index < this.items.Count; index++)
		{
			this.items[index].SetActive(false);
		}
		this.grid.Reposition();
		if (this.isFirst)
		{
			Single<GameCore.TimerMgr>.Instance.Wait(0f, delegate
			{
				this.scrollBar.value = 0f;
				this.isFirst = false;
			});
		}
	}
}
