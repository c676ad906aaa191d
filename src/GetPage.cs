using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// Shows what the player just got, one item unit each. The page argument may give a title and a
/// title sprite ("GetPage&title&sprite"); a touch closes the page.
/// </summary>
public class GetPage : View
{
    [UIComponent("TitleLabel")]
    private UILabel mTitleLabel = null;
    [UIComponent("TitleSprite", false)]
    private UISprite mTitleSprite = null;
    [UIComponent("Grid")]
    private UIGrid mGrid = null;

    private List<ItemView> mItemViews = new List<ItemView>();

    public override bool FullScreen
    {
        get { return false; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        UIEventListener.Get(gameObject).onClick = delegate { Single<UIHandler>.Instance.ShowLastPage(); };
    }

    public override void RefreshView()
    {
        string[] args = string.IsNullOrEmpty(arg) ? new string[0] : arg.Split('&');
        mTitleLabel.text = args.Length > 0 && args[0].Length > 0 ? args[0] : Localization.Get("Recieved");
        if (mTitleSprite != null)
        {
            mTitleSprite.gameObject.SetActive(args.Length > 1);
            if (args.Length > 1)
            {
                mTitleSprite.spriteName = args[1];
            }
        }
    }

    public void SetInfo(List<ItemModel> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (i >= mItemViews.Count)
            {
                mItemViews.Add(Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), mGrid.transform, 5, Components) as ItemView);
            }
            mItemViews[i].gameObject.SetActive(true);
            mItemViews[i].Initialize(items[i]);
        }
        for (int i = items.Count; i < mItemViews.Count; i++)
        {
            mItemViews[i].gameObject.SetActive(false);
        }
        mGrid.Reposition();
    }
}
