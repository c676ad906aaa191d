/*
 * Lets the player pick a head frame. RefreshView builds one HeadFrameSelectModel per static
 * head-frame entry, sorts them and gives them to a pooled list whose template row is wired to
 * OnClick. Clicking an unlocked frame sends a network request, and the response stores the
 * returned skin list and goes back to the previous page. A locked frame shows its tip instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

public static class HeadFrameHelper
{
    public static int AchieveId(this JDHeadFrame headFrameInfo)
    {
        // Packs achievement and id into one key; for example achieve 3 and id 25 give 3025.
        return headFrameInfo.achieve * 1000 + headFrameInfo.id;
    }
}

public class HeadFramePage : View
{
    [UIComponent(name = "HeadFramePoolList")]
    protected UIPoolList mHeadFramePoolList;
    [UIComponent(name = "HeadFrameSelectUnit")]
    protected GameObject mHeadFrameSeletUnit;
    [UIComponent(name = "CloseButton")]
    protected GameObject mCloseButton;

    private List<HeadFrameSelectModel> mModelList = new List<HeadFrameSelectModel>();
    public override bool FullScreen
    {
        get { return false; }
    }
    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject,this);
        // The template row gets the click callback and is then hidden.
        HeadFrameSelectUnit unit=NGUITools.AddMissingComponent<HeadFrameSelectUnit>(mHeadFrameSeletUnit);
        EventDelegate.Set(unit.m_onClick,new EventDelegate.Callback(OnClick));
        mHeadFrameSeletUnit.SetActive(false);
        UIEventListener.Get(mCloseButton).onClick=OnClose;
    }
    public override void RefreshView()
    {
        StaticDatar.G.m_HeadFrame_list.ConvertToList(ref mModelList, HeadFrameConverter);
        mModelList.Sort(SortMethod);
        mHeadFramePoolList.Initialize(mModelList);
    }
    int SortMethod(HeadFrameSelectModel e1,HeadFrameSelectModel e2)
    {
        int result;
        // Unlocked frames come first, and ties sort by ascending Id; for example, unlocked ids 5
        // and 2 come out as 2, 5, ahead of every locked frame.
        if(e1.IsEnable!=e2.IsEnable)
        {
            result=e1.IsEnable?-1:1;
        }
        else
            //按照id从小到大排序
            result=e1.Id-e2.Id;
        return result;
    }
    void HeadFrameConverter(JDHeadFrame data, HeadFrameSelectModel target)
    {
        long count = Single<AchievementData>.Instance.GetNumByAchieveType(data.achieve, data.key);
        // Frame id 0 counts as unlocked without any achievement check.
        bool state = data.id == 0 || Single<AchievementData>.Instance.CheckComplete(data.tar, data.achieve, data.key);
        target.IsEnable = state;

        //是否已经激活
        if((GameInfo.UserInfo.skin!=null && GameInfo.UserInfo.skin.Count>0))
        {
            target.IsSelect = GameInfo.UserInfo.skin[0] == data.id;
        }
        else
        {
            target.IsSelect =  data.id == 0;
        }

        target.Frame = data.icon;
        target.Id = data.id;
        target.Name = data.name;
    }
    void OnClick()
    {
        // s_current is the row that raised the click, cast to this row type to read its model.
        HeadFrameSelectUnit unit= UIPoolListNode.s_current as HeadFrameSelectUnit;
        if (unit.Data.IsEnable)
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", unit.Data.Id.ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_HEAD_FRAME, arg, OnResponse);
        }
        else
        {
            // A locked frame looks up its static entry by Id, and a null tip becomes an empty
            // message.
            var info = StaticDatar.G.m_HeadFrame_dic [unit.Data.Id];
            Single<UIHandler>.Instance.ShowPopView(info.tips??string.Empty);
        }
    }
    void OnResponse(uint id, object msg)
    {
        IntListMsg intlist = msg as IntListMsg;
        // The server's list replaces the local skin list, so the next refresh marks the new
        // choice.
        GameInfo.UserInfo.skin=intlist.data;
        GameCore.GameInfo.SyncUserDataAndGetResult(intlist.cache);
        Single<UIHandler>.Instance.ShowLastPage();
    }
    void OnClose(GameObject go)
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
