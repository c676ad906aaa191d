/*
 * Shows one rune slot: its size sprite, level lock, the rune it holds and a hint when the bag has
 * a rune that fits. SetInfo stores the slot position and calls Refresh. Refresh looks up the
 * slot's config in StaticDatar.G.m_runeOpen_dic and reads the rune from UserInfo, which falls back
 * to GameInfo.UserInfo when no user was assigned.
 */
using System.Linq;
using UnityEngine;
using GameCore;

/// <summary>
/// 符文石头开孔.
/// </summary>
public class RuneSlotView : MonoBehaviour, IUnit
{
    /// <summary>
    /// 物品框的父节点的 Transform.
    /// </summary>
    [UIComponent("ItemPos", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mItemPos;

    /// <summary>
    /// 等级限制对象.
    /// </summary>
    [UIComponent("LimitLv", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mLevelObj;

    /// <summary>
    /// 符文孔需求等级 Label.
    /// </summary>
    [UIComponent("LvLimitLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mLvLimitLabel;

    /// <summary>
    /// 锁定标示.
    /// </summary>
    [UIComponent("LockSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mLockObj;

    /// <summary>
    /// 符文孔的类型 Sprite : 大孔/小孔.
    /// </summary>
    [UIComponent("MarkSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mMarkSprite;

    /// <summary>
    /// 选中标示.
    /// </summary>
    [UIComponent("SelectSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mSelectObj;

    /// <summary>
    /// 大孔特效.
    /// </summary>
    [UIComponent("UI_RuneSlotUnit_BigGlow", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mGlowEffectObj;

    /// <summary>
    /// 新符文提示.
    /// </summary>
    [UIComponent("TagUnit", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mNotificationObj;

    /// <summary>
    /// 物品框的模型.
    /// </summary>
    private ItemModel mItemModel = new ItemModel();

    /// <summary>
    /// 物品框.
    /// </summary>
    public ItemView ItemView;

    /// <summary>
    /// 是否选中状态.
    /// </summary>
    public bool IsSelect = false;
    /// <summary>
    /// Slot position, set only through SetInfo; it keys both the slot config lookup and
    /// UserInfo.GetRuneData.
    /// </summary>
    private int mPos;

    /// <summary>
    /// 孔的位置.
    /// </summary>
    public int Pos
    {
        get { return mPos; }
    }

    /// <summary>
    /// Left null means the local player; any assigned user replaces it.
    /// </summary>
    protected UserData mUserData;
    private JDruneOpen mRuneSlotInfo;
    private bool mIsLock;

    /// <summary>
    /// 初始化.
    /// </summary>
    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        InitItemView();
    }

    /// <summary>
    /// 初始化物品框.
    /// </summary>
    private void InitItemView()
    {
        // Builds the item frame only once; Refresh also calls this, and the null check prevents
        // duplicates. The disabled collider keeps the frame from taking clicks.
        if (ItemView == null)
        {
            GameObject itemObject = UIHandler.Instance.GetUnitInstance("ItemUnit");
            itemObject.transform.parent = mItemPos;
            itemObject.transform.localPosition = Vector3.zero;
            itemObject.transform.localScale = Vector3.one;
            ItemView = itemObject.GetComponent<ItemView>();
            ItemView.SetDepth(2);
            ItemView.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// 设置数据来源.
    /// </summary>
    /// <param name="pos">Pos.</param>
    public void SetInfo(int pos)
    {
        mPos = pos;
        this.Refresh();
    }

    /// <summary>
    /// 数据源的玩家的引用.
    /// </summary>
    public UserData UserInfo
    {
        get
        {
            if (mUserData == null)
            {
                return GameInfo.UserInfo;
            }

            return mUserData;
        }

        set
        {
            mUserData = value;
        }
    }

    /// <summary>
    /// 符文孔的基础属性.
    /// </summary>
    public JDruneOpen RuneSlotInfo
    {
        get { return mRuneSlotInfo; }
    }

    /// <summary>
    /// 是否锁定.
    /// </summary>
    public bool IsLocked
    {
        get { return mIsLock; }
    }

    /// <summary>
    /// 刷新界面.
    /// </summary>
    public void Refresh()
    {
        InitItemView();
        // With no config for mPos, Refresh returns early and the previous visuals and mIsLock stay
        // as they were.
        mRuneSlotInfo = StaticDatar.G.m_runeOpen_dic.ContainsKey(mPos) ? StaticDatar.G.m_runeOpen_dic[mPos] : null;
        
        if (mRuneSlotInfo == null)
        {
            return;
        }
        
        RuneData equipRune = UserInfo.GetRuneData(mPos);
        // True when the slot holds a rune, that is, when equipRune is not empty.
        bool runeEmpty = !equipRune.IsEmpty;
        mMarkSprite.spriteName = mRuneSlotInfo.type == 1 ? "bighufu" : "smallhufu";
        // The glow shows only on type 1 slots that hold a rune.
        mGlowEffectObj.SetActive(mRuneSlotInfo.type == 1 && runeEmpty);
        // Locked while the player's level is below the slot's requirement. Example: level 10 with
        // lv 15 is locked; level 15 is unlocked.
        mIsLock = UserInfo.Level < mRuneSlotInfo.lv;
        mLevelObj.SetActive(mIsLock);
        mLockObj.SetActive(mIsLock);
        mLvLimitLabel.text = mRuneSlotInfo.lv.ToString();
        
        ItemView.gameObject.SetActive(runeEmpty);
        if (runeEmpty)
        {
            mItemModel.SetInfo(equipRune);
            ItemView.Initialize(mItemModel);
        }
        
        mSelectObj.SetActive(this.IsSelect);
        
        // 是否有符文可穿
        bool active = false;
        // The scan runs only for an empty slot of the local player. It stops at the first bag rune
        // whose Data.type matches the slot type, and a locked slot never matches.
        if (!runeEmpty && UserInfo == GameInfo.UserInfo)
        {
            for (int i = 0; i < UserInfo.rune.Count; i++)
            {
                RuneData runeData = UserInfo.rune.ElementAt(i).Value;
                if (!mIsLock && runeData.Data != null)
                {
                    int type = runeData.Data.type;
                    if (type == mRuneSlotInfo.type)
                    {
                        active = true;
                        break;
                    }
                }
            }
        }
        
        if (mNotificationObj != null)
        {
            mNotificationObj.SetActive(active);
        }
    }

    /// <summary>
    /// 增减Depth.
    /// </summary>
    /// <param name="_depth">_depth.</param>
    public void SetDepth(int _depth)
    {
        // Adds the offset to each widget's current depth, so it is relative: calling it twice with
        // 2 adds 4.
        UIWidget[] gos = this.transform.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < gos.Length; ++i)
        {
            gos[i].depth = gos[i].depth + _depth;
        }
    }
}
