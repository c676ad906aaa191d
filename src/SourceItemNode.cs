/*
 * Renders one pooled-list row for a source entry, with a styled name, a count and a lock hint,
 * where a click opens the stored page. LabelModel holds text and colour styling for
 * BasicHelper.SyncLabel to apply. Its Clear resets it to empty white text without a gradient.
 */
using GameCore;
using UnityEngine;

public class LabelModel
{
    public string Text = string.Empty;
    public bool IsGradient;
    public Color TopColor = Color.white;
    public Color BottomColor = Color.white;
    public Color Tint = Color.white;

    public void Clear()
    {
        IsGradient = false;
        TopColor = Color.white;
        BottomColor = Color.white;
        Tint = Color.white;
        Text = string.Empty;
    }
}

public class SourceItemNodeModel
{
    public LabelModel NameLabel = new LabelModel();
    public string NumberLabel;
    public bool CanAccess;
    public string AccessLimitHint;
    public string PageName;
}

public class SourceItemNode : UIPoolListNode
{
    [UIComponent("NameLabel")]
    private UILabel mNameLabel;
    [UIComponent("NumberLabel")]
    private UILabel mNumberLabel;
    [UIComponent("LimitLabel")]
    private UILabel mLimitLabel;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // The click handler covers the whole row object and is registered once, so every later
        // refresh reuses it through Data.
        UIEventListener.Get(gameObject).onClick = GoPage;
    }

    public SourceItemNodeModel Data { get { return m_data as SourceItemNodeModel; } }

    public override void Refresh()
    {
        BasicHelper.SyncLabel(mNameLabel, Data.NameLabel);
        // Both labels are optional. CanAccess switches between showing the count and showing the
        // limit hint.
        if (mNumberLabel != null)
        {
            mNumberLabel.text = Data.NumberLabel;
            mNumberLabel.gameObject.SetActive(Data.CanAccess);
        }
        if (mLimitLabel != null)
        {
            mLimitLabel.gameObject.SetActive(!Data.CanAccess);
            mLimitLabel.text = Data.AccessLimitHint;
        }
    }

    private void GoPage(GameObject go)
    {
        // Clicks on rows that cannot be accessed do nothing.
        if (Data.CanAccess)
        {
            Single<UIHandler>.Instance.ShowPage(Data.PageName);
        }
    }
}
