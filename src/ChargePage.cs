/*
 * Lists purchasable charge entries from static payment data as pooled ChargeUnit rows and runs the
 * purchase flow when a row raises "ChargeClick". Awake registers the event listener and the page's
 * sub-controls, keeping the VipUnit reference when that control arrives. ChargeClick starts the
 * Task_Pay coroutine, which waits for the SDK result and, on success, records the order, marks the
 * item as paid, broadcasts "RMB_CHARGE_EVENT" and rebuilds the list through RefreshView.
 * RefreshView reuses clones from one growing pool, hides unused ones, and opens the VipUnit once
 * when the page argument is "vip".
 */
using GameCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ChargePage : GameCore.View
{
	public GameObject chargeUnit;
	public UIGrid grid;
	public UIScrollBar scrollBar;
	public UIPanel panel;
	public Transform parent;
	private List<GameObject> items = new List<GameObject>();
	private VipUnit mVipUnit;
	/// <summary>
	/// Makes the first refresh after Awake reset the scrollbar to the top; the timer callback in
	/// RefreshView clears it, so later refreshes keep the scroll position.
	/// </summary>
	private bool isfirst = true;
	private void Awake()
	{
		Single<EventManager>.Instance.AddListener<int>("ChargeClick", new Action<int>(this.ChargeClick));
		Single<UIHandler>.Instance.AddControl("ChargePage", "TopBar", 4, null);
		Single<UIHandler>.Instance.AddControl("ChargePage", "VipUnit", 6, delegate(GameObject go)
		{
			this.mVipUnit = go.GetComponent<VipUnit>();
		});
		Single<UIHandler>.Instance.AddControl("ChargePage", "MarketMenu", 4, delegate(GameObject go)
		{
			go.GetComponent<MarketMenu>().SetIndex(0);
		});
		Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), base.transform, 1, this.Components);
		// The template stays hidden; only its clones made in RefreshView are switched on.
		this.chargeUnit.SetActive(false);
		this.isfirst = true;
	}
	private void OnDestroy()
	{
		Single<EventManager>.Instance.RemoveListener<int>("ChargeClick", new Action<int>(this.ChargeClick));
	}
	private void OnApplicationPause(bool paused)
	{
		// Clears the input blocker when the app resumes, but only once static data has loaded.
		if (StaticDatar.IsLoaded && !paused)
		{
			Blocker.Instance.Block = false;
		}
	}
	private void ChargeClick(int id)
	{
		CoroutineService.Start(this.Task_Pay(id));
	}
	private IEnumerator Task_Pay(int id)
	{
		// Balance before paying; after success the difference is the charged amount, e.g. 100
		// before and 160 after gives an order of 60.
		float rmb = (float)GameCore.GameInfo.UserInfo.RMB;
		SDKManager.PayResult result = SDKManager.PayResult.Unkonw;
		// If the callback never sets a result it stays Unkonw, no case matches and the coroutine
		// ends without doing anything.
		yield return SDKManager.PayTask(id, delegate(SDKManager.PayResult _result)
		{
			result = _result;
		});
		switch (result)
		{
		case SDKManager.PayResult.Succes:
		{
			// The time gift is used up only if it is still unused and tied to this exact charge
			// item.
			if (Single<GameInfo>.Instance.timeGift.data.use == 0 && Single<GameInfo>.Instance.timeGift.data.chargeItem == id)
			{
				Single<GameInfo>.Instance.timeGift.data.use = 1;
			}
			string itemIdString = id.ToString();
			Single<OrderData>.Instance.GenOrder((float)GameCore.GameInfo.UserInfo.RMB - rmb, 1, itemIdString);
			Single<MarketData>.Instance.UpdateShopInfo(itemIdString, 1);
			// A key in the payment map marks the item as paid; ChargeUnit.setInfo checks this key
			// to stop showing the first-charge bonus.
			GameCore.GameInfo.UserInfo.payment[itemIdString] = 1L;
			Single<EventManager>.Instance.SendEvent("RMB_CHARGE_EVENT", null);
			this.RefreshView();
			break;
		}
		case SDKManager.PayResult.Fail:
		{
			string payResult = null;
			// Shows a confirm-only localized failure dialog and waits for it before the coroutine
			// ends.
			yield return CoroutineHelper.Task_LocalizeDialog(GameCore.DialogStyle.DS_ConfirmOnly, "pay_fail_msg", delegate(string _payResult)
			{
				payResult = _payResult;
			});
			break;
		}
		case SDKManager.PayResult.Cancel:
			(Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower).Hide();
			break;
		}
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
		Single<UIHandler>.Instance.RemovePageInStack("GiftPage");
		Single<UIHandler>.Instance.RemovePageInStack("MonthCardPage");
		// Counts visible entries only; it picks the pool slot and is passed to setInfo, which uses
		// it for the sprite name.
		int index = 0;
		foreach (JDpayment payment in StaticDatar.GetSingle().m_payment_list)
		{
			// Entries with hide greater than zero are left out.
			if (payment.hide <= 0)
			{
				// The pool only grows when there are more visible entries than clones; it never
				// shrinks.
				if (index >= this.items.Count)
				{
					GameObject item = Single<UIHandler>.Instance.Instantiate(this.chargeUnit, this.grid.transform);
					this.items.Add(item);
				}
				this.items[index].SetActive(true);
				this.items[index].GetComponent<ChargeUnit>().setInfo(payment, index);
				index++;
			}
		}
		// Hides clones left over from an earlier, longer list.
		for (; index < this.items.Count; index++)
		{
			this.items[index].SetActive(false);
		}
		this.grid.Reposition();
		if (this.isfirst)
		{
			Single<TimerMgr>.Instance.Wait(0f, delegate
			{
				this.scrollBar.value = 0f;
				this.isfirst = false;
			});
		}
		if (this.arg == "vip")
		{
			if (this.mVipUnit != null)
			{
				this.mVipUnit.Open();
			}
			// Clearing the argument makes the VipUnit open only once for each "vip" request.
			this.arg = string.Empty;
		}
	}
}
