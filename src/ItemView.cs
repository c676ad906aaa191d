/*
 * Draws an ItemModel into a pooled list cell and opens its info page on click. Awake binds the
 * widgets, orders the five rune stars and routes clicks to SelfClick. Refresh reads the model
 * through Data and hides the cell for empty models. It then sets quality colors, labels and the
 * arrow, and starts an icon load for models that are neither gems nor runes. Next come two
 * switches, one on ItemType for gems and one on ModelType for group gems and runes, before gray
 * models are dimmed. The click path picks which view's model to show and passes it to
 * InventoryController.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

// unified load item spirte
public class ItemView : UIPoolListNode
{
    [UIComponent("AdvSprite")] public GameObject AdvObj;

    /// Quality
    [UIComponent("QualitySprite")] public UISprite QualitySprite;

    [UIComponent("IconTexture")] public UITexture IconTexture;

    [UIComponent("CountLabel")] public UILabel CountLabel;

    [UIComponent("StarSprite")] public UISprite StarSprite;

    [UIComponent("StarLabel")] public UILabel StarLabel;

    [UIComponent("NameLabel", false)] public UILabel NameLabel;

    [UIComponent("ArrowSprite")] public UISprite ArrowSprite;

    [UIComponent("Gem")] public GameObject GemObj;

    [UIComponent("GemSharpSprite")] public UISprite GemSharpSprite;

    [UIComponent("GemRuneSprite")] public UISprite GemRuneSprite;

    [UIComponent("CountSprite")] public GameObject CountSpriteObj;

    //宝石升级
    [UIComponent("GemLevel")] public GameObject mGemLevelObj;

    [UIComponent("LvNumLabel")] public UILabel mLvNumLabel;

    [UIComponent("LvLabel")] public UILabel mLvLabel;

    [UIComponent("GemBgSprite")] public UISprite mGemBgSprite;

    [UIComponent("GemBg")] public GameObject mGemBgObj;

    [UIComponent("Bg")] public GameObject mBgObj;

    [UIComponent("GemBoardSprite")]
    UISprite mGemBoardSprite;

    //符文
    [UIComponent("Rune")] public GameObject RuneObj;

    [UIComponent("RuneTypeSprite")] public UISprite RuneTypeSprite;

    [UIComponent("RuneSprite")] public UISprite RuneSprite;

    [UIComponent("StarSprite1")] public GameObject mStarObj1;

    [UIComponent("StarSprite2")] public GameObject mStarObj2;

    [UIComponent("StarSprite3")] public GameObject mStarObj3;

    [UIComponent("StarSprite4")] public GameObject mStarObj4;

    [UIComponent("StarSprite5")] public GameObject mStarObj5;


    /// <summary>
    /// Filled in Awake in order, so index q holds the (q+1)th star; for runes Refresh shows the
    /// first StarCount entries, e.g. StarCount 3 shows stars 1 to 3.
    /// </summary>
    List<GameObject> mStarObjList = new List<GameObject>();

    /// <summary>
    /// Shared with ItemModel, which uses it to detect group gem icons, and used here to build and
    /// parse gem sprite names.
    /// </summary>
    public static string GemSpritePrefix = "gem_";

    public bool CanOperate = true;

    public bool ShowSourcesBtn = true;

    public bool ShowCombineBtn;

    public string UID = string.Empty;

    /// <summary>
    /// Reset to empty before every info page request.
    /// </summary>
    private string PageLayer = string.Empty;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        mStarObjList.Add(mStarObj1);
        mStarObjList.Add(mStarObj2);
        mStarObjList.Add(mStarObj3);
        mStarObjList.Add(mStarObj4);
        mStarObjList.Add(mStarObj5);

        // Clicks on this cell run SelfClick, which opens the info page without a callback.
        EventDelegate.Set(m_onClick, SelfClick);
    }

    public ItemModel Data
    {
        get { return m_data as ItemModel; }
    }

    public override void Refresh()
    {
        base.Refresh();

        // An empty model deactivates the cell and returns before any widget is touched, so the
        // widgets keep the last item's state.
        if (Data.IsEmpty)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        AdvObj.SetActive(Data.IsAdv);

        QualitySprite.color = SpriteColorDict.ins.GetColor("role_item_bg", Data.Quality);

        StarSprite.color = SpriteColorDict.ins.GetColor(StarSprite.spriteName, Data.Quality);

        // The level badge shows only for equipment and runes with a level above 0; the gem branch
        // below hides it again.
        StarSprite.gameObject.SetActive((Data.ModelType == ItemModelType.Equip || Data.ModelType == ItemModelType.Rune) &&  Data.Lv > 0);

        CountLabel.text = Data.CountMsg;
        // Equipment and runes show '+' before the level, other models 'Lv'; equipment at level 3
        // shows '+3'.
        StarLabel.text = (Data.ModelType == ItemModelType.Equip || Data.ModelType == ItemModelType.Rune ? "+" : "Lv") + Data.Lv;

        StarLabel.color = Color.white;

        if (NameLabel != null)
        {
            NameLabel.text = Data.Name;
        }

        IconTexture.color = Color.white;

        // gem and rune we don't use custom icon loader.
        if (Data.ItemType != ItemType.Gem && Data.ModelType != ItemModelType.Rune)
        {
            // The load completes in a callback. After MakePixelPerfect, a texture 82 or more
            // pixels wide is pinned to width 82 with its height following the aspect ratio, so a
            // 100-wide icon is drawn 82 wide.
            Single<ResourceLoad.TextureHandler>.Instance.LoadIconByName (Data.IconName, (Texture2D texture) =>
            {
                IconTexture.mainTexture = texture;
                IconTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                IconTexture.MakePixelPerfect();
                if (IconTexture.width >= 82)
                {
                    IconTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    IconTexture.width = 82;
                }
            });
        }

        ArrowSprite.color = Color.white;
        // The arrow is visible only with a hint; Up picks one sprite and every other value the
        // other, and the name is set even while hidden.
        ArrowSprite.gameObject.SetActive(Data.AttrHint != AttrDiffHint.None);
        if (Data.AttrHint == AttrDiffHint.Up)
        {
            ArrowSprite.spriteName = "common_arrow_drop";
        }
        else
        {
            ArrowSprite.spriteName = "common_arrow_promotion";
        }
        // Gem level and rune parts are switched off first so a reused cell does not keep them from
        // an earlier item.
        mGemLevelObj.SetActive(false);
        RuneObj.SetActive(false);

        //gem show not the same as other item
        switch (Data.ItemType)
        {
            case ItemType.Gem:
                GemObj.SetActive(true);
                IconTexture.gameObject.SetActive(false);
                
                JDgem _gemdata = Data.Data as JDgem;
                
                // The sprite number packs type and level: type 3 at level 5 gives 305, so the
                // sprite is 'gem_305'.
                int spriteNumber = _gemdata.type * 100 + Data.Lv;
                GemSharpSprite.spriteName = GemSpritePrefix + spriteNumber;
                GemRuneSprite.spriteName = Data.IconName;
                GemRuneSprite.color = SpriteColorDict.ins.GetColor("GemRuneColor", _gemdata.type);
                GemRuneSprite.transform.localPosition = Vector3.zero;
                mGemBgSprite.color = SpriteColorDict.ins.GetColor("GemRuneColor", _gemdata.type);
                
                //adjust sprite pivot
                if (Data.Lv == 1 || Data.Lv == 2)
                {
                    // Levels 1, 2, 7 and 8 move the rune symbol 5 units down; other levels keep it
                    // centered.
                    GemRuneSprite.transform.localPosition = Vector3.down * 5f;
                }
                if (Data.Lv == 7 || Data.Lv == 8)
                {
                    GemRuneSprite.transform.localPosition = Vector3.down * 5f;
                }

                StarSprite.gameObject.SetActive(false);
                mGemLevelObj.SetActive(true);
                
                mLvNumLabel.text = Data.Lv.ToString();
                mLvLabel.color = Color.white;
                
                if (mGemBoardSprite != null)
                {
                    mGemBoardSprite.color = Color.white;
                }
                
                mGemBgObj.SetActive(true);
                mBgObj.SetActive(false);
                break;
            // Every item type other than gem restores the normal background and icon; the
            // ModelType switch below can turn them off again for group gems and runes.
            default:
                RuneObj.SetActive(false);
                GemObj.SetActive(false);
                mGemBgObj.SetActive(false);
                mBgObj.SetActive(true);
                IconTexture.gameObject.SetActive(true);
                break;
        }

        switch (Data.ModelType)
        {
            case ItemModelType.ItemGroupGem:
                GemObj.SetActive(true);
                IconTexture.gameObject.SetActive(false);

                // IconName holds the sharp and rune sprite names separated by ';'; a missing part
                // becomes an empty name.
                string[] iconNameList = Data.IconName.Split(';');
                string gemSharpSpriteName = iconNameList.Length > 0 ? iconNameList[0] : string.Empty;
                string gemRuneSpriteName = iconNameList.Length > 1 ? iconNameList[1] : string.Empty;

                GemSharpSprite.spriteName = gemSharpSpriteName;
                GemSharpSprite.color = Color.white;

                GemRuneSprite.spriteName = gemRuneSpriteName;

                int spriteNumber = 0;
                // The number after the prefix splits as for gems: 'gem_305' gives type 3 and level
                // 5, and a name that does not parse leaves 0, so type 0 and level 0.
                int.TryParse(gemSharpSpriteName.Replace(GemSpritePrefix, string.Empty), out spriteNumber);
                int gemType = Mathf.FloorToInt(spriteNumber / 100.0f);
                int gemLv = spriteNumber % 100;

                GemRuneSprite.color = SpriteColorDict.ins.GetColor("GemRuneColor", gemType);
                GemRuneSprite.transform.localPosition = Vector3.zero;
                mGemBgSprite.color = SpriteColorDict.ins.GetColor("GemRuneColor", gemType);

                // adjust sprite pivot
                if (gemLv == 1 || gemLv == 2)
                {
                    GemRuneSprite.transform.localPosition = Vector3.down * 5f;
                }
                if (gemLv == 7 || gemLv == 8)
                {
                    GemRuneSprite.transform.localPosition = Vector3.down * 5f;
                }

                StarSprite.gameObject.SetActive(false);
                mGemLevelObj.SetActive(true);

                mLvNumLabel.text = gemLv.ToString();
                mLvNumLabel.color = Color.white;

                mGemBgObj.SetActive(true);
                mBgObj.SetActive(false);
                break;
            case ItemModelType.Rune:
                RuneObj.SetActive(true);
                IconTexture.gameObject.SetActive(false);

                JDruneList _runedata = Data.Data as JDruneList;
                if (_runedata != null)
                {
                    // An empty rune icon falls back to a fixed sprite name, and type 1 runes get
                    // width 69 instead of 72.
                    RuneTypeSprite.spriteName = !string.IsNullOrEmpty(_runedata.icon.ToString()) ? _runedata.icon.ToString() : "31000" ;
                    RuneTypeSprite.width = _runedata.type == 1 ? 69 : 72;

                    RuneSprite.spriteName = Data.IconName;

                    for (int q = 0; q < mStarObjList.Count; q++)
                    {
                        mStarObjList[q].SetActive(q < Data.StarCount);
                    }
                }

                break;
        }

        CountLabel.color = Color.white;

        // Runs after all colors are assigned so Gray() dims the final colors; the level label and
        // board are grayed from white.
        if (Data.IsGray)
        {
            QualitySprite.color = QualitySprite.color.Gray();
            IconTexture.color = IconTexture.color.Gray();
            StarSprite.color = StarSprite.color.Gray();
            ArrowSprite.color = ArrowSprite.color.Gray();
            StarLabel.color = StarLabel.color.Gray();
            CountLabel.color = CountLabel.color.Gray();

            GemSharpSprite.color = GemSharpSprite.color.Gray();
            mGemBgSprite.color = mGemBgSprite.color.Gray();
            mLvNumLabel.color = mLvNumLabel.color.Gray();
            mLvLabel.color = Color.white.Gray();

            GemRuneSprite.color = GemRuneSprite.color.Gray();
            if (mGemBoardSprite != null)
            {
                mGemBoardSprite.color = Color.white.Gray();
            }
            
        }

        // Stars and rune sprites are recolored on every refresh, which undoes an earlier gray
        // state for normal models.
        for (int q = 0; q < mStarObjList.Count; q++)
        {
            mStarObjList[q].GetComponent<UISprite>().color = Data.IsGray ? Color.gray : Color.white;
        }
        RuneSprite.color = Data.IsGray ? Color.gray : Color.white;
        RuneTypeSprite.color = Data.IsGray ? Color.gray : Color.white;

        if (CountSpriteObj != null)
        {
            // The count background follows CountMsg, so it hides whenever the model clears the
            // count text.
            CountSpriteObj.SetActive(!string.IsNullOrEmpty(Data.CountMsg));
        }
    }


    public void SelfClick()
    {
        SelfClickWithCallback (null);
    }

    // show item information page
    public void SelfClickWithCallback ( GameObjectCallBack callback )
    {
        // s_current is resolved to an ItemView directly or through an inventory or consume
        // wrapper; if none is found this view is used. If the resolved view has no model, the
        // click ends.
        ItemView itemView = s_current as ItemView;

        if (itemView == null && s_current is InventoryItemView)
        {
            itemView = (s_current as InventoryItemView).ItemUnit;
        }

        if (itemView == null && s_current is ConsumeItemView)
        {
            itemView = (s_current as ConsumeItemView).ItemView;
        }

        if (itemView != null && itemView.Data == null)
        {
            return;
        }

        if (itemView == null)
        {
            itemView = this;
        }

        if (itemView.Data == null)
        {
            return;
        }

        int page = 0;
        string pageString = string.Empty;
        string pageName = string.Empty;
        if (itemView.Data.ModelType == ItemModelType.Equip || itemView.Data.ModelType == ItemModelType.Item || itemView.Data.ModelType == ItemModelType.ItemGroupGem ||
            itemView.Data.ModelType == ItemModelType.Resource || itemView.Data.ModelType == ItemModelType.Rune)
        {
            if (itemView.Data.ModelType == ItemModelType.Equip)
            {
                pageName = "EquipInfoPage";
            }
            else if (itemView.Data.ModelType == ItemModelType.Rune)
            {
                pageName = "RuneInfoPage";
            }
            else
                pageName = "ItemInfoPage";
        }

        PageLayer = string.Empty;

        // Opening an item from the character page removes its UID from that page's new-equipment
        // ids.
        if ( Single<UIHandler>.Instance.CurrentPageName == "CharacterPage" )
        {
            CharacterPage.RemoveNewEquipId ( itemView.Data.UID );
        }

        // The model comes from the resolved view, while CanOperate, ShowSourcesBtn, ShowCombineBtn
        // and UID come from this view.
        Single<InventoryController>.Instance.ShowItemInfoPage(itemView.Data, CanOperate, ShowSourcesBtn, PageLayer, UID, callback, ShowCombineBtn);
    }
}
