/*
 * Shows the configured banner notices one at a time. RefreshView copies the banner list. Each
 * ShowNext loads the first banner's image, sets its link and removes it from the list; once the
 * list is empty, the previous page is shown. Closing, or backing out through the background,
 * advances to the next banner. The toggle flips the config flag for hiding notices.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class NoticePage : GameCore.View
{
    public UISprite state;
    public UITexture uitexture;
    public GameObject root;

    private List<JDBannerActivity> pics;
    private string url = string.Empty;
    [UIComponent("bg")]
    private GameObject bgObj;

    public UIButton jumpBtn;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject,this);
    }

    public override void RefreshView()
    {
        root.SetActive(true);
        state.enabled=GameCore.Config.HideNotice;
        List<JDBannerActivity> source = StaticDatar.GetSingle().m_BannerActivity_list;
        // Works on a copy, so removing shown banners leaves the static table's list intact. A null
        // source leaves pics null, and ShowNext then goes straight back.
        pics = source != null ? new List<JDBannerActivity>(source) : null;
        ShowNext();        
    }

    public override bool FullScreen
    {
        get { return false; }
    }

    public void OnClose()
    {
        ShowNext();
    }

    public void JumpTo()
    {
        if (!string.IsNullOrEmpty(url))
        {
            // Links stored without an http or https scheme are opened as http.
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                url = "http://" + url;
            }
            Application.OpenURL(url);
        }
    }

    private void ShowNext()
    {
        if (pics != null && pics.Count > 0)
        {
            // The texture arrives through a callback, so the image can change after url and the
            // jump button are already updated. A null texture keeps the previous image.
            Single<ResourceLoad.TextureHandler>.Instance.LoadNoticeByName(pics[0].pic, (texture) =>
            {
                if (texture != null)
                {
                    uitexture.mainTexture = texture;
                }
            });
            url = pics[0].url;
            if (!string.IsNullOrEmpty(url))
            {
                jumpBtn.gameObject.SetActive(true);
            }
            else
            {
                jumpBtn.gameObject.SetActive(false);
            }
            // Removing the shown banner here is what makes the next call move on. The list shrinks
            // by one per call until the page is left.
            pics.RemoveAt(0);
        }
        else
        {
            Single<UIHandler>.Instance.ShowLastPage();
        }
    }

    public void OnToggle()
    {
        Config.HideNotice = !Config.HideNotice;
        state.enabled = Config.HideNotice;
    }

    public override void ShowLastPage()
    {
        if (CheckBack(bgObj))
        {
            ShowNext();
        }
    }
}
