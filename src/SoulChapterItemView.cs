/*
 * Pooled list entry that shows one chapter's title, name, icon, progress and completion from the
 * model stored on the node. Awake finds the child widgets by name once, and Refresh copies the
 * model into them.
 */
using UnityEngine;

public class SoulChapterItemView : UIPoolListNode {
    [UIComponent("ChapterLabel")]
    private UILabel mChapterLabel;
    [UIComponent("ChapterNameLabel")]
    private UILabel mChapterNameLabel;
    [UIComponent("IconSprite")]
    private UITexture mIconTexture;
    [UIComponent("ChapterIcon")]
    private GameObject mChapterIconObj;
    [UIComponent("Notification")]
    private GameObject mNotificationObj;
    [UIComponent("Got")]
    private GameObject mGotObj;
    [UIComponent("Progress")]
    private GameObject mProgressObj;
    [UIComponent("ProgressLabel")]
    private UILabel mProgressLabel;
    [UIComponent("UI_SoulBookPage_Final")]
    private GameObject mFinalObj;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    /// <summary>
    /// Casts the node's stored data, so it is null when that data is not a SoulChapterItemModel,
    /// and Refresh would then throw.
    /// </summary>
    public SoulChapterItemModel Data { get { return m_data as SoulChapterItemModel; } }

    public override void Refresh()
    {
        base.Refresh();

        mChapterLabel.text = Data.TitleName;
        mChapterNameLabel.text = Data.ChapterName;
        // The icon arrives through a callback, so the texture may be set after Refresh has
        // returned.
        Single<ResourceLoad.TextureHandler>.Instance.LoadSoulBookIcon(Data.IconSpriteName, texture => mIconTexture.mainTexture = texture);
        mNotificationObj.SetActive(Data.CanFillSoul);
        mGotObj.SetActive(Data.IsFinished);
        mProgressLabel.text = Data.Progress;
        // Progress shows only while the chapter is unfinished; the got marker and the final page
        // art show only once it is finished.
        mProgressObj.SetActive(!Data.IsFinished);
        mFinalObj.SetActive(Data.IsFinished);
    }
}
