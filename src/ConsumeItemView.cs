/*
 * Pooled NGUI list nodes for consumable resources and action buttons. ConsumeItemEquipView shows
 * one of two child views based on the model's type: ConsumeEquipView, an equipment unit with a
 * remove button that broadcasts an event, or ConsumeItemView, an item with a have/need count and
 * an optional toggle. BtnView styles and wires a button from a BtnModel. Each view binds its named
 * children in Awake through UIComponentAttribute.InitComponents and then reads m_data in Refresh,
 * so Awake must run and data must be assigned before Refresh.
 */
using System;
using GameCore;
using UnityEngine;


/// <summary>
/// Holds both an equipment child and an item child, and keeps exactly one of them active after each
/// Refresh.
/// </summary>
public class ConsumeItemEquipView : UIPoolListNode
{
    [UIComponent("ConsumeEquip", UIComponentAttribute.E_KeyType.Name)]
    GameObject mComsumeEquipObj;
    ConsumeEquipView mComsumeEquip;

    [UIComponent("ConsumeItem", UIComponentAttribute.E_KeyType.Name)]
    GameObject mConsumeItemObj;
    ConsumeItemView mConsumeItem;

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // AddMissingComponent reuses a view already on the child or adds one, so both child views
        // exist before the first Refresh.
        this.mComsumeEquip = NGUITools.AddMissingComponent<ConsumeEquipView>(this.mComsumeEquipObj);
        this.mConsumeItem = NGUITools.AddMissingComponent<ConsumeItemView>(this.mConsumeItemObj);
    }

    public ConsumeItemModel Data
    {
        get
        {
            return (this.m_data as ConsumeItemModel);
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        // Data must be a ConsumeItemModel; equipment-type models go to the equipment view and
        // every other type goes to the item view.
        if (this.Data.ModelType == ItemModelType.Equip)
        {
            this.mConsumeItemObj.SetActive(false);
            this.mComsumeEquipObj.SetActive(true);
            this.mComsumeEquip.Initialize(this.Data);
        }
        else
        {
            this.mConsumeItemObj.SetActive(true);
            this.mComsumeEquipObj.SetActive(false);
            this.mConsumeItem.Initialize(this.Data);
        }
    }

    /// <summary>
    /// Only the item child is exposed, so callers can read its IsToggle state.
    /// </summary>
    public ConsumeItemView ConsumeItem
    {
        get
        {
            return this.mConsumeItem;
        }
    }
}

public class ConsumeEquipView : UIPoolListNode
{
    [UIComponent("RemoveBtn", UIComponentAttribute.E_KeyType.Name)]
    GameObject mRemoveBtnObj;

    ItemView mEquipItemUnit;

    public ItemModel Data
    {
        get { return m_data as ItemModel; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // Reuses a child named "ItemUnit" if present; otherwise it creates one and gives it that
        // name, so the same lookup finds it next time.
        var itemUnitTransform = this.transform.FindChild("ItemUnit");
        if (itemUnitTransform != null)
        {
            this.mEquipItemUnit = itemUnitTransform.GetComponent<ItemView>();
        }
        else
        {
            this.mEquipItemUnit = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), this.transform, 5, null) as ItemView;
            this.mEquipItemUnit.name = "ItemUnit";
            this.mEquipItemUnit.NameLabel.enabled = true;
            this.mEquipItemUnit.CanOperate = false;
            this.mEquipItemUnit.NameLabel.gameObject.SetActive(false);
        }

        UIEventListener.Get(this.mRemoveBtnObj).onClick = this.OnRemove;
    }

    public override void Refresh()
    {
        base.Refresh();
        // A gray item has no remove button.
        this.mRemoveBtnObj.SetActive(!this.Data.IsGray);
        this.mEquipItemUnit.Initialize(this.Data);
    }

    void OnRemove(GameObject go)
    {
        // Removes nothing itself; it only broadcasts the item's UID under this event name.
        Single<EventManager>.Instance.SendEvent<string>("EquipEvolveConsumeEquipRemove", Data.UID);
    }
}

public class ConsumeItemModel : ItemModel
{

    public bool UseToggle; // 是否使用toggle

    public bool IsToggle; // toggle选中状态

    public int CostCount;
    public ConsumeItemModel()
    { }

    public ConsumeItemModel(CostResource cost, bool useToggle = false)
    {
        SetInfo(cost, useToggle);
    }

    /// <summary>
    /// Equal counts are enough: with CostCount 5, a Count of 5 is enough and a Count of 4 is not.
    /// </summary>
    public bool IsEnough
    {
        get
        {
            return (Count >= CostCount);
        }
    }

    /// <summary>
    /// CostCount comes from cost.num and the item from cost.id. CountMsg is formatted after
    /// Initialize, so it reads Count as Initialize leaves it; for example, 3 owned against 5 gives
    /// "3/5".
    /// </summary>
    public void SetInfo(CostResource cost, bool useToggle = false)
    {
        this.CostCount = cost.num;

        this.UseToggle = useToggle;

        this.Initialize(cost.id, String.Empty, -1, -1);

        this.CountMsg = string.Format("{0}/{1}", this.Count, this.CostCount);
    }
}

public class ConsumeItemView : UIPoolListNode
{
    public ItemView ItemView;

    [UIComponent("Toggle", UIComponentAttribute.E_KeyType.Name)]
    public UIToggle Toggle;

    public ConsumeItemModel Data
    {
        get { return m_data as ConsumeItemModel; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);

        var itemTran = this.transform.FindChild("ItemUnit");
        if (itemTran != null)
        {
            this.ItemView = itemTran.gameObject.GetComponent<ItemView>();
        }
        else
        {
            var itemObj = GameObject.Instantiate(Single<UIHandler>.Instance.GetUnit("ItemUnitWithoutOp"));
            itemObj.name = "ItemUnit";
            itemObj.transform.parent = this.transform;
            itemObj.transform.localScale = Vector3.one;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localRotation = Quaternion.identity;
            this.ItemView = itemObj.GetComponent<ItemView>();
            this.ItemView.CanOperate = false;
            this.ItemView.ShowSourcesBtn = true;
            this.ItemView.ShowCombineBtn = true;
        }

        // EventDelegate.Set replaces any existing onChange handlers instead of adding to them.
        this.Toggle.value = false;
        EventDelegate.Set(this.Toggle.onChange, OnToggle);
    }

    public override void Refresh()
    {
        base.Refresh();
        // Items the player cannot afford are drawn gray.
        this.Data.IsGray = !Data.IsEnough;

        this.ItemView.Initialize(this.Data);

        this.Toggle.gameObject.SetActive(this.Data.UseToggle);
        // When the player is short, the toggle is forced off and its collider is disabled so it
        // cannot be checked. IsToggle is then recomputed from the real toggle value, so a short
        // item is never selected.
        if (!this.Data.IsEnough)
        {
            this.Toggle.value = false;
        }
        this.Toggle.GetComponent<Collider>().enabled = this.Data.IsEnough;
        this.Data.IsToggle = this.Toggle.value && this.Data.UseToggle;

        this.ItemView.CountLabel.gameObject.SetActive(true);
        // Yellow means the count covers the cost; red means it does not.
        this.ItemView.CountLabel.color = this.Data.IsEnough ? Color.yellow : Color.red;
    }

    void OnToggle()
    {
        // The toggle can change while no data is assigned, so this guard is needed.
        if (this.Data != null)
        {
            this.Data.IsToggle = this.Toggle.value && this.Data.UseToggle;
        }
    }

    public bool IsToggle
    {
        get
        {
            if (this.Data == null)
                return false;
            // Inactive nodes never report a selection, even if their data still has IsToggle set.
            return this.gameObject.activeInHierarchy && this.Data.UseToggle && this.Data.IsToggle;
        }
    }
}

public class BtnView : UIPoolListNode
{
    [UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Name)]
    public UISprite BgSprite;

    [UIComponent("BtnLabel", UIComponentAttribute.E_KeyType.Name)]
    public UILabel BtnLabel;

    [UIComponent("BorderSprite", UIComponentAttribute.E_KeyType.Name)]
    public UISprite BoaderSprite;

    public UIButton Button;

    /// <summary>
    /// Tints used for the background and border while the button is disabled.
    /// </summary>
    Color mGrayColor = new Color(0.4784f, 0.4784f, 0.4784f);
    Color mBoaderGrayColor = new Color(0.5647f, 0.5647f, 0.5647f);

    public void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        this.Button = this.gameObject.GetComponent<UIButton>();
        // A zero duration makes NGUI's button color transitions instant.
        this.Button.duration = 0f;
    }

    public BtnModel Data
    {
        get { return this.m_data as BtnModel; }
    }

    public override void Refresh()
    {
        // The node's visibility follows IsActived on each Refresh.
        this.gameObject.SetActive(this.Data.IsActived);

        this.Button.isEnabled = this.Data.IsEnabled;

        if (this.BgSprite != null)
        {
            this.BgSprite.color = this.Data.IsEnabled ? Color.white : mGrayColor;
        }

        if (this.BoaderSprite != null)
        {
            this.BoaderSprite.color = this.Data.IsEnabled ? Color.white : mBoaderGrayColor;
        }

        if (this.Data.UseLabelColor)
        {
            this.BtnLabel.color = this.Data.IsEnabled ? this.Data.EnableColor : this.Data.DisableColor;
        }

        this.BtnLabel.text = this.Data.LabelMsg;

        // The click handler is bound only while the button is enabled; disabling it clears
        // m_onClick, so no stale handler runs.
        if (this.Data.IsEnabled)
        {
            EventDelegate.Set(this.m_onClick, this.Data.EventHandler);
        }
        else
        {
            this.m_onClick.Clear();
        }
        // An empty or null SpriteName leaves the current normal sprite unchanged.
        if (!string.IsNullOrEmpty(this.Data.SpriteName))
        {
            this.Button.normalSprite = this.Data.SpriteName;
        }
    }
}
