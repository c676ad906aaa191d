/*
 * Tab bar driven by a list of TabMenuNodeModel. Initalize stores the list, hands it to the
 * SelectableContainer taken from the grid and redraws. RefreshView rebuilds the grid and sizes the
 * backgrounds and Offset to the grid's width, and it reruns on three EventManager events that are
 * registered in Awake and removed in OnDestroy. For half a second after each Initalize, Update
 * keeps the input Blocker set when a tab belongs to a newly opened system. It then either plays
 * every node's animation and waits 3 seconds, or ends at once, and in both cases signals the guide
 * with EndAni.
 */
using GameCore;
using System.Collections;
using UnityEngine;

public class TabMenu : View {
	#region UI组件列表
	/// <summary>
	/// UI组件列表
	/// </summary>
    [UIComponent("Offset", UIComponentAttribute.E_KeyType.Name)]
    public Transform Offset;

    [UIComponent("BgSprite1", UIComponentAttribute.E_KeyType.Name)]
    private UISprite mBgSprite1;

    [UIComponent("BgSprite2", UIComponentAttribute.E_KeyType.Name)]
    private UISprite mBgSprite2;


    [UIComponent("MenuContainer", UIComponentAttribute.E_KeyType.Name)]
    private UINodeList mGridList;

    public SelectableContainer Selector;
    #endregion

    #region 数据
    private IList mDataArray;
    #endregion
    

    #region 方法

    public void Initalize(IList dataArray) {
        mDataArray = dataArray;
        Selector.SelecableList = dataArray;
        RefreshView();

        // 新功能开启动画
        openNewSystem = false;
        t = 0;
        // Every element must be a TabMenuNodeModel or the foreach cast throws. A single openid
        // found in the guide's openAnimid is enough to turn on the open animation.
        foreach (TabMenuNodeModel node in mDataArray)
        {
            if (Single<GuideCenter>.Instance.openAnimid.Contains(node.openid))
            {
                openNewSystem = true;
                break;
            }
        }
    }
    /// <summary>
    /// t starts at 0, so the half-second sequence in Update also runs once before any Initalize,
    /// with openNewSystem false.
    /// </summary>
    private float t = 0;
    bool openNewSystem = false;
    void Update()
    {
        if (t < 0.5f) {
            t += Time.deltaTime;
            Blocker.Instance.Block = openNewSystem;
            if (t >= 0.5f) {
                if (!openNewSystem)
                {
                    Blocker.Instance.Block = false;
                    Single<GuideCenter>.Instance.CheckPoint("EndAni");
                }
                else
                {
                    // 在所有TabMenuNode上播放动画(只有首次开启的才会播放)
                    foreach (var node in mGridList.ViewList)
                    {
                        (node as TabMenuNode).PlayAnim();
                    }
                    Single<TimerMgr>.Instance.Wait(3f, () =>
                    {
                        Single<GuideCenter>.Instance.CheckPoint("EndAni");
                        Blocker.Instance.Block = false;
                    });
                }

            }
        }


    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // This overwrites whatever was assigned to the public Selector field with the container on
        // the grid's own GameObject.
        Selector = mGridList.gameObject.GetComponent<SelectableContainer>();

        // 重新更新
        Single<EventManager>.Instance.AddListener("TabMenuRefresh", RefreshView);
        Single<EventManager>.Instance.AddListener("ItemInfoChanged", RefreshView);
        Single<EventManager>.Instance.AddListener("UserInfoChanged", RefreshView);
    }
    /// <summary>
    /// 从View中继承下来的方法，View在加载时会自动调用RefreshView
    /// </summary>
    public override void RefreshView()
    {
        base.RefreshView();
        mGridList.Initialize(mDataArray);

        // 刷新背景宽度
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(mGridList.transform);
        if (mBgSprite1 != null)
        {
            mBgSprite1.width = Mathf.FloorToInt(b.size.x / 2) + 20;
        }
        if (mBgSprite2 != null)
        {
            mBgSprite2.width = Mathf.FloorToInt(b.size.x / 2) + 20;
        }

        // 刷新位置
        Offset.localPosition = new Vector3(-1 * (Mathf.FloorToInt(b.size.x / 2) + 40), Offset.localPosition.y, Offset.localPosition.z);
    }


    void OnDisable()
    {
        Blocker.Instance.Block = false;
        //隐藏物件
        MonoSingle<UIScene>.Instance.HideAllNPC();
    }

    void OnDestroy()
    {
        // 去掉更新监听
        Single<EventManager>.Instance.RemoveListener("TabMenuRefresh", RefreshView);
        Single<EventManager>.Instance.RemoveListener("ItemInfoChanged", RefreshView);
        Single<EventManager>.Instance.RemoveListener("UserInfoChanged", RefreshView);
    }
    #endregion
}
