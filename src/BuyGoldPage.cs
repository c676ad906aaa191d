/*
 * Gold purchase dialog that shows the next price and the gold it gives, purchases left under the
 * tier cap, and a bonus multiplier tip. It can buy one (after a confirmation) or up to ten at
 * once. Every successful reply appends the returned items to a scrolling history and slides the
 * tweens forward the first time. It then syncs user data and refreshes the labels. The history
 * data is cleared on enable and the tweens are reset on both enable and disable, so each opening
 * starts with the history panel hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class BuyGoldPage : View
{
    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Bound by name in Awake through InitComponents; ShowLastPage passes it to CheckBack.
    /// </summary>
    [UIComponentAttribute("4DecoraterFrameUnit", UIComponentAttribute.E_KeyType.Name)]
    private GameObject bgObj;

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public GameObject countInfo;
    public UILabel diamondLbl;
    public UILabel goldLbl;
    public UILabel countLbl;
    public GameObject vipInfo;

    public TweenPosition tween;
    public Transform grid;
    public UIScrollBar bar;
    public TweenPosition tween_main;

    public UIPanel panel;
    private List<BuyItem> BuyItems = new List<BuyItem>();
    public ScrollViewHelper scrollHelper;
    public UILabel tip;
    public UILabel vipLbl;
    public UIButton btn;

    void OnEnable()
    {
        // Each opening starts with both tweens at their origin and an empty history, so the
        // history only slides out after the first purchase of this opening.
        tween.ResetToOriginer();
        tween_main.ResetToOriginer();
        scrollHelper.Data.Clear();
        scrollHelper.Init();
    }

    void OnDisable()
    {
        tween.ResetToOriginer();
        tween_main.ResetToOriginer();
        BuyItems.Clear();
    }

    public override void RefreshView()
    {
        // Same clamped price-row lookup as the buy methods: once purchases pass the table's end,
        // the last row's price and gold are used.
        int index = Mathf.Min(GameInfo.UserInfo.record.buygold, StaticDatar.GetSingle().m_marketMoney_list.Count - 1);
        int cost = StaticDatar.GetSingle().m_marketMoney_list[index].gold[0];
        diamondLbl.text = cost.ToString();
        goldLbl.text = StaticDatar.GetSingle().m_marketMoney_list[index].gold[1].ToString();
        int max = StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).gold;
        if (GameInfo.UserInfo.record.buygold < max)
        {
            countInfo.SetActive(true);
            countLbl.text = (max - GameInfo.UserInfo.record.buygold).ToString();
            vipInfo.SetActive(false);
            Utility.SetBtnState(btn, true, default(Color), LABELCOLOR.NORMAL);
        }
        else
        {
            countInfo.SetActive(false);
            vipInfo.SetActive(true);
            if (VipHelper.ReachTopVipLevel)
            {
                vipLbl.text = Localization.Get(4868);
                Utility.SetBtnState(btn, false, default(Color), LABELCOLOR.NORMAL);
            }
            else
            {
                vipLbl.text = Localization.Get(4185);
                Utility.SetBtnState(btn, true, default(Color), LABELCOLOR.NORMAL);
            }
        }
        // Integer division by 100, so 250 gives level 2 and a green gradient, and 99 gives 0. Case
        // 0 leaves the previous gradient colour in place.
        int level = StaticDatar.GetSingle().m_marketMoney_list[index].gold[5] / 100;
        switch (level)
        {
            case 0:
                tip.text = string.Empty;
                break;
            case 1:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_White);
                break;
            case 2:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Green);
                break;
            case 3:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Blue);
                break;
            case 4:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Purple);
                break;
            case 5:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
                break;
            default:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Red);
                break;
        }
        // The tip text is always rebuilt from the level, after the switch, whatever case ran.
        tip.text = level == 0 ? string.Empty : Localization.Get(4956, "X" + level);
        Debug.Log("tip.text" + tip.text);
        countInfo.GetComponent<UITable>().Reposition();
    }

    void RefreshBuyHistory(List<BuyItem> items)
    {
        // Tweens play forward only if they have not finished, so later purchases do not replay the
        // slide-in.
        if (!tween.isFinished)
        {
            tween.PlayForward();
        }
        if (!tween_main.isFinished)
        {
            tween_main.PlayForward();
        }
        foreach (var temp in items)
        {
            scrollHelper.Data.Add(temp);
        }
        scrollHelper.Init();
        // The helper is rebuilt with the appended items and then moved to the last entry, so the
        // newest purchase is shown.
        scrollHelper.MoveToIndex(scrollHelper.Data.Count, 2);
    }


    public void OnBuyOne()
    {
        Debug.Log("OnBuyOne");
        // At or over the tier cap only the tier-upgrade check runs, with the next tier; no request
        // is sent.
        if (GameInfo.UserInfo.record.buygold >= StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).gold)
        {
            GameInfo.CheckResource(CostResourceType.VIP, GameInfo.UserInfo.Vip + 1);
        }
        else
        {
            int index = Mathf.Min(GameInfo.UserInfo.record.buygold, StaticDatar.GetSingle().m_marketMoney_list.Count - 1);
            int cost = StaticDatar.GetSingle().m_marketMoney_list[index].gold[0];
            if (!GameInfo.CheckResource(CostResourceType.Diamond, cost))
            {
                return;
            }
            UserCheckControl.Check(Localization.Get("useDiamondBuyGold", (object)Utility.YellowColor(cost.ToString())), "BuyGoldCheck" + Utility.UIDTag, () =>
            {
                NetworkArgument arg = new NetworkArgument();
                arg.AddParam("$id", GameInfo.Cookie);
                arg.AddParam("id", "gold");
                arg.AddParam("num", 1);
                NetworkHandler.Instance.Request((uint)PacketType.BUY, arg, OnBuySucces);
            });
        }
    }

    public void OnBuyTen()
    {
        Debug.Log("OnBuyTen");
        if (GameInfo.UserInfo.record.buygold >= StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).gold)
        {
            GameInfo.CheckResource(CostResourceType.VIP, GameInfo.UserInfo.Vip + 1);
        }
        else
        {
            // Adds up the price of each upcoming purchase, up to ten or the tier cap, whichever
            // comes first, with each row index clamped to the table. Example: 3 purchases made and
            // a cap of 8 gives i = 3 to 7, five prices summed.
            int cost = 0;
            for (int i = GameInfo.UserInfo.record.buygold; i < Mathf.Min(StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).gold, (GameInfo.UserInfo.record.buygold + 10)); i++)
            {
                int max = Mathf.Min(i, StaticDatar.GetSingle().m_marketMoney_list.Count - 1);
                cost += StaticDatar.GetSingle().m_marketMoney_list[max].gold[0];
            }
            // Unlike OnBuyOne, the batch is sent right after the diamond check, with no
            // confirmation dialog.
            if (!GameInfo.CheckResource(CostResourceType.Diamond, cost))
            {
                return;
            }
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", "gold");
            arg.AddParam("num", 10);
            NetworkHandler.Instance.Request((uint)PacketType.BUY, arg, OnBuySucces);
        }
    }

    void OnBuySucces(uint id, object msg)
    {
        BuyResult result = msg as BuyResult;
        // A lone purchase with a multiplier above 1 gets a popup; batch results appear only in the
        // history.
        if (result.data.Count == 1 && result.data[0].p > 1)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get(4223, result.data[0].p), -1);
        }
        RefreshBuyHistory(result.data);
        // History is appended before the sync, and RefreshView runs last so the labels read the
        // synced purchase count.
        GameInfo.SyncUserDataAndGetResult(result.cache, false, false);
        RefreshView();
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public override void ShowLastPage()
    {
        // Back navigation closes the page only when CheckBack on the decoration frame agrees.
        if (CheckBack(bgObj))
        {
            OnClose();
        }
    }
}
