/*
 * Shows the daily world-tree reward for the player's current star count, a scrolling list of star
 * ranges with their rewards, and a claim button. RefreshView fills everything: it looks up the day
 * box for the star count and grays its items once claimed. It then rebuilds the range list from
 * the config list through AllRewardFilter and AllRewardConverter, which share mStarBegin,
 * mEndBegin and mAimIndex across calls. Claiming sends the daily request, and the reply is pushed
 * into user data.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;
using System.Collections.Generic;
using System;

public class WorldTreeRewardPage : View
{
    [UIComponent("StarCountLabel")]
    UILabel mStarCountLabel;
    [UIComponent("TipsButton")]
    UIButton mTipsButton;
    [UIComponent("GetButton")]
    BtnView mGetButton;
    BtnModel mGetButtonModel = new BtnModel();
    [UIComponent("RewardPoolList")]
    UIPoolList mRewardPoolList;
    List<ItemModel> mRewardItemList = new List<ItemModel>();
    [UIComponent("AllRewardPoolList")]
    UIPoolList mAllRewardPoolList;
    List<WorldTreeStarRewardModel> mAllRewardList = new List<WorldTreeStarRewardModel>();
    /// <summary>
    /// First id of the range being built; RefreshView seeds it with the first config id, and
    /// AllRewardFilter moves it when the items change.
    /// </summary>
    int mStarBegin = 0;
    /// <summary>
    /// Last id of the range being built, set by AllRewardFilter at a range boundary or on the last
    /// config entry.
    /// </summary>
    int mEndBegin = 0;
    /// <summary>
    /// Row index of the range holding the player's star count, counted up from -1 by
    /// AllRewardConverter.
    /// </summary>
    int mAimIndex;

    [UIComponent("RewardItemUnit")]
    GameObject mRewardItemUnitObj;
    [UIComponent("StarRewardUnit")]
    GameObject mStarRewardUnitObj;
    [UIComponent("EmptyLabel")]
    GameObject mEmptyLabelObj;

    public override bool FullScreen { get { return false; } }

    int mStarCount;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mRewardItemUnitObj.AddComponent<ScaleItemView>().ItemUnit.ShowSourcesBtn = true;
        mRewardItemUnitObj.SetActive(false);
        mStarRewardUnitObj.AddComponent<WorldTreeStarRewardUnit>();
        mStarRewardUnitObj.SetActive(false);
        mGetButtonModel.LabelMsg = Localization.Get("WorldTreeRewardGetBtn");
        mGetButtonModel.EventHandler =new EventDelegate(OnGet);

        EventDelegate.Set(mTipsButton.onClick, OnGuide);
    }

    public override void RefreshView()
    {
        mStarCount = WorldTreeHelper.StarCount;
        // A star count with no config entry gets an empty item list, which later disables the
        // button and shows the empty label.
        var starRewardInfo = StaticDatar.G.m_wtreeDayBox_dic.ContainsKey(mStarCount) ? StaticDatar.G.m_wtreeDayBox_dic[mStarCount] : new JDwtreeDayBox { item = new List<ItemGroupInfo>() };
        mStarCountLabel.text = mStarCount.ToString();

        mRewardItemList = BasicHelper.UnfoldItemModelList(starRewardInfo.item, true);
        for (int i = 0; i < mRewardItemList.Count; i++)
        {
            mRewardItemList[i].IsGray = WorldTreeHelper.IsDailyRewardGot;
        }
        mRewardPoolList.Initialize(mRewardItemList, UIPoolList.E_ScrollOption.ResetToZero);

        mAimIndex = -1;
        mStarBegin = StaticDatar.G.m_wtreeDayBox_list.Count > 0 ? StaticDatar.G.m_wtreeDayBox_list[0].id : 0;
        StaticDatar.G.m_wtreeDayBox_list.ConvertToListWithIndex(ref mAllRewardList, AllRewardConverter, AllRewardFilter);
        mAllRewardPoolList.Initialize(mAllRewardList, UIPoolList.E_ScrollOption.ResetToZero);
        // Each converted range starting at or below the star count adds one, so ranges 1 - 3 and 4
        // - 5 with 4 stars give 1, the second row; with no such range it stays -1 and is clamped
        // to 0.
        mAllRewardPoolList.AimItem(Mathf.Max(0, mAimIndex));

        mGetButtonModel.LabelMsg = WorldTreeHelper.IsDailyRewardGot ? Localization.Get("WorldTreeRewardGotBtn") : Localization.Get("WorldTreeRewardGetBtn");
        // Enabled only when today's reward is unclaimed and the current star count has items to
        // give.
        mGetButtonModel.IsEnabled = !WorldTreeHelper.IsDailyRewardGot && starRewardInfo.item.Count > 0;
        mGetButton.Initialize(mGetButtonModel);

        mEmptyLabelObj.SetActive(starRewardInfo.item.Count == 0);
    }

    void AllRewardConverter(JDwtreeDayBox data, WorldTreeStarRewardModel target, int index)
    {
        // Reads the bounds AllRewardFilter has just written, so it relies on the filter being
        // called for an entry before that entry is converted.
        target.ShowBg = (mStarBegin <= mStarCount && mStarCount <= mEndBegin);
        if (mStarBegin <= mStarCount)
        {
            mAimIndex++;
        }
        target.StarCount = string.Format("{0} - {1}", mStarBegin, mEndBegin);
        target.RewardList = BasicHelper.UnfoldItemModelList(data.item, true);
    }

    /// <summary>
    /// Splits the config list into runs of neighbouring entries with equal items, returning false
    /// only at the last entry of a run or of the list, where both bounds are known. E.g. ids 1,2,3
    /// share items and 4,5 share others: id 3 sets mEndBegin to 3, id 4 moves mStarBegin to 4, id 5
    /// sets mEndBegin to 5, so ids 3 and 5 return false with ranges 1 - 3 and 4 - 5.
    /// </summary>
    bool AllRewardFilter(JDwtreeDayBox data, int index)
    {
        JDwtreeDayBox mLastData = index <= 0 ? null : StaticDatar.G.m_wtreeDayBox_list[index - 1];
        bool result = true;
        if (mLastData != null)
        {
            result = ItemGroupCompare(data.item, mLastData.item);
            if (!result)
            {
                mStarBegin = data.id;
            }
        }
        JDwtreeDayBox mNextData = index >= StaticDatar.G.m_wtreeDayBox_list.Count - 1 ? null : StaticDatar.G.m_wtreeDayBox_list[index + 1];
        bool result2 = true;
        if (mNextData != null)
        {
            result2 = ItemGroupCompare(data.item, mNextData.item);
            if (!result2)
            {
                mEndBegin = data.id;
            }
        }
        else
        {
            result2 = false;
            mEndBegin = data.id;
        }

        return result2;
    }

    /// <summary>
    /// Groups count as equal when their counts match and every entry of the first has an entry in
    /// the second with the same key, num and val; two empty groups match.
    /// </summary>
    bool ItemGroupCompare(List<ItemGroupInfo> i1, List<ItemGroupInfo> i2)
    {
        bool result = i1.Count == i2.Count;
        for (int i = 0; i < i1.Count; i++)
        {
            var item = i1[i];
            bool sameItem = false;
            for (int j = 0; j < i2.Count; j++)
            {
                var itemNext = i2[j];
                if (item.key == itemNext.key && item.num == itemNext.num && item.val == itemNext.val)
                {
                    sameItem = true;
                }
            }
            if (!sameItem)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    void OnGet()
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORLD_TREE_DAILY, arg, OnGot);
    }

    void OnGot(uint id, object msg)
    {
        var respond = msg as NetMsg;
        GameInfo.SyncUserDataAndShow(respond.cache, true, string.Empty);
    }

    void OnGuide()
    {
        GuidePage.ShowGuide(32);
    }
}
