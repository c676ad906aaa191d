/*
 * Shows the club's member list in a scroll view. RefreshView sets the list state to 3 and asks the
 * server for page 1 sized to MaxMemberCount, so one request can return the whole roster. The reply
 * is stored in UnionInfo.members and is sorted only in state 3; Refresh then copies it into the
 * scroll helper. SwitchTab changes the shared curState, which UnionMemberNode reads to pick each
 * row's tip text, and redraws without a new request or sort.
 */
using System;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class UnionMemPage : View
{
    public UIScrollBar scrollBar;
    public ScrollViewHelper scrollHelper;

    public UnionMemPage() : base() { }

    public void ClosePage()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override bool FullScreen => false;

    public void Awake()
    {
    }

	public void SwitchTab(int index)
	{
		Single<UnionInfo>.Instance.curState = index;
		// Redraws from the members already stored, so rows pick up the new curState without a
		// server call.
		Refresh();
	}

    /// 	  
    /// 此函数在上一个面板将被覆盖时调用,在面板打开时最后一个调用,用于需要每次显示更新数据的面板	  
    /// 需和HideView 配对使用	  
    /// 	  
    public override void RefreshView()
    {
		Single<UnionInfo>.Instance.curState = 3;
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("id", GameInfo.UserInfo.club.id);
		arg.AddParam("page", 1);
		arg.AddParam("size", Single<UnionInfo>.Instance.MaxMemberCount);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, arg, get_member_list);
    }

    #region 数据刷新
    /// 	  
    /// 刷新页面数据	  
    /// 	  
    private void Refresh()
    {
        int count = 0;
        scrollHelper.Data.Clear();
        if (Single<UnionInfo>.Instance.members != null)
        {
            for (int i = 0; i < Single<UnionInfo>.Instance.members.Count; i++)
            {
                scrollHelper.Data.Add(Single<UnionInfo>.Instance.members[i]);
            }
        }
        // When the page is flagged pop, the scroll position is kept; otherwise the list starts
        // from the first row.
        if (Single<UIHandler>.Instance.GetPageInfo("UnionMemPage").pop)
        {
            scrollHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        }
        else
        {
            scrollHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
        }
    }
    #endregion

    #region 列表排序算法
    /// 	  
    /// 对列表进行排序操作	  
    /// 	  
    int SortByAttackPoint(NetworkFrame.UnionMember _l, NetworkFrame.UnionMember _r)
    {
        // Ordering: the local player first, then online before offline, then higher club level,
        // then higher ap, then _id by string.Compare; e.g. two online level-0 members with ap 500
        // and 300 sort 500 first.
        if (_l._id == (string)GameInfo.UID && _r._id != (string)GameInfo.UID)
        {
            return -1;
        }
        else if (_l._id != (string)GameInfo.UID && _r._id == (string)GameInfo.UID)
        {
            return 1;
        }
        else
            if (_l.isOnLine && !_r.isOnLine)
            {
                return -1;
            }
            else if (!_l.isOnLine && _r.isOnLine)
            {
                return 1;
            }
            else if (_l.club.level > _r.club.level)
            {
                return -1;
            }
            else if (_l.club.level < _r.club.level)
            {
                return 1;
            }
            else if (_l.ap > _r.ap)
            {
                return -1;
            }
            else if (_l.ap < _r.ap)
            {
                return 1;
            }
            else
                return string.Compare(_l._id, _r._id);
    }

    private void get_member_list(uint id, object msg)
    {
		UnionMemberMsg mm = msg as UnionMemberMsg;
		// The stored list is replaced by the reply's rows before any sorting.
		Single<UnionInfo>.Instance.members = mm.data.rows;
		switch (Single<UnionInfo>.Instance.curState)
		{
			case 0:              
				break;
			case 1:
                break;
			case 2:
                break;
			case 3:
				{
					// Only state 3, the state RefreshView always sets, sorts the list.
					Single<UnionInfo>.Instance.members.Sort(SortByAttackPoint);
				}
				break;

		}
		Refresh();
    }
    #endregion
}
