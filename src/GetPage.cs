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
        ShowItems(this, mItemViews, mGrid, items);
    }

    /// <summary>
    /// One item unit of the page per item under grid, made as needed and reused; the rest hidden.
    /// </summary>
    public static void ShowItems(View page, List<ItemView> views, UIGrid grid, List<ItemModel> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (i >= views.Count)
            {
                views.Add(Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), grid.transform, 5, page.Components) as ItemView);
            }
            views[i].gameObject.SetActive(true);
            views[i].Initialize(items[i]);
        }
        for (int i = items.Count; i < views.Count; i++)
        {
            views[i].gameObject.SetActive(false);
        }
        grid.Reposition();
    }
}
