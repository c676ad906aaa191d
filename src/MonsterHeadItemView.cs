/*
 * Holds the data and view for one monster head entry in a selectable list. The model carries an
 * icon name plus notified and finished flags. Refresh reads them through the Data cast, loads the
 * icon through a callback, tints unfinished entries, and toggles the selection and notification
 * markers.
 */
using UnityEngine;
using GameCore;
using static UIComponentAttribute;
using ResourceLoad;

public class MonsterHeadItemModel : SelectableModel
{
    public string IconName;
    public bool IsNotified;
    public bool IsFinished;
}

public class MonsterHeadItemView : SelectableView
{
    [UIComponent("IconTexture", E_KeyType.Name, true)]
    UITexture mIconTexture;

    [UIComponent("SelectSprite", E_KeyType.Name, true)]
    UISprite mSelectSprite;

    [UIComponent("BgSprite", E_KeyType.Name, true)]
    UISprite mBgSprite;

    [UIComponent("Notification", E_KeyType.Name, true)]
    GameObject mNotification;

    public MonsterHeadItemModel Data
    {
        get { return m_data as MonsterHeadItemModel; }
    }

    public override void Refresh()
    {
        base.Refresh();
        Single<TextureHandler>.Instance.LoadSoulBookIcon(Data.IconName, (texture) =>
        {
            mIconTexture.mainTexture = texture;
        });
        // Unfinished entries get a (0,1,1) tint, with no red, on both icon and background;
        // finished entries are left untinted.
        mIconTexture.color = Data.IsFinished ? Color.white : new Color(0.0f, 1.0f, 1.0f);
        mBgSprite.color = Data.IsFinished ? Color.white : new Color(0.0f, 1.0f, 1.0f);
        mSelectSprite.gameObject.SetActive(Data.IsSelected);
        mNotification.SetActive(Data.IsNotified);
    }
}
