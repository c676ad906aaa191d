/*
 * Shows a rune detail panel whose contents come from an '&'-separated page argument: rune id,
 * guid, operate flag and layout. RefreshView reads the static rune definition and the owner's
 * RuneData. It then fills the main attribute labels, a main and a random attribute section, the
 * quality-tinted name, the sell price and the equip and enhance buttons. Awake must run first: it
 * binds fields, places an ItemUnit instance under ItemPos and wires the button handlers. PageName
 * decides whose page argument is read, which lets subclasses reuse the whole layout.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class RuneInfoPage : View
{
    #region 分割界面

    [UIComponent("NameLabel")]
    public UILabel NameLabel;
    [UIComponent("NameQualitySprite")]
    public UISprite NameQualitySprite;
    [UIComponent("QualitySprite2")]
    public UISprite QualitySprite2;
    [UIComponent("QualitySprite3")]
    public UISprite QualitySprite3;
    [UIComponent("ItemUnitPos")]
    public Transform ItemPos;
    [UIComponent("QualityLabel")]
    public UILabel TypeDescLabel;
    [UIComponent("EquipTypeLabel")]
    public UILabel EquipTypeLabel;
    [UIComponent("FirstMainAttrValueLabel")]
    public UILabel FirstMainAttrValueLabel;
    [UIComponent("FirstMainAttrNameLabel")]
    public UILabel FirstMainAttrNameLabel;
    [UIComponent("SecondMainAttrValueLabel")]
    public UILabel SecondMainAttrValueLabel;
    [UIComponent("SecondMainAttrNameLabel")]
    public UILabel SecondMainAttrNameLabel;
    [UIComponent("IsEquipedLabel")]
    public UILabel IsEquipedLabel;

    [UIComponent("ResourceTexture")]
    public UISprite ResourceSpritre;
    [UIComponent("PriceLabel")]
    public UILabel PriceLabel;
    [UIComponent("AttrCatergoryTable")]
    public UITable mAttrCatergoryTable;
    [UIComponent("MainAttribute")]
    public GameObject mMainAttributeObject;
    private EquipAttributesView mMainAttribute;
    [UIComponent("RandomAttribute")]
    public GameObject mRandomAttributeObject;
    private EquipAttributesView mRandomAttribute;
    [UIComponent("ScrollView")]
    public UIScrollView mScrollView;
    [UIComponent("DefaultPos")]
    public Transform DefaultPos;
    [UIComponent("LeftPos")]
    public Transform LeftPos;
    [UIComponent("RightPos")]
    public Transform RightPos;
    [UIComponent("Offset")]
    public Transform Offset;
    [UIComponent("TopQualityDecorator")]
    public GameObject mTopQualityDecorator;

    [UIComponent("EquipButton")]
    public BtnView mEquipBtn;
    [UIComponent("EnhanceButton")]
    public BtnView mEnhanceBtn;

    [UIComponent("Sell")]
    public GameObject mSellObj;

    private ItemView mItemView;
    private BtnModel mEquipModel = new BtnModel();
    private BtnModel mEnhanceModel = new BtnModel();

    private JDruneList mRuneInfo;
    private RuneData mRuneDetailData;
    private bool mCanOperate;
    private EquipAttributesModel mMainAttributeModel = new EquipAttributesModel();
    private EquipAttributesModel mRandomAttributeModel = new EquipAttributesModel();
    private ItemModel mData = new ItemModel();
    public string PageName = "RuneInfoPage";
    private Color mAttrColor = new Color(0.4823f, 0.6313f, 0.7137f);

    /// <summary>
    /// This is a key into GameInfo.UserInfoMap. When it is empty or not found, the UserInfo
    /// property falls back to the local player.
    /// </summary>
    private string mUID = string.Empty;
    private RuneInfoPagePos mLayout = RuneInfoPagePos.Default;

    public override bool FullScreen { get { return false; } }

    protected virtual void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // The unit is reparented to ItemPos with zero position and unit scale. Its collider is
        // switched off so the preview ignores taps.
        var itemUint = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit");
        itemUint.transform.parent = ItemPos;
        itemUint.transform.localPosition = Vector3.zero;
        itemUint.transform.localScale = Vector3.one;
        mItemView = itemUint.GetComponent<ItemView>();
        mItemView.GetComponent<Collider>().enabled = false;
        mItemView.SetDepth(4);
        mMainAttribute = mMainAttributeObject.AddComponent<EquipAttributesView>();
        mRandomAttribute = mRandomAttributeObject.AddComponent<EquipAttributesView>();
        // These labels are only defaults, because RefreshView rewrites the equip label on every
        // refresh.
        mEquipModel.LabelMsg = Localization.Get("EquipUnequip");
        mEquipModel.EventHandler = new EventDelegate(DoEquip);
        mEnhanceModel.LabelMsg = Localization.Get("RuneLevelUp");
        mEnhanceModel.EventHandler = new EventDelegate(OnEnhance);
    }

    /// <summary>
    /// Every lookup of rune data, attribute names and equip state goes through this property. A
    /// rune owned by another known user is therefore read from that user's data.
    /// </summary>
    private UserData UserInfo { get { return GameInfo.UserInfoMap.ContainsKey(mUID) ? GameInfo.UserInfoMap[mUID] : GameInfo.UserInfo; } }

    public override void RefreshView()
    {
        // Fields are read in this order: 0 is the rune id, 1 is the guid, 2 is "canOperate" and 3
        // is the layout. The guid serves both as the rune key and as mUID. The three resets below
        // keep values from an earlier showing from carrying over.
        var splits = Single<UIHandler>.Instance.GetPageInfo(PageName).arg.Split('&');
        var runeId = 0;
        var guid = string.Empty;
        mCanOperate = false;
        mUID = string.Empty;
        mLayout = RuneInfoPagePos.Default;

        if (splits.Length > 0)
        {
            int.TryParse(splits[0], out runeId);
        }
        if (splits.Length > 1)
        {
            guid = splits[1];
            mUID = guid;
        }
        if (splits.Length > 2)
        {
            mCanOperate = (splits[2] == "canOperate");
        }
        if (splits.Length > 3)
        {
            // "characterPos" gives Default, and any other value gives Right. This parse never
            // picks Left.
            mLayout = (splits[3] == "characterPos") ? RuneInfoPagePos.Default : RuneInfoPagePos.Right;
        }

        switch (mLayout)
        {
            case RuneInfoPagePos.Default:
                Offset.parent = DefaultPos;
                break;
            case RuneInfoPagePos.Left:
                Offset.parent = LeftPos;
                break;
            case RuneInfoPagePos.Right:
                Offset.parent = RightPos;
                break;
        }
        // Offset is zeroed after reparenting so it sits exactly on the chosen anchor.
        Offset.localPosition = Vector3.zero;

        mData.Initialize(runeId, guid);
        mRuneDetailData = UserInfo.GetRuneData(guid);
        mRuneInfo = StaticDatar.G.m_runeList_dic.GetElement(runeId);
        if (mRuneInfo.mainAttr.Count > 0)
        {
            // Shown value = base a + per-level r × rune level. For example, a = 10, r = 2 and lv =
            // 5 give 20.
            FirstMainAttrValueLabel.text = (mRuneInfo.mainAttr[0].a + mRuneInfo.mainAttr[0].r * mRuneDetailData.lv).ToString();
            FirstMainAttrNameLabel.text = BasicHelper.AttrName(UserInfo, mRuneInfo.mainAttr[0].i);
        }
        // The labels are hidden when the rune has fewer main attributes, so a stale value from a
        // previous rune is never visible.
        FirstMainAttrValueLabel.gameObject.SetActive(mRuneInfo.mainAttr.Count > 0);
        FirstMainAttrNameLabel.gameObject.SetActive(mRuneInfo.mainAttr.Count > 0);

        if (mRuneInfo.mainAttr.Count > 1)
        {
            SecondMainAttrValueLabel.text = (mRuneInfo.mainAttr[1].a + mRuneInfo.mainAttr[1].r * mRuneDetailData.lv).ToString();
            SecondMainAttrNameLabel.text = BasicHelper.AttrName(UserInfo, mRuneInfo.mainAttr[1].i);
        }
        SecondMainAttrValueLabel.gameObject.SetActive(mRuneInfo.mainAttr.Count > 1);
        SecondMainAttrNameLabel.gameObject.SetActive(mRuneInfo.mainAttr.Count > 1);

        // The models are filled before the views are initialised. Empty sections are hidden before
        // the table repositions, so no gap is left, and then the scroll view resets.
        UpdateMainAttributes(mMainAttributeModel);
        UpdateRandomAttributes(mRandomAttributeModel);

        mMainAttribute.Initialize(mMainAttributeModel);
        mMainAttributeObject.SetActive(mMainAttributeModel.Attributes.Count > 0);
        mRandomAttribute.Initialize(mRandomAttributeModel);
        mRandomAttributeObject.SetActive(mRandomAttributeModel.Attributes.Count > 0);
        mAttrCatergoryTable.Reposition();
        mScrollView.ResetPosition();

        NameLabel.text = InventoryController.GetQualityName(mData.ID, mData.Quality, guid);
        NameQualitySprite.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", mData.Quality);
        QualitySprite2.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality3", mData.Quality);
        QualitySprite3.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality1", mData.Quality);
        TypeDescLabel.text = InventoryController.GetRuneType(mData.Quality);
        EquipTypeLabel.text = InventoryController.GetItemTypeById(mData.ID, false);

        // The currency icon uses the sprite named after the first item id in this quality's sell
        // entry. The sell row is hidden when the price is 0 or less.
        int sellId = StaticDatar.GetSingle().m_runeSell_dic.GetElement(mData.Quality).item[0].i;
        ResourceSpritre.spriteName = sellId.ToString();
        int price = InventoryController.GetRuneSellPrice(UserInfo.GetRuneData(guid));
        PriceLabel.text = price.ToString();
        mSellObj.SetActive(price > 0);

        bool equiped = UserInfo.IsRuneEquiped(guid);
        IsEquipedLabel.gameObject.SetActive(equiped);

        mItemView.Initialize(mData);
        // Both buttons appear only when the argument said "canOperate". Equip is enabled only for
        // a rune in the bag. Otherwise it shows the unequip text and is disabled.
        mEquipModel.IsActived = mCanOperate;
        mEquipModel.IsEnabled = true;
        mEnhanceModel.IsActived = mCanOperate;
        if (UserInfo.IsRuneInBag(guid))
        {
            mEquipModel.LabelMsg = Localization.Get("EquipDoEquip");
        }
        else
        {
            mEquipModel.LabelMsg = Localization.Get("EquipUnequip");
            mEquipModel.IsEnabled = false;
        }

        mEquipBtn.Initialize(mEquipModel);
        mEnhanceBtn.Initialize(mEnhanceModel);
        mTopQualityDecorator.SetActive(false);
    }


    private void UpdateMainAttributes(EquipAttributesModel attributesModel)
    {
        // The main section lists at most one entry, derived from the first id in the rune's rand
        // list. With no rand ids, or no table entry for the first one, the section is left empty
        // and hidden.
        attributesModel.Category = Localization.Get("RuneMainHead");
        attributesModel.Attributes.Clear();

        if (mRuneDetailData.rand.Count > 0)
        {
            var attrInfo = StaticDatar.G.m_runeRandAttr_dic.ContainsKey(mRuneDetailData.rand[0]) ? StaticDatar.G.m_runeRandAttr_dic[mRuneDetailData.rand[0]] : null;

            if (attrInfo != null && attrInfo.attr != null && attrInfo.attr.Count > 0)
            {
                var effectModel = new EquipEffectNodeModel();
                // Type 2 runes show the attribute description, formatted with an attribute name
                // only when the attribute id is 0. Other types index skill_list by occupation
                // minus one, so occupation 1 maps to index 0, and show the skill's first
                // description.
                if (mRuneDetailData.Data.type == 2)
                {
                    effectModel.Effect = "[FFFF00]" + string.Format(attrInfo.attr[0].desc,
                        attrInfo.attr[0].id == 0 ? BasicHelper.AttrName(UserInfo, 0) : string.Empty);
                }
                else
                {
                    int skillId = attrInfo.skill_list[(int)UserInfo.Occupation - 1];
                    if (StaticDatar.G.m_NSkill_dic.ContainsKey(skillId))
                    {
                        effectModel.Effect = "[619CAE]" + StaticDatar.G.m_NSkill_dic[skillId].Coll[0].d;
                    }
                }
                effectModel.Value = string.Empty;
                effectModel.MaxHead = string.Empty;
                effectModel.MaxValue = string.Empty;
                attributesModel.Attributes.Add(effectModel);
            }
        }
    }



    private void UpdateRandomAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("RuneRandHead");
        // A copy is padded with nulls up to four slots, so the rune data itself stays unchanged.
        // Each empty slot then renders the unlock hint. Lists longer than four keep all their
        // entries.
        var attrs = new List<List<int>>(mRuneDetailData.attr);
        if (attrs.Count < 4)
        {
            for (int i = attrs.Count; i < 4; i++)
            {
                attrs.Add(null);
            }
        }
        attrs.ConvertToListWithIndex(ref attributesModel.Attributes, RandomAttrConverter);
    }

    private void RandomAttrConverter(List<int> data, EquipEffectNodeModel target, int index)
    {
        target.Value = string.Empty;
        target.MaxHead = string.Empty;
        target.MaxValue = string.Empty;
        if (data != null && data.Count > 1)
        {
            // The lookup key joins both numbers. For example, 3 and 7 give 3007.
            var id = data[0] * 1000 + data[1];
            if (StaticDatar.G.m_runeAttr_dic.ContainsKey(id))
            {
                var randomAttrInfo = StaticDatar.G.m_runeAttr_dic[id];
                var attrInfo = randomAttrInfo.attr[0];
                // An attribute id above 0 uses its description as it is. Otherwise the description
                // is formatted with the attribute name.
                target.Effect = "[FFFF00]" + (attrInfo.id > 0 ? attrInfo.desc : string.Format(attrInfo.desc, BasicHelper.AttrName(UserInfo, attrInfo.id)));
                // The maximum is looked up by the thousands part of the table id. For example,
                // 3007 × 0.001 floors to 3.
                target.Effect = target.Effect + " [0090FF](" + BasicHelper.EffectValue(RuneHelper.MaxAttr(Mathf.FloorToInt(randomAttrInfo.id * 0.001f)), false) + ")";
                return;
            }
        }
        // Slots that are missing or too short get a grey hint with a 1-based slot number. For
        // example, index 2 shows 3.
        target.Effect = "[6D6D6D]" + Localization.Format("RuneAttrUnlockHint", index + 1);
    }

    private void DoEquip()
    {
        // Both button handlers only open another page and pass it no argument here.
        Single<UIHandler>.Instance.ShowPage("RunePlugPage");
    }

    private void OnEnhance()
    {
        Single<UIHandler>.Instance.ShowPage("RuneLevelUpPage");
    }

    #endregion
}
