/*
 * A pooled list node that draws one stage of a stage path from a WorldTreeStageModel. Awake binds
 * the attributed fields and gathers the per-style anchor transforms into three parallel lists
 * indexed by style 0 to 3, plus the three star objects. It also hooks the border sprite's click.
 * Refresh uses the model to position the offset and dots, and to toggle hint dots, lock, arrow,
 * stars and colours. A click raises a "WorldTreeStageClick" event carrying the stage number.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using Flux;

public class WorldTreeStageNode : UIPoolListNode
{
    [UIComponent("Dot1")]
    private Transform mDotTrans1;

    [UIComponent("Dot2")]
    private Transform mDotTrans2;

    [UIComponent("Offset")]
    private Transform mOffset;

    [UIComponent("BgSprite")]
    private UISprite mBgSprite;

    [UIComponent("NumberLabel")]
    private UILabel mNumberLabel;

    [UIComponent("Offset/ArrowSprite", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mArrowObj;

    [UIComponent("LockSprite")]
    private GameObject mLockObj;

    [UIComponent("BoarderSprite")]
    private GameObject mStageCircleObj;

    [UIComponent("Offset/Dot1/HintDotSprite", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mHintDotObj1;
    [UIComponent("Offset/Dot2/HintDotSprite", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mHintDotObj2;

    [UIComponent("Offset/Dot1/HintDotSprite1", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mHintDotObj11;
    [UIComponent("Offset/Dot2/HintDotSprite1", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mHintDotObj12;

    [UIComponent("DotAnim")]
    private FSequence DotAnim;

    [UIComponent("Offset/Styles/0/OffsetPos", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mOffsetPos0;
    [UIComponent("Offset/Styles/1/OffsetPos", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mOffsetPos1;
    [UIComponent("Offset/Styles/2/OffsetPos", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mOffsetPos2;
    [UIComponent("Offset/Styles/3/OffsetPos", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mOffsetPos3;
    [UIComponent("Offset/Styles/0/DotPos1", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos0;
    [UIComponent("Offset/Styles/1/DotPos1", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos1;
    [UIComponent("Offset/Styles/2/DotPos1", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos2;
    [UIComponent("Offset/Styles/3/DotPos1", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos3;
    [UIComponent("Offset/Styles/0/DotPos2", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos20;
    [UIComponent("Offset/Styles/1/DotPos2", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos21;
    [UIComponent("Offset/Styles/2/DotPos2", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos22;
    [UIComponent("Offset/Styles/3/DotPos2", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private Transform mDotPos23;

    [UIComponent("StarSprite1")]
    private GameObject mStarObj1;
    [UIComponent("StarSprite2")]
    private GameObject mStarObj2;
    [UIComponent("StarSprite3")]
    private GameObject mStarObj3;

    private List<Transform> mOffsetPosList = new List<Transform>();
    private List<Transform> mDotPosList1 = new List<Transform>();
    private List<Transform> mDotPosList2 = new List<Transform>();
    private List<GameObject> mStarObjList = new List<GameObject>();
    /// <summary>
    /// Casts the base m_data; it is null when the node holds another type, and Refresh relies on it
    /// being set.
    /// </summary>
    public WorldTreeStageModel Data
    {
        get { return m_data as WorldTreeStageModel; }
    }
    void Awake()
    {
        // Must run before the lists are filled; otherwise they would collect unbound nulls.
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // List positions match the style number in each hierarchy path, so index n is style n.
        mOffsetPosList.Add(mOffsetPos0);
        mOffsetPosList.Add(mOffsetPos1);
        mOffsetPosList.Add(mOffsetPos2);
        mOffsetPosList.Add(mOffsetPos3);

        mDotPosList1.Add(mDotPos0);
        mDotPosList1.Add(mDotPos1);
        mDotPosList1.Add(mDotPos2);
        mDotPosList1.Add(mDotPos3);

        mDotPosList2.Add(mDotPos20);
        mDotPosList2.Add(mDotPos21);
        mDotPosList2.Add(mDotPos22);
        mDotPosList2.Add(mDotPos23);

        mStarObjList.Add(mStarObj1);
        mStarObjList.Add(mStarObj2);
        mStarObjList.Add(mStarObj3);

        UIEventListener.Get(mStageCircleObj).onClick = OnStageClick;
    }
    public override void Refresh()
    {
        // A StyleIndex outside 0..3 leaves the positions from this pooled node's previous use.
        if (Data.StyleIndex >= 0 && Data.StyleIndex <= 3)
        {
            mOffset.localPosition = mOffsetPosList[Data.StyleIndex].localPosition;
            mDotTrans1.localPosition = mDotPosList1[Data.StyleIndex].localPosition;
            mDotTrans2.localPosition = mDotPosList2[Data.StyleIndex].localPosition;
        }
        mHintDotObj1.SetActive(Data.PlayDotAnim);
        mHintDotObj2.SetActive(Data.PlayDotAnim);
        // Secondary hint dots show for every stage numbered below PassedStageId; with
        // PassedStageId 5, stages 1 to 4 show them.
        mHintDotObj11.SetActive(Data.StageNumber <= WorldTreeHelper.PassedStageId-1);
        mHintDotObj12.SetActive(Data.StageNumber <= WorldTreeHelper.PassedStageId - 1);
        // The dot animation is started when the flag is set but never stopped here when it is
        // cleared.
        if (Data.PlayDotAnim)
        {
            DotAnim.Play();
        }
        if (Data.IsPassed)
        {
            mBgSprite.color = Color.white;
        }
        else
        {
            mBgSprite.color = new Color(0,1,1);
        }
        // Last stage wins with yellow; otherwise a passed stage is gray and any other stage is
        // white.
        mNumberLabel.gradientBottom = Data.IsLastStage ?   Color.yellow : Data.IsPassed ? Color.gray : Color.white;
        // An end stage hides both connecting dots.
        mDotTrans1.gameObject.SetActive(!Data.IsEndStage);
        mDotTrans2.gameObject.SetActive(!Data.IsEndStage);
        mLockObj.SetActive(!Data.IsPassed);
        mArrowObj.SetActive(Data.IsSelected);
        mNumberLabel.text = Data.StageNumber.ToString();
        // StarNum 2 shows the first two stars; values of 3 or more show all three, and values of 0
        // or less show none.
        for (int i = 0; i < 3;i++ )
        {
            mStarObjList[i].SetActive(  (i<Data.StarNum));
        }
    }
    private void OnStageClick(GameObject go)
    {
        Single<EventManager>.Instance.SendEvent<int>("WorldTreeStageClick", Data.StageNumber);
    }
}
