/*
 * Shows the detail panel for one equipment item and lets the player equip, unequip or enhance it.
 * RefreshView reads an '&'-separated page argument and looks up the static equipment row and the
 * owner's stored EquipData. It then fills the name, level dots, the main, random and special
 * attribute sections, a suit panel, and a comparison against the item worn in the same slot. Awake
 * binds the child views once and seeds the pools that later refreshes reuse. The equip button runs
 * DoEquip, then DoEquipRequest, then OnEquipResponse, which applies the change locally, syncs user
 * data and returns to the previous page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameCore;
using NetworkFrame;

/// <summary>
/// Page view whose serialized fields are bound by name through UIComponent attributes in Awake.
/// RefreshView must run after Awake, because it uses the components Awake attaches.
/// </summary>
public class EquipInfoPage:View
{
    #region UnityInspecter界面上的组件引用
    [UIComponent("TagUnit")]
    public GameObject mTagUnit;//提示装备可以升级
    [UIComponent("NameSprite")]
    public UISprite mNameSprite;//物品名称背景图
    [UIComponent("NameLabel")]
    public UILabel NameLabel;//物品名称
    [UIComponent("NameQualitySprite")]
    public UISprite NameQualitySprite;//物品名称背景图颜色
    [UIComponent("QualitySprite2")]
    public UISprite QualitySprite2;
    [UIComponent("QualitySprite3")]
    public UISprite QualitySprite3;
    [UIComponent("ItemUnitPos")]
    public Transform ItemPos;//物品的Icon
    [UIComponent("QualityLabel")]
    public UILabel TypeDescLabel;//物品类型，查表
    [UIComponent("EquipTypeLabel")]
    public UILabel EquipTypeLabel;//装备等级标题
    [UIComponent("EquipLevelLabel")]
    public UILabel EquipLevelLabel;//装备强化等级
    [UIComponent("FirstMainAttrValueLabel")]
    public UILabel FirstMainAttrValueLabel;//第一个基础属性数值
    [UIComponent("FirstMainAttrNameLabel")]
    public UILabel FirstMainAttrNameLabel;//第一个基础属性名称
    [UIComponent("IsEquipedLabel")]
    public UILabel IsEquipedLabel;//已装备
    [UIComponent("EquipLvPoint")]
    public UIGrid EquipLvPoints;
    [UIComponent("Dot")]
    public GameObject Dot;//装备培养点
    /// <summary>
    /// Template dot node. It stays as entry 0 of mDotViewList, and SetLvPoints clones it when more
    /// dots are needed.
    /// </summary>
    private DotNode mDotView;
    private List<DotNode> mDotViewList = new List<DotNode>();
    [UIComponent("ResourceTexture")]
    public UISprite ResourceSpritre;//纹银或者钻石的Icon
    [UIComponent("PriceLabel")]
    public UILabel PriceLabel;//卖出价格
    [UIComponent("AttrCatergoryTable")]
    public UITable mAttrCatergoryTable;//子属性
    [UIComponent("MainAttribute")]
    public GameObject mMainAttributeObject;//子属性的Prefab，主属性
    private EquipAttributesView mMainAttribute;
    [UIComponent("SubAttribute")]
    public GameObject mSubAttributeObject;//子属性的Prefab，副属性
    private EquipAttributesView mSubAttribute;
    [UIComponent("RandomAttribute")]
    public GameObject mRandomAttributeObject;//子属性的Prefab，随机属性
    private EquipAttributesView mRandomAttribute;
    [UIComponent("SpecialAttribute")]
    public GameObject mSpecialAttributeObject;//子属性的Prefab，特殊属性
    private EquipAttributesView mSpecialAttribute;
    [UIComponent("Description")]
    public UILabel Description;//装备描述
    [UIComponent("ScrollView")]
    public UIScrollView mScrollView;
    [UIComponent("TopQualityDecorator")]
    public GameObject mTopQualityDecorator;
    [UIComponent("Adv")]
    public GameObject mAdv;//进阶标志
    [UIComponent("LvLimitLabel")]
    public UILabel mLvLimitLabel;//等级限制
    [UIComponent("LvLabel")]
    public UILabel mLvLabel;//等级显示
    [UIComponent("OccupationLabel")]
    public UILabel mOccupationLabel;//武器类限制
    [UIComponent("EquipButton")]
    public BtnView mEquipBtn;//装备按钮
    private BtnModel mEquipModel = new BtnModel();
    [UIComponent("EnhanceButton")]
    public BtnView mEnhanceBtn;//强化按钮
    private BtnModel mEnhanceModel = new BtnModel();
    [UIComponent("SuitContent")]
    public GameObject mSuitContentObj = null;
    public EquipSuitView mSuitContent = null;
    [UIComponent("Offset")]
    public Transform mMainOffset;
    [UIComponent("LeftPos")]
    public Transform mLeftPos;
    [UIComponent("CenterPos")]
    public Transform mCenterPos;
    [UIComponent("CharacterPos")]
    public Transform mCharacterPos;
    [UIComponent("ComparePanel")]
    public GameObject mComparePanelObject = null;
    [UIComponent("CompareBgSprite")]
    public SpriteAutoResize mBorderResizer = null;
    [UIComponent("CompareGrid")]
    public UIGrid mCompareGrid;
    [UIComponent("CompareAttrElement")]
    public GameObject mCompareAttrElementObject;
    /// <summary>
    /// Template comparison row and entry 0 of mCompareAttrViewList. UpdateCompareAttr clones extra
    /// rows from its GameObject.
    /// </summary>
    private EffectNode mCompareAttrElement;
    private List<EffectNode> mCompareAttrViewList = new List<EffectNode>();
    private List<EffectNodeModel> mCompareAttrModelList = new List<EffectNodeModel>();
    #endregion
    #region 视图控制

    private ItemView mItemView;

    #endregion

    #region 变量

    /// <summary>
    /// Item model passed to the icon view. RefreshView initializes it from the equipment id, then
    /// again from the stored id when the user owns the item.
    /// </summary>
    private ItemModel mData = new ItemModel();
    private EquipAttributesModel mMainAttributeModel = new EquipAttributesModel();
    private EquipAttributesModel mSubAttributeModel = new EquipAttributesModel();
    private EquipAttributesModel mRandomAttributeModel = new EquipAttributesModel();
    private EquipAttributesModel mSpecialAttributeModel = new EquipAttributesModel();

    /// <summary>
    /// Static equipment row for the current equipment id. Nearly every method reads it, so it must
    /// be set before any of them runs.
    /// </summary>
    private JDequipList mEquipInfo;//装备信息
    /// <summary>
    /// The owner's stored data for the item key. When the item is not owned, it is an empty record
    /// that RefreshView partly fills with the id, the adv value and placeholder random attributes.
    /// </summary>
    private EquipData mEquipDetailData{ get; set; }//装备详细数据

    /// <summary>
    /// Reset to true on each refresh. Only the third argument equal to "canOperate" keeps it true,
    /// and a non-empty fifth argument clears it. It drives button activity, the comparison panel
    /// and the upgrade tag.
    /// </summary>
    private bool mCanOperate;//能够操作，装备和强化
    private Color mAttrColor = new Color(0.4823f, 0.6313f, 0.7137f);
    /// <summary>
    /// Key into GameInfo.UserInfoMap, taken from the fourth page argument, for viewing another
    /// user's equipment.
    /// </summary>
    private string mUID = string.Empty;
    #endregion

    /// <summary>
    /// Key used with GetPageInfo to fetch this page's argument string. It is also checked before
    /// the camera switch at the end of RefreshView.
    /// </summary>
    public string PageName = "EquipInfoPage";

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    #region MonoBehavior 生命周期
    /// <summary>
    /// Runs UIComponentAttribute.InitComponents first, so every [UIComponent] field is assigned
    /// before the lines below use it.
    /// </summary>
    protected virtual void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        GameObject tempItemView = UIHandler.Instance.GetUnitInstance("ItemUnit");
        // The item unit is parented under ItemPos and reset to zero position and unit scale so it
        // sits at the anchor.
        tempItemView.transform.parent = ItemPos;
        tempItemView.transform.localPosition = Vector3.zero;
        tempItemView.transform.localScale = Vector3.one;
        mItemView = tempItemView.GetComponent<ItemView>();
        // The icon is display only, so its collider is switched off to keep it from taking clicks.
        mItemView.GetComponent<Collider>().enabled = false;
        mItemView.SetDepth(4);
        mMainAttribute = mMainAttributeObject.AddComponent<EquipAttributesView>();
        mSubAttribute = mSubAttributeObject.AddComponent<EquipAttributesView>();
        mRandomAttribute = mRandomAttributeObject.AddComponent<EquipAttributesView>();
        mSpecialAttribute = mSpecialAttributeObject.AddComponent<EquipAttributesView>();
        mCompareAttrElement = mCompareAttrElementObject.AddComponent<EffectNode>();
        // The template objects themselves become the first pooled entries. Later refreshes add
        // clones next to them under the same parent.
        mCompareAttrViewList.Add(mCompareAttrElement);
        mDotView = Dot.AddComponent<DotNode>();
        mDotViewList.Add(mDotView);
        // Default button labels and handlers. RefreshView later overwrites the equip label to
        // match whether the item is worn or in the bag.
        mEquipModel.LabelMsg = Localization.Get("EquipUnequip");
        mEquipModel.EventHandler = new EventDelegate(DoEquip);
        mEnhanceModel.LabelMsg = Localization.Get("EquipEnhance");
        mEnhanceModel.EventHandler = new EventDelegate(OnEnhance);

        mSuitContent = mSuitContentObj.AddComponent<EquipSuitView>();
    }

    #endregion


    /// <summary>
    /// When mUID is not a key in GameInfo.UserInfoMap, this falls back to GameInfo.UserInfo. Some
    /// lines in this class read GameInfo.UserInfo directly and skip this lookup.
    /// </summary>
    private UserData UserInfo
    {
        get
        {
            return GameInfo.UserInfoMap.ContainsKey(mUID) ? GameInfo.UserInfoMap[mUID] : GameInfo.UserInfo;
        }
    }


    #region IUIState 界面状态的切换

    public override void RefreshView()
    {
        // The argument is split on '&'. In order the fields are: equip id, item key, "canOperate",
        // user id, inverse-effect flag, and from-character-info flag. For example,
        // "1001&k7&canOperate" gives equipId 1001, ekey "k7" and mCanOperate true, and leaves mUID
        // empty.
        string[] param = UIHandler.Instance.GetPageInfo(PageName).arg.Split('&');
        int equipId = 0;
        string ekey = string.Empty;
        mCanOperate = true;

        mUID = string.Empty;

        bool showInveriseEffect = false;
        bool isEquipedInCharInfo = false;
        if (param.Length > 0)
            int.TryParse(param[0],out equipId);
        if (param.Length > 1)
            ekey = param[1];
        if (param.Length > 2)
            mCanOperate = (param[2] == "canOperate");
        if (param.Length > 3)
            mUID = param[3];

        if (param.Length > 4)
        {
            // Any non-empty fifth field turns the page into the inverse-effect view and disables
            // every operation.
            showInveriseEffect = !string.IsNullOrEmpty(param[4]);
            if (showInveriseEffect)
            {
                mCanOperate = false;
            }
        }

        if (param.Length > 5)
        {
            isEquipedInCharInfo = !string.IsNullOrEmpty(param[5]);
        }

        // The two trailing -1 arguments are passed as they stand. The model is first built from
        // the raw equip id, because the stored data may not exist yet.
        mData.Initialize(equipId, ekey, -1, -1);
        if (!isEquipedInCharInfo)
        {//这里是判断在显示装备详情，是来自人物界面还是取自背包中查看别人
            mData.IsAdv = false;
        }
        mEquipInfo = StaticDatar.GetSingle().m_equipList_dic.GetElement(equipId);

        mEquipDetailData = UserInfo.GetEquipData(ekey);

        // An empty record means the viewed user does not own this key, so the page shows the
        // catalogue version of the item.
        if (mEquipDetailData.IsEmpty)
        {
            mEquipDetailData.id = equipId;
            // For an unowned item opened from character info, the adv value is copied in only when
            // its adv group has exactly one entry with a positive attrId and a rate of exactly
            // 10000. This lets the advanced look be shown.
            if ((isEquipedInCharInfo && mEquipInfo.adv > 0) && mEquipDetailData.IsEmpty)// 标识从人物界面进入的装备详情，且满足可进阶条件，此处是为了显示带进阶效果的装备外观
            {
                var groupDic = StaticDatar.GetSingle().m_equipAdvGroup_dic;
                JDequipAdvGroup group = groupDic.ContainsKey(mEquipInfo.adv) ? groupDic[mEquipInfo.adv] : null;
                if (group != null
                    && group.Coll.Count == 1
                    && group.Coll[0].attrId > 0
                    && group.Coll[0].rate == 10000)
                {
                    mEquipDetailData.adv = mEquipInfo.adv;
                }
            }
        }
        else
        {
            mData.Initialize(mEquipDetailData.id, ekey, -1, -1);
        }
        // The dots use mData.Lv as filled points and the static lvLimit as the total. For example,
        // Lv 2 with lvLimit 5 shows five dots, two of them filled.
        SetLvPoints(mData.Lv, mEquipInfo.lvLimit);
        if (mEquipDetailData.IsEmpty)
        {//未拥有的装备，强化等级从0开始，随机属性固定，特殊属性取满级表现方式
            
            // An unowned item gets quality minus one random slots, so quality 4 gives three. A
            // slot whose attribute group has exactly one entry shows that fixed attribute. Every
            // other slot stores int.MaxValue, which UpdateRandomAttributes shows as unknown.
            for (int index = 0; index < mEquipInfo.quality - 1; index++)
            {
                if (mEquipInfo.randAttr != null && mEquipInfo.randAttr.Count > index)
                {
                    int randAttrGroupId = mEquipInfo.randAttr[index];
                    if (StaticDatar.GetSingle().m_attrGroup_dic.ContainsKey(randAttrGroupId))
                    {
                        if (StaticDatar.GetSingle().m_attrGroup_dic[randAttrGroupId].Coll.Count == 1)
                        {
                            int randAttrId = StaticDatar.GetSingle().m_attrGroup_dic[randAttrGroupId].Coll[0].attrId;
                            mEquipDetailData.RandAttr.Add(randAttrId);
                            continue;
                        }
                    }
                }
                mEquipDetailData.RandAttr.Add(int.MaxValue);
            }
        }

        // There are three layouts. If the suit has members, the main block shifts to LeftPos and
        // the suit panel opens. Otherwise the block is centred. The inverse view uses CharacterPos
        // and always hides the suit panel.
        if (!showInveriseEffect)
        {//如果不是显示反面效果的装备详情，需要显示套装相关的详情
            if (EquipHelper.GetSuitEquipList(mEquipInfo.suit).Count > 0)
            {
                mSuitContentObj.SetActive(true);
                mMainOffset.localPosition = mLeftPos.localPosition;
                mSuitContent.Initialize(GetEquipSuitOverviewModel());
            }
            else
            {
                mMainOffset.localPosition = mCenterPos.localPosition;
                mSuitContentObj.SetActive(false);
            }
        }
        else
        {
            mMainOffset.localPosition = mCharacterPos.localPosition;
            mSuitContentObj.SetActive(false);
        }
        // The base value is scaled by AdvFactor and floored. For example, a = 120 with factor 1.5
        // shows 180.
        FirstMainAttrValueLabel.text = Mathf.FloorToInt(mEquipInfo.baseAttr.a * mEquipDetailData.AdvFactor).ToString();
        FirstMainAttrNameLabel.text = BasicHelper.AttrName(mEquipInfo.baseAttr.i);
        Description.text = mEquipInfo.des;


        // The models are rebuilt before the views are initialized. Each section is then hidden
        // when its model has no attributes.
        UpdateMainAttributes(mMainAttributeModel);
        UpdateRandomAttributes(mRandomAttributeModel);
        UpdateSpecialAttributes(mSpecialAttributeModel);

        mMainAttribute.Initialize(mMainAttributeModel);
        mSubAttribute.Initialize(mSubAttributeModel);
        mSubAttribute.gameObject.SetActive(mSubAttributeModel.Attributes.Count > 0);
        mRandomAttribute.Initialize(mRandomAttributeModel);
        mRandomAttributeObject.SetActive(mRandomAttributeModel.Attributes.Count > 0);
        mSpecialAttribute.Initialize(mSpecialAttributeModel);
        mSpecialAttributeObject.SetActive(mSpecialAttributeModel.Attributes.Count > 0);

        // The table is repositioned after sections are toggled, then the scroll view is reset, so
        // hidden sections leave no gaps and the view starts at the top.
        mAttrCatergoryTable.Reposition();

        mScrollView.ResetPosition();

        // Builds the comparison. The effects of the item the viewed user wears in this slot
        // (armorL) are inverted and added to this item's effects, and TotalEffects merges them.
        // The net result is the change that equipping this item would make.
        List<AttrEffect> otherEquipAttrityList = BasicHelper.InvertEffects(UserInfo.GetEquipData(mEquipInfo.armorL).AttrEffects);
        List<AttrEffect> conbineEffect = mEquipDetailData.AttrEffects.Concat(otherEquipAttrityList).ToList();
        List<AttrEffect> totalEffect = BasicHelper.TotalEffects(conbineEffect);

        totalEffect.ConvertToList(
            ref mCompareAttrModelList,
            (attrEffect, effectModel) =>
            {
                EffectModelConvertorColon(attrEffect, effectModel);
            }
        );

        // The comparison is shown only when the slot holds a different key, operations are
        // allowed, and this is not the inverse view.
        mComparePanelObject.SetActive(UserInfo.GetEquipData(mEquipInfo.armorL).key != ekey && mCanOperate && !showInveriseEffect);

        UpdateCompareAttr();

        // The last argument is true when the page was not opened from character info.
        NameLabel.text = InventoryController.GetQualityName(mData.ID, mData.Quality, ekey, !isEquipedInCharInfo);
        NameQualitySprite.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2",mData.Quality);
        QualitySprite2.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality3",mData.Quality);
        QualitySprite3.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality1",mData.Quality);
        TypeDescLabel.text = mEquipDetailData.GetEquipType();

        bool isEquipLimitSatisfied = false;
        var occ = UserInfo.Occupation;
        // Armor and weapon types each run their own occupation check, and every other type counts
        // as suitable.
        if (mEquipInfo.type == (int)EquipType.ARMOR)
        {
            // 此处为武器类型需要职业限制的判断,目前手套和脚环属于防御类型，单独列出，是临时功能
            isEquipLimitSatisfied = EquipHelper.IsArmorTypeSuitable(mEquipInfo, occ);
        }
        else if (mEquipInfo.type == (int)EquipType.WEAPON)
        {
            isEquipLimitSatisfied = EquipHelper.IsWeaponTypeSuitable(mEquipInfo, occ);
        }
        else
        {
            isEquipLimitSatisfied = true;
        }

        EquipTypeLabel.text = Localization.Get("EquipLevel");
        // The equipment level gets the same AdvFactor scaling and floor as the base attribute.
        EquipLevelLabel.text = Mathf.FloorToInt(mEquipInfo.equipLv * mEquipDetailData.AdvFactor).ToString();
        var resourceType = StaticDatar.GetSingle().m_equipList_dic.GetElement(equipId).sell.i;
        // The sprite name is the numeric id of the sell resource type.
        ResourceSpritre.spriteName = resourceType.ToString();        
        PriceLabel.text = InventoryController.GetSellPrice(mData.ID,false).ToString();
        bool equiped = UserInfo.IsEquiped(ekey);
        IsEquipedLabel.gameObject.SetActive(equiped);
        mItemView.Initialize(mData);

        // The occupation text is only set when weaponL maps to a defined OccType, and a weaponL of
        // 0 clears it. Otherwise the label keeps its previous text.
        if (Enum.IsDefined(typeof(OccType),mEquipInfo.weaponL))
        {
            mOccupationLabel.text = BasicHelper.OccupationName((OccType)mEquipInfo.weaponL);            
        }
        mOccupationLabel.color = EquipHelper.CanEquip(mEquipInfo) ? mAttrColor : Color.red;
        if (mEquipInfo.weaponL == 0)
        {
            mOccupationLabel.text = string.Empty;
        }
        mLvLimitLabel.text = mEquipInfo.minLv.ToString();
        mLvLimitLabel.color = EquipHelper.CanEquip(mEquipInfo) ? mAttrColor : Color.red;
        mLvLabel.color = EquipHelper.CanEquip(mEquipInfo) ? mAttrColor : Color.red;;

        // Both buttons follow mCanOperate for visibility. The equip button is enabled only when
        // CanEquip passes for this row.
        mEquipModel.IsActived = mCanOperate;       
        mEquipModel.IsEnabled = EquipHelper.CanEquip(mEquipInfo);
        mEnhanceModel.IsActived = mCanOperate;
        // The label and state depend on where the key is. If worn, the button unequips, and the
        // upgrade tag shows when the slot item can level up and operations are allowed. If in the
        // bag, the button equips and also needs the occupation check. If neither, the button is
        // disabled.
        if (UserInfo.IsEquiped(ekey))
        {
            if (mTagUnit != null)
            {
                // This reads the local player's slot, not the viewed user's.
                EquipData data = GameInfo.UserInfo.GetEquipData(mEquipInfo.armorL);
                mTagUnit.SetActive(data.CanLevelUp && mCanOperate);
            }
            mEquipModel.LabelMsg = Localization.Get("EquipUnequip");
        }
        else if (UserInfo.IsEquipInBag(ekey))
        {
            mEquipModel.LabelMsg = Localization.Get("EquipDoEquip");           
            if (!EquipHelper.CanEquip(mEquipInfo, UserInfo.Occupation))
            {
                mEquipModel.IsEnabled = false;
            }
            mTagUnit.SetActive(false);
        }
        else
        {
            mEquipModel.IsEnabled = false;
            mTagUnit.SetActive(false);
        }
        
        mEquipBtn.Initialize(mEquipModel);
        mEnhanceBtn.Initialize(mEnhanceModel);

        // An advanced item shows the adv mark and the COMMON2 name background. Otherwise the
        // top-quality decorator appears only for quality 5 and above.
        if (mEquipDetailData.adv > 0)
        {
            mAdv.SetActive(true);
            mTopQualityDecorator.SetActive(false);
            AtlasBank.Instance.SetSprite(mNameSprite, "itemnamebg", AtlasBank.ATALSTYPE.COMMON2);
        }
        else
        {
            mAdv.SetActive(false);
            if (mNameSprite != null)
            {
                mTopQualityDecorator.SetActive(mEquipInfo.quality >= 5);
                AtlasBank.Instance.SetSprite(mNameSprite, "role_item_namebg", AtlasBank.ATALSTYPE.COMMON);
            }
        }

        // Coming back from CharacterPage, the main camera is pointed at the player's own avatar in
        // BAG mode.
        if (UIHandler.Instance.LastPageName == "CharacterPage" && PageName == "EquipInfoPage")
        {
            MainCamera.GetSingle().SetInfo(MonoSingle<UIScene>.Instance.SelfAavatar.gameObject,
                CameraMode.BAG);
        }
    }

    /// <summary>
    /// Reuses the pooled dots. Missing ones are cloned from the template, the first numPoints are
    /// filled, and dots past maxPoints are hidden. When equipment inheritance is on, the whole grid
    /// is hidden. Otherwise it is repositioned after the visibility changes.
    /// </summary>
    private void SetLvPoints(int numPoints, int maxPoints)
    {
        if (EquipHelper.IsEquipInhert)
        {
            EquipLvPoints.gameObject.SetActive(false);
        }
        for (int index = 0; index < maxPoints; index++)
        {
            if (index >= mDotViewList.Count)
            {
                GameObject go = UIHandler.Instance.Instantiate(mDotView.gameObject, mDotView.transform.parent);
                mDotViewList.Add(go.GetComponent<DotNode>());
            }
            mDotViewList[index].DotSprite.gameObject.SetActive(index < numPoints);
            mDotViewList[index].gameObject.SetActive(true);
        }
        for (int index = maxPoints; index < mDotViewList.Count; index++)
        {
            mDotViewList[index].gameObject.SetActive(false);
        }
        if (EquipHelper.IsEquipInhert)
        {
            EquipLvPoints.gameObject.SetActive(false);
        }
        else
        {
            EquipLvPoints.Reposition();
        }
    }    

    #endregion

    #region 界面逻辑
    /// <summary>
    /// Builds the main attribute rows. Each row shows the AdvFactor-scaled base value and, when
    /// positive, the level bonus from the level table row for this lvlupType and level. The header
    /// gets an enchant percentage only when the effect is positive and the local player wears this
    /// key.
    /// </summary>
    private void UpdateMainAttributes(EquipAttributesModel attributesModel)
    {
        float enchantEffect = EnchantHelpr.GetEnchantEffect((int)EquipHelper.GetArmorPartType(mEquipInfo));
        string percent = string.Empty;

        if (enchantEffect > 0 && GameInfo.UserInfo.IsEquiped(mEquipDetailData.key))
        {
            percent = "[FFFF00] " + Localization.Get("EnchantEffectAdd") + enchantEffect.ToString() + "%";
        }
        attributesModel.Category = Localization.Get("EquipMainAttr") + percent;
        mEquipInfo.mainAttr.ConvertToListWithIndex(
            ref attributesModel.Attributes,
            (data, target, index) =>
            {
                //数据源EquipMainAttInfo
                //目标类型EquipEffectNodeModel
                target.Index = index;
                target.EffecetId = data.i;
                target.Effect =string.Format("[5A788C]{0}:", BasicHelper.AttrName(target.EffecetId));
                var equipLv = StaticDatar.GetSingle().m_equipLv_dic.GetElement(
                    EquipHelper.EquipLevelUpId(mEquipInfo.lvlupType,
                        mData.Lv));
                int baseValue = Mathf.FloorToInt(data.a * mEquipDetailData.AdvFactor);
                // The bonus is a percentage of the scaled base, floored. For example, base 180
                // with attr 25 gives 45, shown as "180 (+45)". A bonus of 0 shows the base alone.
                int plusValue = Mathf.FloorToInt(baseValue * equipLv.attr / 100.0f);
                target.Value = baseValue.ToString() +
                               (plusValue > 0
                                   ? string.Format("[4273FF]" +
                                                         " (+{0})",
                                       plusValue)
                                   : string.Empty);

                target.MaxHead = string.Empty;
                target.MaxValue = string.Empty;
            }
        );
    }

    /// <summary>
    /// Stored ids are mapped to rows. A positive id found in m_attrSet_dic shows its description.
    /// int.MinValue shows the newly opened slot text, and int.MaxValue shows "？？？". Any other value
    /// adds no row.
    /// </summary>
    private void UpdateRandomAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("EquipRandomAttr");
        attributesModel.Attributes.Clear();
        for (int index = 0; index < mEquipDetailData.RandAttr.Count; index++)
        {
            int randomEffectId = mEquipDetailData.RandAttr[index];
            if (randomEffectId > 0 && StaticDatar.GetSingle().m_attrSet_dic.ContainsKey(randomEffectId))
            {
                EquipEffectNodeModel effect = new EquipEffectNodeModel();
                effect.Effect = "[4273FF]"+EquipHelper.GetRandomAttrDescWithoutColor(randomEffectId);
                attributesModel.Attributes.Add(effect);               
            }
            else if (randomEffectId == int.MinValue)
            {
                EquipEffectNodeModel effect = new EquipEffectNodeModel();
                effect.Effect = Localization.Get("EquipEvolveNewOpenAttr");
                attributesModel.Attributes.Add(effect);
            }
            else if (randomEffectId == int.MaxValue)
            {
                EquipEffectNodeModel effect = new EquipEffectNodeModel();
                effect.Effect = "[FFFF00]？？？";
                attributesModel.Attributes.Add(effect);
            }
        }
    }
    
    /// <summary>
    /// Shows only the skill whose position in skill_list matches the local player's occupation:
    /// index + 1 must equal the occupation value, so occupation 2 reads index 1. Only the first
    /// sub-entry's text of that skill is used.
    /// </summary>
    private void UpdateSpecialAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("EquipSpecialAttr");
        
        EquipEffectNodeModel effect = new EquipEffectNodeModel();
        attributesModel.Attributes.Clear();
        if (mEquipInfo != null)
        {
            List<int> equipSkillList = mEquipInfo.skill_list;
            for (int index = 0; index < equipSkillList.Count; index++)
            {
                int skillId = equipSkillList[index];
                //只显示本职业对应的技能
                if ((index + 1) == (int)GameInfo.UserInfo.Occupation &&
                    skillId > 0 && StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(skillId))
                {
                    JDNSkillSub equipSkill = (StaticDatar.GetSingle().m_NSkill_dic[skillId].Coll.Count > 0) ?
                        StaticDatar.GetSingle().m_NSkill_dic[skillId].Coll[0] : null;
                    if (equipSkill != null)
                    {
                        effect.Effect = "[FFFF00]"+equipSkill.d;
                        attributesModel.Attributes.Add(effect);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same pooling as the level dots: a row for each model, clones as needed, and extra rows
    /// hidden. The grid is repositioned and the border resized afterwards, so the background fits
    /// the visible row count.
    /// </summary>
    private void UpdateCompareAttr()
    {
        for (int index = 0; index < mCompareAttrModelList.Count; index++)
        {
            if (index >= mCompareAttrViewList.Count)
            {
                GameObject go = UIHandler.Instance.Instantiate(mCompareAttrElementObject,mCompareAttrElementObject.transform.parent);
                mCompareAttrViewList.Add(go.GetComponent<EffectNode>());
            }
            mCompareAttrViewList[index].gameObject.SetActive(true);
            mCompareAttrViewList[index].Initialize(mCompareAttrModelList[index]);
        }
        for (int index = mCompareAttrModelList.Count; index < mCompareAttrViewList.Count; index++)
        {
            mCompareAttrViewList[index].gameObject.SetActive(false);
        }
        mCompareGrid.Reposition();
        mBorderResizer.Resize();
    }
    #endregion

    #region 基础函数
    /// <summary>
    /// Picks the value color tag. A non-zero value with sub equal to 0 gets the first tag, a zero
    /// value gets the second, and every other case gets the third.
    /// </summary>
    private void EffectModelConvertorColon(AttrEffect attrEffect, EffectNodeModel effectModel)
    {
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect =BasicHelper.AttrName(attrEffect, UserInfo, false)+":";
        effectModel.Value = (attrEffect.val != 0 && attrEffect.sub == 0 ? "[00FF00]" : (attrEffect.val == 0 ? "[FFFFFF]" : "[FF1919]"))
                            + BasicHelper.EffectValue(attrEffect, true);
    }

    /// <summary>
    /// When inheritance is on and the worn item's level is above this item's, there are two cases.
    /// If the worn level also exceeds this item's lvLimit, a four-second popup appears and the
    /// equip goes ahead without inheritance. Otherwise a confirm dialog asks, and only "confirm"
    /// requests inheritance. For example, worn lv 12, this lv 3 and lvLimit 10 gives the popup.
    /// </summary>
    private void DoEquip()
    {
        if (EquipHelper.IsEquipInhert)
        {
            EquipData currentEquipData = GameInfo.UserInfo.GetEquipData(mEquipInfo.armorL);
            if (currentEquipData.lv > mEquipDetailData.lv)
            {
                if (currentEquipData.lv > mEquipDetailData.Data.lvLimit)
                {
                    UIHandler.Instance.ShowPopView(Localization.Format("EquipInhertLimitMsg",mEquipDetailData.Data.lvLimit.ToString()),4.0f);
                    DoEquipRequest(false);
                }
                else
                {
                    UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("EquipInhertConfirmMsg"),
                        (msg) =>
                        {
                            DoEquipRequest(msg == "confirm");
                        }, string.Empty);
                }
            }
            else
            {
                DoEquipRequest(false);
            }
        }
        else
        {
            DoEquipRequest(false);
        }
    }

    /// <summary>
    /// Both directions use the same command. Equipping sends this item's key and an exchange flag
    /// of "1" or "0". Unequipping sends the slot number as ekey. A key that is neither in the bag
    /// nor worn sends nothing.
    /// </summary>
    private void DoEquipRequest(bool inhert)
    {
        if (UserInfo.IsEquipInBag(mEquipDetailData.key))
        {//请求装备
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id",(string)(GameInfo.Cookie));
            arg.AddParam("ekey",mEquipDetailData.key);//穿上装备的key
            arg.AddParam("exchange",inhert ? "1":"0");//判断是否需要装备继承
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_EQUIP_EQUIP, arg, OnEquipResponse);
        }
        else if (UserInfo.IsEquiped(mEquipDetailData.key))
        {//请求卸下
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id",(string)(GameInfo.Cookie));
            arg.AddParam("ekey",mEquipInfo.armorL.ToString());//卸下装备的部位
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_EQUIP_EQUIP, arg, OnEquipResponse);
        }
    }

    private void OnEquipResponse(uint id,object msg)
    {
        // The old fight value is read before the sync so the change can be shown afterwards.
        int oldFightValue = GameInfo.UserInfo.FightValue;
        NetMsg netMsg = msg as NetMsg;
        bool equied = false;
        // The local change follows where the key sat before the response arrived, so it mirrors
        // the request DoEquipRequest chose.
        if (UserInfo.IsEquipInBag(mEquipDetailData.key))
        {
            EquipHelper.DoEquip(UserInfo, mEquipDetailData.key, true);
            equied = true;
        }
        else if (UserInfo.IsEquiped(mEquipDetailData.key))
        {
            EquipHelper.DoEquip(UserInfo, mEquipDetailData.key, false);
            equied = false;
        }

        // These four slot values play the weapon sound, and every other slot plays the cloth
        // sound.
        if (mEquipDetailData.Data.armorL == 0 ||
            mEquipDetailData.Data.armorL == 8 ||
            mEquipDetailData.Data.armorL == 7 ||
            mEquipDetailData.Data.armorL == 9)
        {
            SoundMgr.GetSingle().play_se("ui_weaponput");
        }
        else
        {
            SoundMgr.GetSingle().play_se("ui_clothput");
        }

        // Server data is synced before the events fire, so listeners see the new state. The slot
        // effect event is sent only on equip.
        GameInfo.SyncUserDataAndGetResult(netMsg.cache, false, false);
        if (equied)
        {
            Single<EventManager>.Instance.SendEvent("EquipSlotEffect", mEquipDetailData.Data.armorL);
        }
        Single<EventManager>.Instance.SendEvent("EquipUpdate");
        // The previous value is recorded before returning to the last page, and the change is
        // shown after it.
        FightValueChangeControl.SetFightValue(oldFightValue);
        UIHandler.Instance.ShowLastPage();   
        FightValueChangeControl.ShowFightValueChange();
    }

    private void OnEnhance()
    {
        // Opens the level-up page with the same '&' argument convention, and moves the scene
        // camera once the page is loaded.
        UIHandler.Instance.ShowPage("EquipLevelUpPage&1",
            (go) =>
            {
                MonoSingle<UIScene>.Instance.SetCameraPos(SceneCameraPosType.Equip);
            });
    }
    #endregion


    #region 装备套装逻辑

    /// <summary>
    /// Builds the suit panel model. An unknown suit id falls back to a new JDequipSuit. The total
    /// is the count of non-empty slot names. Active slots are gathered only when the viewed item is
    /// worn, so mSuitActiveNum must be set before the effect converter reads it.
    /// </summary>
    private EquipSuitOverviewModel GetEquipSuitOverviewModel()
    {
        EquipSuitOverviewModel model = new EquipSuitOverviewModel();
        int suitId = mEquipInfo.suit;
        List<int> suitEquipIdList = EquipHelper.GetSuitEquipList(suitId);
        JDequipSuit suitData = StaticDatar.GetSingle().m_equipSuit_dic.ContainsKey(suitId) ?
            StaticDatar.GetSingle().m_equipSuit_dic[suitId] : new JDequipSuit();
        string suitName = suitData.name;
        List<string> suitNameList = suitData.armorPosName;

        int suitLength = 0;
        foreach (var name in suitNameList)
        {
            if (!string.IsNullOrEmpty(name))
            {
                suitLength++;
            }
        }

        mSuitPosActiveIdList.Clear();
        if (mEquipDetailData.IsEquiped)
        {
            var usersEquip = UserInfo.EPos;
            // Null slot entries are skipped. Every worn item in the suit adds its armorL as an
            // active position.
            foreach (var data in usersEquip)
            {
                if (data == null)
                {
                    continue;
                }
                if (EquipHelper.isSuitEquip(data.id, suitEquipIdList))
                {
                    mSuitPosActiveIdList.Add(data.Data.armorL);
                }
            }
        }
        mSuitActiveNum = mSuitPosActiveIdList.Count;
        model.SuitName = suitName;
        // The count text is shown only when at least one piece is active. For example, 2 active
        // out of 5 named slots gives "(2/5)".
        model.SuitNum = mSuitPosActiveIdList.Count > 0
            ? string.Format("({0}/{1})", mSuitActiveNum, suitLength)
            : string.Empty;

        suitNameList.ConvertToListWithIndex(
            ref model.EquipList,
            SuitEquipNameConvertor,
            SuitEquipNameFilter
        );

        suitData.attr.ConvertToList( 
            ref model.EffectList, 
        SuitEffectConvertor, null);

        return model;
    }

    /// <summary>
    /// armorPos is the index in armorPosName, so the name list is ordered by slot. An active slot
    /// shows the name of the item the user actually wears there, in the light tag. An inactive slot
    /// shows the template name in the grey tag.
    /// </summary>
    private void SuitEquipNameConvertor(string data,StringWrapper target,int armorPos)
    {
        bool isSuitActive = mSuitPosActiveIdList.Contains(armorPos);
        string suitColor = isSuitActive ? "[FFFFFF]" : "[777777]";
        string suitEquipName = isSuitActive ? UserInfo.GetEquipData(armorPos).Data.name : data;
        target.Value = suitColor + suitEquipName;
    }

    /// <summary>
    /// Returns true for empty slot names, the same ones left out of suitLength.
    /// </summary>
    private bool SuitEquipNameFilter(string data,int index)
    {
        return string.IsNullOrEmpty(data);
    }

    /// <summary>
    /// A tier counts as met when the active piece count reaches data.num. For example, num 3 with 2
    /// active stays grey. When skill1 is 0 the tier shows its plain desc. Otherwise it appends, one
    /// per line, the first sub-entry text of each skill id that is positive and present in
    /// m_NSkill_dic.
    /// </summary>
    private void SuitEffectConvertor(SuitAttrEffect data, StringWrapper target) 
    {
        //数据源SuitAttrEffect
        //目标类型StringWrapper
        bool conditionMeet = mSuitActiveNum >= data.num;
        string suitEffectColor = conditionMeet ? "[00FF21]" : "[777777]";
        target.Value = suitEffectColor
                          + string.Format(Localization.Get("EquipSuitCountPrefix"), data.num);
        if (data.skill1 == 0)
        {
            target.Value += data.desc;
        }
        else
        { 
            // Shared scratch list, cleared for each tier before it is refilled.
            mTempEquipSkillList.Clear();
            if (data.skill1 > 0 &&
               StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(data.skill1))
            {
                mTempEquipSkillList.Add(data.skill1);
            }
            if (data.skill2 > 0 &&
                StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(data.skill2))
            {
                mTempEquipSkillList.Add(data.skill2);
            }
            if (data.skill3 > 0 &&
                StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(data.skill3))
            {
                mTempEquipSkillList.Add(data.skill3);
            }
            for (int index = 0; index < mTempEquipSkillList.Count; index++)
            {
                var skillReference = StaticDatar.GetSingle().m_NSkill_dic[mTempEquipSkillList[index]];
                if (skillReference.Coll != null && skillReference.Coll.Count > 0)
                {
                    target.Value += "\n" + skillReference.Coll[0].d;
                }
            }
        }
    }


    #endregion

    private List<int> mSuitPosActiveIdList = new List<int>();//已经激活的对应装备位置列表，如果不是激活的则userdata中没有，通过此字段获取是否激活独立模型

    /// <summary>
    /// Active piece count cached by GetEquipSuitOverviewModel for SuitEffectConvertor.
    /// </summary>
    private int mSuitActiveNum;

    /// <summary>
    /// Reused buffer of valid suit skill ids, so no new list is allocated for each tier.
    /// </summary>
    private List<int> mTempEquipSkillList = new List<int>();
}
