/*
 * Renders one selectable equipment row from an EquipEnhanceNodeModel: an item icon, a name, two
 * hint labels, selection visuals and a dot marker. Awake finds or creates the item icon, and
 * Refresh copies the current model into every widget that exists.
 */
using GameCore;
using UnityEngine;

public class EquipEnhanceNodeView : SelectableView
{
    [UIComponent("EquipPos", UIComponentAttribute.E_KeyType.Name)] private Transform mEquipPos;
    [UIComponent("NameLabel",UIComponentAttribute.E_KeyType.Name)]
    private UILabel mNameLabel;

    [UIComponent("HintLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mHintLabel;

    [UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Name)]
    private UISprite mBgSprite;

    [UIComponent("SelectSprite", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSelectSprite; 

    private GameObject go;

    [UIComponent("DotSprite", UIComponentAttribute.E_KeyType.Name)] private GameObject mDotObj;
    [UIComponent("HintLabel2", UIComponentAttribute.E_KeyType.Name)] private UILabel mHintLabel2;


    /// <summary>
    /// Caches gameObject on first access and returns the cached reference afterwards.
    /// </summary>
    public GameObject GO
    {
        get
        {
            if (go == null)
            {
                go = gameObject;
            }
            return go;
        }
    }

    public ItemView EquipUnit;
    /// <summary>
    /// Null whenever the assigned data is not an EquipEnhanceNodeModel.
    /// </summary>
    public EquipEnhanceNodeModel Data { get { return m_data as EquipEnhanceNodeModel; } }

    /// <summary>
    /// Reuses an ItemView already placed at EquipPos/ItemUnit. Otherwise it instantiates the
    /// ItemUnit template under mEquipPos, resets its local transform so it sits at the anchor, and
    /// sets its depth to 4.
    /// </summary>
    public override void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        Transform itemTrans = transform.FindChild("EquipPos/ItemUnit");

        if (itemTrans != null)
        {
            EquipUnit = itemTrans.GetComponent<ItemView>();
        }
        else
        {

            GameObject tempGo = Instantiate(Single<UIHandler>.Instance.GetUnit("ItemUnit")) as GameObject;
            tempGo.name = "ItemUnit";
            tempGo.transform.parent = mEquipPos;
            tempGo.transform.localScale = Vector3.one;
            tempGo.transform.localPosition = Vector3.zero;
            tempGo.transform.localRotation = Quaternion.identity;

            EquipUnit = tempGo.GetComponent<ItemView>();
            EquipUnit.SetDepth(4);
        }
    }

    /// <summary>
    /// Each widget is optional and null-checked, so prefabs that lack some of them still refresh.
    /// The background color and the select sprite both follow IsSelected.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        if (mBgSprite != null)
        {
            mBgSprite.color = Data.IsSelected ? Utility.ListSelectColor : Utility.ListUnselectColor;
        }

        if (mSelectSprite != null)
        {
            mSelectSprite.SetActive(Data.IsSelected);
        }

        if (EquipUnit != null)
        {
            EquipUnit.Initialize(Data.EquipModel);
        }

        if (mNameLabel != null)
        {
            mNameLabel.text = Data.EquipModel.Name;
        }

        if (mHintLabel != null)
        {
            mHintLabel.text = Data.Hint;
        }

        if (mHintLabel2 != null)
        {
            mHintLabel2.text = Data.Hint2;
        }

        // The dot is shown exactly when Hint2 has text.
        if (mDotObj != null)
        {
            mDotObj.SetActive(!string.IsNullOrEmpty(Data.Hint2));
        }
    }
}
