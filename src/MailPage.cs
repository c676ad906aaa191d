/*
 * Mail list page. RefreshView either asks the server for the list or, when the page info's pop
 * flag is set, rebuilds from the rows already cached in MailPageData. RefreshList sorts those
 * rows, converts them to MailNodeModels, drops removed or nearly expired ones and feeds the pool
 * list. Clicking a row requests its details and opens MailInfoPage, whose "RemoveMail" and
 * "ReceiveMail" events come back here to update the cached states. Get-all and delete-all first
 * check the local list, then call the server and refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class MailPage : View
{
    public override bool FullScreen
    {
        get { return false; }
    }

    [UIComponentAttribute("CloseButton", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mCloseBtn;
    [UIComponentAttribute("GetAllButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mGetAllBtn;
    [UIComponentAttribute("DeleteAllButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mDeleteAllBtn;
    [UIComponentAttribute("Panel", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mPoolList;
    [UIComponentAttribute("MailNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mMailNodeObject;    
    [UIComponentAttribute("CountLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mCountLabel;
    [UIComponentAttribute("tip", UIComponentAttribute.E_KeyType.Name, true)]
    UILabel mTip;

    BtnModel mGetAllBtnModel;
    UIProgressBar mScrollBar;
    UIScrollView mScrollView;

    List<MailNodeModel> mMailNodeModelList = new List<MailNodeModel>();

	private void Awake()
	{
        UIComponentAttribute.InitComponents(gameObject,this);

	    // The row template gets its MailNodeView and click handler before it is hidden, so pooled
	    // copies of it inherit both.
	    var mailNodeView = mMailNodeObject.AddComponent<MailNodeView>();
        EventDelegate.Set(mailNodeView.m_onClick, OnMailInfo);
        mailNodeView.gameObject.SetActive(false);

        mGetAllBtnModel = new BtnModel();
        mGetAllBtnModel.LabelMsg = Localization.Get("MailGetAll");
        mGetAllBtnModel.EventHandler = new EventDelegate(OnGetAllAttachment);

        mGetAllBtn.Initialize(mGetAllBtnModel);

	    // The field is reused for the delete-all model, while the get-all button keeps the first
	    // instance it was given.
	    mGetAllBtnModel = new BtnModel();
	    mGetAllBtnModel.LabelMsg = Localization.Get(4448);
	    mGetAllBtnModel.EventHandler = new EventDelegate(OnDeleteAllMail);
        mDeleteAllBtn.Initialize(mGetAllBtnModel);

        mScrollView = mPoolList.GetComponent<UIScrollView>();
        mScrollBar = mScrollView.verticalScrollBar;

        EventDelegate.Set(mCloseBtn.onClick, () =>
        {
            Single<UIHandler>.Instance.ShowLastPage();
        });

        // Both listeners are removed in OnDestroy.
        Single<EventManager>.Instance.AddListener<string>("RemoveMail", OnRemoveMail);
        Single<EventManager>.Instance.AddListener<string>("ReceiveMail", OnReceiveMail);
        mTip.enabled = false;
	    
	}

    /// <summary>
    /// Sends "!" on "TAG_MailPage" as soon as one cached row has state 0 and more than an hour left
    /// before recycling. Otherwise it sends an empty string, which also covers the cases where
    /// showNotification is off or there are no rows.
    /// </summary>
    public static void ShowNotification()
    {
        if (Single<MailPageData>.Instance.rows.Count > 0 && Single<MailPageData>.Instance.showNotification)
        {
            foreach (MailRowData mailData in Single<MailPageData>.Instance.rows)
            {
                DateTime time = Single<ServerTime>.Instance.ConvertFromTimestamp(mailData.time);

                DateTime sendTime = Single<ServerTime>.Instance.FromMillSecond(mailData.time);
                DateTime recycleTime = sendTime.AddDays(int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("MailRemainDays").val));

                TimeSpan ts = recycleTime - ServerTime.Now;
                // Less than one hour left counts as expired, the same rule the list converter
                // uses.
                bool isOutOfDate = ts.TotalHours < 1;

                if (!isOutOfDate && mailData.GetState() == 0 )
                {
                    Single<EventManager>.Instance.SendEvent("TAG_MailPage", "!");
                    return;
                }
            }
        }

        Single<EventManager>.Instance.SendEvent("TAG_MailPage", string.Empty);
    }

    void OnDisable()
    {
        // Closing the page turns off later notification checks.
        Single<MailPageData>.Instance.showNotification = false;
    }

    /// <summary>
    /// Sort order is lower state first, then newer time first, then id. For example, states 0 and 2
    /// put the 0 first; equal states with times 200 and 100 put 200 first.
    /// </summary>
    private int compare(MailRowData _l, MailRowData _r)
    {
        if (_l.GetState() > _r.GetState())
        {
            return 1;
        }else if(_l.GetState() < _r.GetState())
        {
            return -1;
        }
        else
        {            
            if (_l.time > _r.time)
            {
                return -1;
            }
            else if (_l.time < _r.time)
            {
                return 1;
            }
            else
            {
                return string.Compare(_l._id, _r._id);
            }
        }
    }

    public override void RefreshView()
    {
        // pop is set by OnRemoveMail so that a local removal redraws from the cache without a new
        // request.
        if(Single<UIHandler>.Instance.GetPageInfo("MailPage").pop)
        {
            RefreshList();
        }
        else
        {
            NetworkArgument arg = new NetworkArgument();
            arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("uid", GameInfo.UID);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_MAIL_LIST, arg, OnMailListResponse);
        }        
    }

    void RefreshList()
    {
        mMailNodeModelList.Clear();

        List<MailNodeModel> serverMailList = new List<MailNodeModel>();
        // The cached rows are sorted in place, so the converted models come out in display order.
        Single<MailPageData>.Instance.rows.Sort(compare);

        Single<MailPageData>.Instance.rows.ConvertToList<MailRowData, MailNodeModel>(ref serverMailList,
            MailNodeModelConvertor);

        // The list was just cleared, so the union is the converted models in order, minus any that
        // compare equal.
        mMailNodeModelList = mMailNodeModelList.Union(serverMailList).ToList();

        // The loop walks backward so RemoveAt does not shift items not yet visited. Rows with
        // state above 8 (OnRemoveMail sets 9) or rows that are out of date are dropped.
        for (int i = mMailNodeModelList.Count - 1; i >= 0; i-- )
        {
            if (mMailNodeModelList[i].stat > 8 || mMailNodeModelList[i].isOutDate)
            {
                mMailNodeModelList.RemoveAt(i);
            }
            else
            {
                continue;
            }
        }
        
        // An empty list shows the tip and disables both bulk buttons. The count label shows what
        // remains after filtering.
        mTip.enabled = (mMailNodeModelList.Count == 0);
        
        mGetAllBtn.Button.SetBtnState(mMailNodeModelList.Count > 0);
        mDeleteAllBtn.Button.SetBtnState(mMailNodeModelList.Count > 0);
        mCountLabel.text = mMailNodeModelList.Count.ToString();
        // A fresh load scrolls to the top, while a rebuild after a removal keeps the scroll
        // position.
        if(!Single<UIHandler>.Instance.GetPageInfo("MailPage").pop)
        {
            mPoolList.Initialize(mMailNodeModelList, UIPoolList.E_ScrollOption.ResetToZero);
        }
        else
        {
            mPoolList.Initialize(mMailNodeModelList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        }
        
        // Reset so the next RefreshView goes to the server unless another removal sets it again.
        Single<UIHandler>.Instance.GetPageInfo("MailPage").pop = false;
    }

    void OnEnable()
    {
        Single<UIHandler>.Instance.GetPageInfo("MailPage").pop = false;
    }

    void OnMailListResponse(uint id, object msg)
    {       
        MailMsg mailMsg = msg as MailMsg;
        // The cached rows are replaced, not merged, and a null rows list leaves the cache empty.
        Single<MailPageData>.Instance.rows.Clear();
        if(mailMsg.data.rows != null)
        {
            Single<MailPageData>.Instance.rows.AddRange(mailMsg.data.rows);
        }
        RefreshList();
    }

    private void MailNodeModelConvertor(MailRowData data, MailNodeModel target)
    {
        target.MailId = data._id;
        target.stat = data.GetState();
        target.HaveAttachment = data.attr != null && data.attr.Count > 0;
        target.MailName = data.title;
        target.uid = data.uid;
        target.fid = data.fid;
        target.SenderName = GetSenderName(data.fname);
        DateTime time = Single<ServerTime>.Instance.ConvertFromTimestamp(data.time);

        // The date parts are not zero padded, so month 3 and day 7 give "-3-7" after the year.
        target.SendDate = string.Format("{0}-{1}-{2}", time.Year, time.Month, time.Day);

        // The recycle time is the send time plus MailRemainDays days, and less than an hour left
        // marks the model out of date.
        DateTime sendTime = Single<ServerTime>.Instance.FromMillSecond(data.time);
        DateTime recycleTime = sendTime.AddDays(int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("MailRemainDays").val));
        
        target.RemainTime = Utility.GetRemainTime(recycleTime);

        TimeSpan ts = recycleTime - ServerTime.Now;
        target.isOutDate = ts.TotalHours < 1;
    }

    public static string GetSenderName(string senderName)
    {
        // A null or empty sender falls back to the localized system mail name.
        return !string.IsNullOrEmpty(senderName) ? senderName : Localization.Get("SystemMail");
    }

    void OnMailInfo()
    {
        // s_current is the pooled node that raised the click, which supplies the mail id to
        // request.
        MailNodeView nodeView = UIPoolListNode.s_current as MailNodeView;
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", nodeView.Data.MailId);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_MAIL_INFO, arg, OnMailInfoResponse);
    }

    void OnMailInfoResponse(uint id, object msg)
    {       
        var MailInfoMsg = msg as MailInfoMsg;
        // For mails saved on the client, the state is set here: 1 if the mail has attachments, 2
        // if not. Other mails take the server's stat.
        if (MailInfoMsg.data.savLoacal)
        {
            if (MailInfoMsg.data.attr != null && MailInfoMsg.data.attr.Count > 0)
            {
                Single<MailPageData>.Instance.SetMailState(MailInfoMsg.data._id, 1);
            }
            else
            {
                Single<MailPageData>.Instance.SetMailState(MailInfoMsg.data._id, 2);
            }
        }
        else
        {
            Single<MailPageData>.Instance.SetMailState(MailInfoMsg.data._id, MailInfoMsg.data.stat);
        }
        

        // The data reaches MailInfoPage through SetInfo once the page object is available in the
        // callback.
        Single<UIHandler>.Instance.ShowPage("MailInfoPage", (go) =>
        {
            var mailInfoPage = go.GetComponent<MailInfoPage>();
            mailInfoPage.SetInfo(MailInfoMsg.data);
        });        
    }

    public void OnReceiveMail(string id)
    {
        // Only the cache changes here; the list shows it on its next refresh.
        Single<MailPageData>.Instance.SetMailState(id, 2);
    }

    void OnDeleteAllMail()
    {
        // Delete-all needs at least one mail with state 2 or more; otherwise a message pops up and
        // nothing is sent.
        bool getCheck = false;

        for (int i = mMailNodeModelList.Count - 1; i >= 0; i-- )
        {
            if (mMailNodeModelList[i].stat >= 2)
            {
                getCheck = true;
                break;
            }
        }
        
        if(getCheck)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, 4456, (s) =>
            {
                if (s.Equals("confirm"))
                {
                    NetworkArgument arg = new NetworkArgument();
                    arg.AddParam("$id", GameInfo.Cookie);
                    // Passing "all" as the id deletes everything in a single request.
                    arg.AddParam("id", "all");
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_MAIL_DELETE, arg, OnDelAllResponse);
                }
            });
        }
        else
        {
            Single<UIHandler>.Instance.ShowPopView(4582);
        }
        
    }
    void OnGetAllAttachment()
    {
        // Get-all needs at least one mail that has attachments and a state below 2.
        bool getCheck = false;

        for (int i = mMailNodeModelList.Count - 1; i >= 0; i--)
        {
            if (mMailNodeModelList[i].HaveAttachment && mMailNodeModelList[i].stat < 2)
            {
                getCheck = true;
                break;
            }
        }

        if(getCheck)
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_MAIL_GET_ALL, arg, OnGetAllResponse);
        }
        else
        {
            Single<UIHandler>.Instance.ShowPopView(4581);
        }
        
    }

    void OnDelAllResponse(uint id, object msg)
    {
        // The cache is cleared and pop is reset, so RefreshView requests a new list.
        Single<MailPageData>.Instance.RemoveAll();
        Single<UIHandler>.Instance.GetPageInfo("MailPage").pop = false;
        RefreshView();
    }
    
    void OnGetAllResponse(uint id, object msg)
    {
        StringListMsg tMsg = msg as StringListMsg;
        // Marks the cached rows as received, applies the reply's user data cache and then
        // refreshes.
        Single<MailPageData>.Instance.ReceiveAll();
        GameInfo.SyncUserDataAndShow(tMsg.cache,true,string.Empty);
        RefreshView();        
    }

    void OnRemoveMail(string mailId)
    {
        // State 9 is above RefreshList's cutoff of 8, so the row is left out of the rebuilt list.
        Single<MailPageData>.Instance.SetMailState(mailId, 9);
        Single<UIHandler>.Instance.GetPageInfo("MailPage").pop = true;
        RefreshView();
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<string>("RemoveMail", OnRemoveMail);
        Single<EventManager>.Instance.RemoveListener<string>("ReceiveMail", OnReceiveMail);
    }

}
