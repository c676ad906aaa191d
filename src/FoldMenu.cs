using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using CodeStage.AntiCheat.ObscuredTypes;

public class FoldMenu : MonoBehaviour {


    [UIComponentAttribute("FoldAnim", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mFoldAnim;
    [UIComponentAttribute("UnfoldAnim", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mUnfoldAnim;
    [UIComponentAttribute("FoldBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mFoldBtn;
    [UIComponentAttribute("Grid", UIComponentAttribute.E_KeyType.Name, true)]
    private UIGrid mGrid;



    [UIComponentAttribute("FoldMenuNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mFoldMenuNodeObj;
    /// <summary>
    /// Added in Awake to the template node, this is also entry 0 of the view pool, and clones of
    /// the template already carry one.
    /// </summary>
    private ModeAccessNode mFoldMenuNode;
    /// <summary>
    /// 背景图
    /// </summary>
    public UISprite bg;
    /// <summary>
    /// 按钮组
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// Pool of node views: entries 0 to count-1 show unlocked models in model-list order, and the
    /// rest stay inactive for reuse.
    /// </summary>
    private List<ModeAccessNode> mFoldNodeViewList = new List<ModeAccessNode>();
    /// <summary>
    /// Holds the list passed to SetInfo by reference, so when SystemNewOpen sets IsLocked it also
    /// changes the models the caller holds.
    /// </summary>
    private List<ModeAccessModel> mModelList = new List<ModeAccessModel>();

    private const string characterGroupName = "character"; // 角色
    private const string EquipGroupName = "equip";         // 装备
    private const string CultivateGroupName = "cultivate"; // 培养
    private const string clubGroupName = "club";           // 公会

    /// <summary>
    /// 打开时间间隔
    /// </summary>
    public float Interval = 0.5F;

    /// <summary>
    /// Unlocked total from the previous SetInfo call; the unfold animation replays only when this
    /// total changes.
    /// </summary>
    private int count;       //开启系统数量
    private bool mIsUnfold = true;      //是否展开
    /// <summary>
    /// System id seen by the previous SystemNewOpen call; the grid is repositioned only when a
    /// different id arrives.
    /// </summary>
    private int last_sys_id;

    public GameObject NewOpenTargetObj;
    /// <summary>
    /// Pool index of the node that SystemNewOpenAnim reveals, or -1 when SystemNewOpen picked no
    /// node.
    /// </summary>
    private int mNewIndex;

    private float LastClickTime;
    /// <summary>
    /// Static, so every FoldMenu instance shares the same rapid-click streak.
    /// </summary>
    private static int mClickCount = 0;
    private static int mShowLicenseCount = 50;

    private void Awake()
    {
        //初始化组件
        UIComponentAttribute.InitComponents(gameObject, this);

        //添加第一个节点


        mFoldMenuNode = mFoldMenuNodeObj.AddComponent<ModeAccessNode>();

        mFoldNodeViewList.Add(mFoldMenuNode);



        // Each listener added here is removed in OnDestroy by the same name and delegate, so a new
        // subscription needs a matching removal.
        EventDelegate.Set(mFoldBtn.onClick, OnFold);
        Single<EventManager>.Instance.AddListener("TabMenuRefresh", Refresh);
        Single<EventManager>.Instance.AddListener("ItemInfoChanged", Refresh);
        Single<EventManager>.Instance.AddListener("UserInfoChanged", Refresh);
        Single<EventManager>.Instance.AddListener("SystemNewOpenAnim", SystemNewOpenAnim);
        Single<EventManager>.Instance.AddListener<int>("SystemNewOpen", SystemNewOpen);

    }

    public void SetInfo(List<ModeAccessModel> modelList, System.Action finished)
    {
   

        // This local shadows the field; it counts the unlocked models of this call only.
        int count = 0;
        for (int i = 00; i < modelList.Count; i++)
        {
            if (!modelList[i].IsLocked)
            {
                count++;
            }
        }

        mModelList = modelList;

        int index = 0;
        for (int i = 0; i < modelList.Count; i++)
        {
            //初始化显示视图
            if (mFoldNodeViewList.Count <= count)
            {
                GameObject gameObj = Single<UIHandler>.Instance.Instantiate(mFoldMenuNodeObj, mFoldMenuNodeObj.transform.parent);              
                ModeAccessNode node = gameObj.GetComponent<ModeAccessNode>();
                mFoldNodeViewList.Add(node);
            }

            // index advances only on unlocked models, so unlocked entries fill consecutive nodes
            // even when locked models sit between them.
            if (!modelList[i].IsLocked)
            {
                mFoldNodeViewList[index].Initialize(modelList[i]);
                //加载当前开启的系统信息
                mFoldNodeViewList[index].gameObject.SetActive(true);
                index++;
            }
        }

        for (int i = count; i < mFoldNodeViewList.Count; i++)
        {
            //隐藏未开启的系统
            mFoldNodeViewList[i].gameObject.SetActive(false);
        }

        // Background width is 100 plus 100 per unlocked node, so 4 unlocked nodes give 500.
        bg.width = 100 + 100 * count;

        mGrid.enabled = false;

        // finished is either handed to the unfold animation (count changed while unfolded) or
        // called right away, so each path passes it on once.
        if (this.count != count)
        {
            if (mIsUnfold)
            {
				mGrid.animateSmoothly = false;
                //展开时播放展开动画
                mUnfoldAnim.Play(finished);
            }
            else
            {
                finished();
            }

            this.count = count;
        }
        else
        {
            finished();
        }
    }

    public void SystemNewOpen(int systemId)
    {
      

        // Unlocks each model with a matching id; an unknown id unlocks nothing, but the rebuild
        // below still runs.
        for (int i = 0; i < mModelList.Count; i++)
        {
            if (systemId == mModelList[i].id)
            {
                mModelList[i].IsLocked = false;
            }
        }

        // Reset so that a call which targets no node leaves -1 for SystemNewOpenAnim and
        // NewOpenTargetObj.
        mNewIndex = -1;

        int count = 0;
        for (int i = 00; i < mModelList.Count; i++)
        {
            if (!mModelList[i].IsLocked)
            {
                count++;
            }
        }

        int index = 0;
        for ( int i = 0; i < mModelList.Count; i++)
        {
            //初始化视图节点
            if (mFoldNodeViewList.Count <= count)
            {
                GameObject gameObj = Single<UIHandler>.Instance.Instantiate(mFoldMenuNodeObj, mFoldMenuNodeObj.transform.parent);            
                ModeAccessNode node = gameObj.GetComponent<ModeAccessNode>();
                mFoldNodeViewList.Add(node);              
            }

            if (!mModelList[i].IsLocked)
            {
                mFoldNodeViewList[index].Initialize(mModelList[i]);
                //停止渐变
                mFoldNodeViewList[index].ResetAlphaAnim();

                // The node of the newly opened system starts inactive so that SystemNewOpenAnim
                // can reveal it later.
                mFoldNodeViewList[index].gameObject.SetActive(systemId != mModelList[i].id);

                if (systemId == mModelList[i].id)
                {
                    // Later matches overwrite mNewIndex, so when several nodes qualify, the last
                    // one in list order wins.
                    mNewIndex = index;

                    //隐藏
                    Color color = mFoldNodeViewList[index].mIconSprite.color;
                    // Zero alpha gives the fade-in in SystemNewOpenAnim a transparent starting
                    // point.
                    mFoldNodeViewList[index].mIconSprite.color = new Color(color.r, color.g, color.b, 0);

                    //打开新系统引导完成
                    Single<GuideCenter>.Instance.EndFirstOpen(systemId);
                }
                //角色其他模块开启
                else if (mModelList[i].groupName == characterGroupName)
                {
                    // When one of these sub-system ids opens, the character group's node becomes
                    // the target, and the first-open guide is not ended here.
                    if (systemId == (int)NewSystemId.传承 || systemId == (int)NewSystemId.机甲 || systemId == (int)NewSystemId.徽章 || systemId == (int)NewSystemId.绝学 || systemId ==(int)NewSystemId.贵族)
                    {
                        mNewIndex = index;
                    }
                }
                //公会其他模块开启
                else if (mModelList[i].groupName == clubGroupName)
                {
                    // These ids target the club group's node and also end the first-open guide.
                    if (systemId == (int)NewSystemId.大富翁 || systemId == (int)NewSystemId.乐团)
                    {
                        mNewIndex = index;

                        //打开新系统引导完成
                        Single<GuideCenter>.Instance.EndFirstOpen(systemId);
                    }
                }
                //培养其他模块开启
                else if (mModelList[i].groupName == CultivateGroupName)
                {
                    // The first id set only targets the cultivate node; the second set also ends
                    // the first-open guide.
                    if (systemId == (int)NewSystemId.功法 || systemId == (int)NewSystemId.武魂 || systemId == (int)NewSystemId.血脉 || systemId == (int)NewSystemId.炼金术)
                    {
                        mNewIndex = index;
                    }

                    if (systemId == (int)NewSystemId.神魔 || systemId == (int)NewSystemId.图腾 || systemId == (int)NewSystemId.宗教 || systemId == (int)NewSystemId.羁绊 || systemId == (int)NewSystemId.石碑 || systemId == (int)NewSystemId.谕旨)
                    {
                        mNewIndex = index;

                        //打开新系统引导完成
                        Single<GuideCenter>.Instance.EndFirstOpen(systemId);
                    }
                }

                index++;
            }
        }

        for (int i = count; i < mFoldNodeViewList.Count; i++)
        {
            //隐藏未开启的系统
            mFoldNodeViewList[i].gameObject.SetActive(false);
        }

        bg.width = 100 + 100 * count;


        if (mIsUnfold)
        {

            grid.animateSmoothly = false;

            // A repeated event for the same id skips the instant reposition.
            if (last_sys_id != systemId)
            {
                grid.Reposition();
            }

            last_sys_id = systemId;

            grid.enabled = false;
        }
        else
        {
            // When folded, this unfolds the menu, and the toggle also counts as a press for
            // UpdateClickCount.
            OnFold();
        }

        // Exposes the targeted node's object for other code to use, or null when no node was
        // picked.
        NewOpenTargetObj = (mNewIndex < 0 || mNewIndex >= mFoldNodeViewList.Count) ? null : mFoldNodeViewList[mNewIndex].gameObject;
       
    }

    //打开新系统播放闪烁的动画
    private void SystemNewOpenAnim()
    {
        // Does nothing when the last SystemNewOpen picked no node (mNewIndex of -1).
        if (mNewIndex >= 0 && mNewIndex < mFoldNodeViewList.Count)
        {

            mFoldNodeViewList[mNewIndex].StopFadeInAnim();

            mFoldNodeViewList[mNewIndex].gameObject.SetActive(true);

            // Nodes in any of the four group names are only shown again; all other nodes also fade
            // in.
            if (mFoldNodeViewList[mNewIndex].Data.groupName != characterGroupName && mFoldNodeViewList[mNewIndex].Data.groupName != EquipGroupName && mFoldNodeViewList[mNewIndex].Data.groupName != CultivateGroupName && mFoldNodeViewList[mNewIndex].Data.groupName != clubGroupName)
            {
                mFoldNodeViewList[mNewIndex].FadeInAnim();
            }


            // Smooth animation is on here so the revealed node slides into place, while
            // SystemNewOpen repositions with it off.
            grid.animateSmoothly = true;
            grid.Reposition();

            grid.enabled = false;
        }
    }

    /// <summary>
    /// 更新等级信息
    /// </summary>
    public void Refresh()
    {
        // Refreshes every pooled node, hidden ones included, on each of the three refresh events.
        for (int i = 0; i < mFoldNodeViewList.Count; i++)
        {
            mFoldNodeViewList[i].Refresh();
        }
    }



    public bool isUnFold
    {
        get
        {
            return mIsUnfold;
        }
    }

    /// <summary>
    /// 折叠展开
    /// </summary>
    private void OnFold()
    {
        // Each branch stops the opposite animation before playing its own, so the two never run at
        // once.
        if (mIsUnfold)
        {
            //折叠开始事件，回到主城
            Single<EventManager>.Instance.SendEvent<int>("CULTIVATE_EVENT", 1);
            //展开时播放回收动画
            mUnfoldAnim.Stop();
            mFoldAnim.Play();
            //折叠Tab
            Single<EventManager>.Instance.SendEvent<bool>("FoldMenuClose", true);
        }
        else
        {
          
            mFoldAnim.Stop();
            mUnfoldAnim.Play();
            Single<EventManager>.Instance.SendEvent<bool>("FoldMenuClose", false);
        }

        // The flag flips after the animations start, so the branch above read the state before the
        // toggle.
        mIsUnfold = !mIsUnfold;

        UpdateClickCount();
    }

    /// <summary>
    /// 折叠展开按钮点击计数，打开版权页
    /// </summary>
    private void UpdateClickCount()
    {
        // A press more than Interval seconds after the last one resets the streak; with 0.5 and a
        // limit of 50, it takes 51 presses, each within 0.5 s of the one before, to open the page.
        if (Time.time - LastClickTime > Interval)
        {
            mClickCount = 0;
        }
        else
        {
            mClickCount++;
            //show license
            if (mClickCount >= mShowLicenseCount)
            {
                Single<UIHandler>.Instance.ShowPage("CopyrightPage&版权说明&Created by Example Studio\r\n示例网络科技有限公司\r\n                    \r\n救世之心\r\n研发人员名单\r\n开发者甲，开发者乙，开发者丙，开发者丁\r\n开发者戊，开发者己，开发者庚\r\n开发者辛，开发者壬\r\n开发者癸，开发者子\r\n开发者丑，开发者寅，开发者卯\r\n开发者辰，开发者巳\r\n\r\n2016.1.1");
                mClickCount = 0;
            }
        }                     
        // The time is recorded on every press, including presses that reset the streak.
        LastClickTime = Time.time;
    }

    /// <summary>
    /// Removal mirrors Awake so that the shared EventManager keeps no handlers of a destroyed menu.
    /// </summary>
    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("TabMenuRefresh", Refresh);
        Single<EventManager>.Instance.RemoveListener("ItemInfoChanged", Refresh);
        Single<EventManager>.Instance.RemoveListener("UserInfoChanged", Refresh);
        Single<EventManager>.Instance.RemoveListener("SystemNewOpenAnim", SystemNewOpenAnim);
        Single<EventManager>.Instance.RemoveListener<int>("SystemNewOpen", SystemNewOpen);
    }
}
