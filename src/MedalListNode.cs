/*
 * A pooled list row that shows one medal. Awake binds the named child components, reuses or
 * creates a MedalUnit under MedalPos, and wires the row click. Refresh fills the unit, name and
 * selected marker from the TabModel data. A click opens the medal info page for that ID.
 */
using UnityEngine;

public class MedalListNode : UIPoolListNode
{
    #region UIComponent



    [UIComponent("Current", UIComponentAttribute.E_KeyType.Name)]
    GameObject mCurrentObj;


    [UIComponent("MedalPos", UIComponentAttribute.E_KeyType.Name)]
    Transform mMedalPos;

    MedalUnit mMedalUnit;

    [UIComponent("NameLabel", UIComponentAttribute.E_KeyType.Name)]
    UILabel mNameLabel;

    #endregion


    #region Event



    #endregion

    #region Properties
    public TabModel Data
    {
        get
        {
            return m_data as TabModel;
        }
    }
    #endregion

    #region InnerMethods



    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        var unit = transform.FindChild("MedalPos/MedalUnit");
        if (unit != null)
        {
            mMedalUnit = unit.GetComponent<MedalUnit>();
        }
        else
        {
            // The prefab has no MedalUnit, so one is instantiated under MedalPos with a reset
            // transform and depth 3.
            GameObject go = GameObject.Instantiate(Single<GameCore.UIHandler>.Instance.GetUnit(typeof(MedalUnit).Name)) as GameObject;
            go.name = "MedalUnit";
            go.transform.parent = mMedalPos;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            mMedalUnit = go.GetComponent<MedalUnit>();
            mMedalUnit.SetDepth(3);
        }



        EventDelegate.Add(m_onClick, OnClick);


    }

    #endregion

    #region Method

    public override void Refresh()
    {
        base.Refresh();
        mMedalUnit.Initialize(Data.ID);
        mNameLabel.text = Data.TabName;
        // The gradient colour comes from MedalHelper.MedalQuality, which is fixed, so every row
        // uses the same colour.
        mNameLabel.gradientTop = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", MedalHelper.MedalQuality(Data.ID));
        mCurrentObj.SetActive(Data.IsSelected);
    }



    #endregion

    #region Callback

    void OnClick()
    {
        // The page name and its argument are joined with '&'; an ID of 7 opens "MedalInfoPage&7".
        Single<GameCore.UIHandler>.Instance.ShowPage(string.Format("{0}&{1}", typeof(MedalInfoPage).Name, Data.ID));
    }

    #endregion

}
