/*
 * Renders one medal task row from a MedalTaskItemModel held as the pooled node's data. Awake binds
 * the named child widgets and prepares a hidden scale item. Refresh copies the model's finished,
 * masked, progress, button and reward state onto those widgets. Refresh reads Data throughout, so
 * the node's data must be a MedalTaskItemModel before it runs.
 */
using UnityEngine;

public class MedalTaskItemView : UIPoolListNode
{
    [UIComponent("SequenceLabel")]
    private UILabel mSequenceLabel;

    [UIComponent("TitleLabel")]
    private UILabel mTitleLabel;

    [UIComponent("Progress")]
    private UIProgressBar mProgress;

    [UIComponent("ProgressLabel")]
    private UILabel mProgressLabel;

    [UIComponent("MaskSprite")]
    private GameObject mMaskSpriteObj;

    [UIComponent("GotFinishedLabel")]
    private GameObject mGotFinishedLabelObj;

    [UIComponent("GoButton")]
    private BtnView mGoButton;

    [UIComponent("RewardGrid")]
    private UINodeList mRewardGridList;

    [UIComponent("ScaleItemUnit")]
    private GameObject mScaleItemUnit;

    [UIComponent("FlagSprite")]
    private UISprite mFlagSprite;

    [UIComponent("RotateLightFrame")]
    private GameObject mRotateFrameObj;

    [UIComponent("BgSprite")]
    private UISprite mBgSprite;

    [UIComponent("TitleSprite")]
    private UISprite mTitleSprite;

    /// <summary>
    /// Tint for the sequence label and the flag while the task is masked; otherwise both are plain
    /// white.
    /// </summary>
    private Color mGrayColor = new Color(0.73f, 0.73f, 0.73f);

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        // The scale item is built once here and given depth 2. A drag-scroll component lets
        // dragging it still scroll the enclosing list. It then starts hidden.
        ScaleItemView scaleItem = mScaleItemUnit.AddComponent<ScaleItemView>();
        scaleItem.SetDepth(2);
        scaleItem.ItemUnit.gameObject.AddComponent<UIDragScrollView>();
        mScaleItemUnit.SetActive(false);
    }

    public MedalTaskItemModel Data
    {
        // The as-cast yields null when the node's data is of some other type.
        get { return m_data as MedalTaskItemModel; }
    }

    public override void Refresh()
    {
        base.Refresh();

        mBgSprite.color = Data.IsFinined ? GameCore.Utility.ListFinishedSelectColor : GameCore.Utility.ListSelectColor;
        mTitleSprite.color = Data.IsFinined ? GameCore.Utility.ListFinishedSelectColor : GameCore.Utility.ListSelectColor;
        mFlagSprite.spriteName = Data.IsFinined ? "Risk_flag03" : "Risk_flag02";
        mSequenceLabel.text = Data.Sequence.ToString();
        mSequenceLabel.color = Data.IsMasked ? mGrayColor : Color.white;
        mFlagSprite.color = Data.IsMasked ? mGrayColor : Color.white;
        BasicHelper.SyncLabel(mTitleLabel, Data.TaskNameModel);
        // The bar shows the fraction of progress, for example 3 of 5 gives 0.6. The float casts
        // keep integer division from truncating that to 0.
        mProgress.value = (float)Data.CurProgress / (float)Data.MaxProgress;
        mProgressLabel.text = string.Format("{0}/{1}", Data.CurProgress, Data.MaxProgress);
        mMaskSpriteObj.SetActive(Data.IsMasked);
        mGotFinishedLabelObj.SetActive(Data.IsFinined);
        // The rotating light marks a task whose progress has reached its maximum but which is not
        // yet finished. For example, 5/5 unfinished shows it and 5/5 finished hides it.
        mRotateFrameObj.SetActive(Data.CurProgress >= Data.MaxProgress && !Data.IsFinined);
        mGoButton.Initialize(Data.GoBtnModel);
        mRewardGridList.Initialize(Data.Rewards);
    }
}
