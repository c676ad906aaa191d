/*
 * A pooled panel for combining items into the item whose id is in Data. Refresh looks up the
 * recipe, computes how many combines the owned items allow, and then calls SyncDataToUI.
 * SyncDataToUI pushes the chosen count into the input field, the target preview, the source list,
 * the gold cost and the combine button. Increase, Decrease, Max and OnChange keep mCombineCount
 * within 1..mMaxCombineCount and resync. OnCombine sends the request; the response syncs user
 * data, refreshes, and plays an effect with input locked for 0.6 s before showing the results.
 */
using UnityEngine;
using System.Collections.Generic;

using GameCore;

public class ItemCombineUnit : UIPoolListNode, IUnit
{
	[UIComponentAttribute("CloseButton", UIComponentAttribute.E_KeyType.Name)]
	private UIButton mCloseButton;

	[UIComponentAttribute("TargetItemSlot", UIComponentAttribute.E_KeyType.Name)]
	private Transform mTargetItemPos;
	private ItemView mTargetItem;
	private ItemModel mTargetItemModel = new ItemModel();

	[UIComponentAttribute("SourcePoolList", UIComponentAttribute.E_KeyType.Name)]
	private UIPoolList mSourcePoolList;

	[UIComponentAttribute("ConsumeItem", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mConsumeItemObj;

	[UIComponentAttribute("ResourceCostUnit", UIComponentAttribute.E_KeyType.Name)]
	private ResourceCostUnit mGoldCostUnit;
	private ResourceCostModel mGoldCostModel = new ResourceCostModel();

	[UIComponentAttribute("DecreaseButton", UIComponentAttribute.E_KeyType.Name)]
	public UIButton DecBtn;

	[UIComponentAttribute("IncreaseButton", UIComponentAttribute.E_KeyType.Name)]
	public UIButton IncBtn;

	[UIComponentAttribute("AllButton", UIComponentAttribute.E_KeyType.Name)]
	public UIButton MaxBtn;

	[UIComponentAttribute("NumberInput", UIComponentAttribute.E_KeyType.Name)]
	public UIInput TextField;

	[UIComponentAttribute("InputLabel", UIComponentAttribute.E_KeyType.Name)]
	public UILabel InputLabel;

	[UIComponentAttribute("CombineButton", UIComponentAttribute.E_KeyType.Name)]
	private BtnView mCombineButton;
	private BtnModel mCombineButtonModel = new BtnModel();

	[UIComponentAttribute("Root", UIComponentAttribute.E_KeyType.Name)]
	private RestrictionLayout mLayout;

    [UIComponentAttribute("UI_ItemCombineUnit_hecheng", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mCombineEffect;

	private int mGoldPrice;

	private bool mCanCombine;

	private JDitemMakeList mCombineInfo;

	public string ItemInfoPageName = string.Empty;

	private int mMaxCombineCount = 1;

	private List<ConsumeItemModel> mSourceItemList = new List<ConsumeItemModel>();

	private int mCombineCount = 1;

	void Awake()
	{
		// This must run first, because every line below uses the attribute-tagged fields.
		UIComponentAttribute.InitComponents(gameObject, this);

        // An existing "ItemUnit" child is reused; otherwise one is instantiated, and its collider
        // is turned off.
        Transform child = mTargetItemPos.FindChild("ItemUnit");
        if (child != null)
        {
            mTargetItem = child.GetComponent<ItemView>();
        }
        else
        {
            GameObject itemPref = GameObject.Instantiate(Single<UIHandler>.Instance.GetUnit("ItemUnitWithoutOp")) as GameObject;
            itemPref.name = "ItemUnit";
            itemPref.transform.parent = mTargetItemPos;
            itemPref.transform.localScale = Vector3.one;
            itemPref.transform.localPosition = Vector3.zero;
            itemPref.transform.localRotation = Quaternion.identity;
            mTargetItem = itemPref.GetComponent<ItemView>();
            mTargetItem.GetComponent<UnityEngine.Collider>().enabled = false;
        }

		EventDelegate.Set(IncBtn.onClick, Increase);
		EventDelegate.Set(DecBtn.onClick, Decrease);
		EventDelegate.Set(MaxBtn.onClick, Max);
		// NGUI binds OnChange by its method name, so renaming that private method breaks the input
		// binding.
		TextField.onChange.Add(new EventDelegate(this, "OnChange"));

		EventDelegate.Set(mConsumeItemObj.GetComponent<ConsumeItemView>().m_onClick, OnCombineInfo);

		mConsumeItemObj.SetActive(false);

		mGoldCostModel.HeadMsg = Localization.Get("EquipCostHead");
		mCombineButtonModel.LabelMsg = Localization.Get("ItemCombineBtn");
		mCombineButtonModel.EventHandler = new EventDelegate(OnCombine);

		EventDelegate.Set(mCloseButton.onClick, OnClose);

        mCombineEffect.SetActive(false);
	}

	public IntegerData Data
	{
		get
		{
			return m_data as IntegerData;
		}
	}

	public override void Refresh()
	{
		// Without a recipe, Refresh returns and leaves the UI unchanged.
		mCombineInfo = StaticDatar.G.m_itemMakeList_dic.ContainsKey(Data.m_id) ? StaticDatar.G.m_itemMakeList_dic[Data.m_id] : null;

		if(mCombineInfo == null)
		{
			return;
		}

		mGoldPrice = 0;
		mCombineCount = 1;

		// For each cost entry with a nonzero amount, it takes floor(owned / needed) and keeps the
		// minimum. For example, needing 3 A with 10 owned and 2 B with 5 owned gives 3 and 2, so
		// max is 2. Id 10002 is gold: its amount is the per-combine price, and it also limits max.
		int max = int.MaxValue;
		for(int i = 0; i < mCombineInfo.cost.Count; i++)
		{
			ItemCount c = mCombineInfo.cost[i];
			if(c.a == 0)
			{
				continue;
			}
			int max_item = Mathf.FloorToInt(GameInfo.GetCount(c.i) / (float)c.a);
			if(max_item < max)
			{
				max = max_item;
			}
			if(c.i == 10002)
			{
				mGoldPrice = c.a;
			}
		}

		mCanCombine = max > 0;

		// Even when nothing can be combined, the maximum is held at 1 so the count controls still
		// show 1; mCanCombine then disables the button.
		mMaxCombineCount = max <= 0 ? 1 : max;

		if(mCombineCount > mMaxCombineCount)
		{
			mCombineCount = mMaxCombineCount;
		}

		SyncDataToUI();
	}

	public void SyncDataToUI()
	{
		TextField.value = mCombineCount.ToString();

		// The preview shows the chosen count only when combining is possible, and 1 otherwise.
		mTargetItemModel.Initialize(Data.m_id, string.Empty, -1, mCanCombine ? mCombineCount : 1);
		mTargetItem.Initialize(mTargetItemModel);

		// SourceFilter returns true for the gold entry and for zero-amount entries.
		mCombineInfo.cost.ConvertToList(ref mSourceItemList, SourceConverter, SourceFilter);
		mSourcePoolList.Initialize(mSourceItemList, UIPoolList.E_ScrollOption.ResetToZero);

		for(int i = 0; i < mSourcePoolList.m_dynamicNodes.Count; i++)
		{
			ConsumeItemView t = mSourcePoolList.m_dynamicNodes[i] as ConsumeItemView;
			if(t != null && t.ItemView != null)
			{
				t.ItemView.GetComponent<UnityEngine.Collider>().enabled = false;
			}
		}

		// The layout is repositioned only when there are four or fewer source entries.
		if(mSourceItemList.Count <= 4)
		{
			mLayout.Reposition();
		}

		mGoldCostModel.ResourceId = 10002;
		// The gold cost scales with the count; for example, a price of 500 × 3 gives 1500.
		int gold = mGoldPrice * mCombineCount;
		mGoldCostModel.Price = gold == 0 ? mGoldPrice : gold;
		mGoldCostUnit.Initialize(mGoldCostModel);

		mCombineButtonModel.IsEnabled = mCanCombine;
		mCombineButton.Initialize(mCombineButtonModel);

        mCombineEffect.SetActive(false);
	}

	private void SourceConverter(ItemCount data, ConsumeItemModel target)
	{
		target.Initialize(data.i);
		// Shows owned versus required for the chosen count. For example, owning 7 with 2 needed
		// per combine × 3 gives "7/6".
		target.CostCount = data.a * mCombineCount;
		target.CountMsg = string.Format("{0}/{1}", target.Count, target.CostCount);
	}

	private bool SourceFilter(ItemCount data)
	{
		return data.i == 10002 || data.a == 0;
	}

	private void Increase()
	{
		mCombineCount = mCombineCount + 1 <= mMaxCombineCount ? mCombineCount + 1 : mMaxCombineCount;
		SyncDataToUI();
	}

	private void Decrease()
	{
		mCombineCount = mCombineCount - 1 >= 1 ? mCombineCount - 1 : 1;
		SyncDataToUI();
	}

	private void Max()
	{
		mCombineCount = mMaxCombineCount;
		SyncDataToUI();
	}

	private void OnChange()
	{
		int num = 0;
		int.TryParse(TextField.value, out num);
		// Unparsable or non-positive text becomes 1, and values above the maximum are clamped.
		// With a maximum of 5, "abc" gives 1 and "99" gives 5.
		int finalValue = num <= 0 ? 1 : num;
		finalValue = finalValue >= mMaxCombineCount ? mMaxCombineCount : finalValue;
		mCombineCount = finalValue;
		SyncDataToUI ();
	}

	private void OnCombine()
	{
		NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("id", Data.m_id.ToString());
		arg.AddParam("num", mCombineCount.ToString());
		NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_ITEMCOMBINE, arg, OnCombineResponse);

        mCombineEffect.SetActive(false);
	}

	private void OnCombineResponse(uint id, object msg)
	{
        NetworkFrame.StringMsg syncMsg = msg as NetworkFrame.StringMsg;
        GameInfo.SyncUserDataAndGetResult(syncMsg.cache);
		// Refresh runs after the data sync so the new inventory drives max, and the count resets
		// to 1.
		Refresh();

        mCombineEffect.SetActive(true);
        // Input stays locked for the 0.6 s effect, and the results are shown when the lock is
        // released.
        Single<EventManager>.Instance.SendEvent("InputLock");
        Single<TimerMgr>.Instance.Wait(0.6f, () =>
            {
                GameInfo.ShowResult(syncMsg.cache, true);
                mCombineEffect.SetActive(false);
                Single<EventManager>.Instance.SendEvent("InputUnlock");
            });
	}

	private void OnCombineInfo()
	{
		// s_current is the clicked source node. A source that has its own recipe opens combine
		// info through the page-name-suffixed event; otherwise the item's own click runs.
		ConsumeItemView view = UIPoolListNode.s_current as ConsumeItemView;

		if(view != null)
		{
			if(StaticDatar.G.m_itemMakeList_dic.ContainsKey(view.ItemView.Data.ID))
			{
				Single<EventManager>.Instance.SendEvent<int>("ShowCombineInfo" + ItemInfoPageName, view.ItemView.Data.ID);
			}
			else
			{
				view.ItemView.SelfClick();
			}
		}
	}

	private void OnClose()
	{
		Single<EventManager>.Instance.SendEvent<GameObject>("ItemCombineUnitClose", gameObject);
	}

	public void SetDepth(int _depth)
	{
		UIComponentDict dict = gameObject.GetComponent<UIComponentDict>();
		for(int i = 0; i < dict.m_panelList.Count; i++)
		{
			// Each panel in the list gets consecutive depths starting at _depth.
			dict.m_panelList[i].depth = _depth + i;
		}
	}
}
