/*
 * Detail popup for one mail, filled by SetInfo and drawn in RefreshView. A mail with attachments
 * shows an item list and a receive button whose action depends on stat. Above 1, the items are
 * grayed and the button deletes the mail; otherwise the button requests the attachments from the
 * server. A mail without attachments shows only text and a delete button. Deleting and receiving
 * report back through the "RemoveMail" and "ReceiveMail" events, which MailPage handles to update
 * its cached rows; deleting also returns to the previous page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class MailInfoPage : View
{
    [UIComponentAttribute("CloseButton", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mCloseButton;

    [UIComponentAttribute("TitleLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mTitleLabel;

    [UIComponentAttribute("SenderLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mSenderLabel;

    [UIComponentAttribute("ContentLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mContentLabel;

    [UIComponentAttribute("RecycleDateLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mRecycleTimeLabel;

    [UIComponentAttribute("ScaleItemUnit", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mScaleItemUnitObject;

    [UIComponentAttribute("OnlyTextContent", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mOnlyTextContent;

    [UIComponentAttribute("TextAttachmentContent", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mTextAttachmentContent;

    [UIComponentAttribute("ScrollView", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mAttachmentPoolList;

    [UIComponentAttribute("DelButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mDelBtn;

    [UIComponentAttribute("ReceiveButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mReceiveButton;

    [UIComponentAttribute("MailTip", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mTipOffset;

    [UIComponentAttribute("blackMask", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mBlackMask;

    [UIComponentAttribute("ScrollBar", UIComponentAttribute.E_KeyType.Name, true)]
    UIScrollBar mScrollBar;

    public override bool FullScreen
    {
        get { return false; }
    }

    private List<ItemModel> mAttachmentModelList = new List<ItemModel>();
    private BtnModel mConfirmBtnModel = new BtnModel();
    private BtnModel mAttachmentBtnModel = new BtnModel();
    private MailInfoData mMailInfo = new MailInfoData();

    public MailInfoPage() {
    }

	private void Awake()
	{
	    UIComponentAttribute.InitComponents(gameObject, this);

        // The item template gets its ScaleItemView here and is then disabled. Setting CanOperate
        // to false turns off item interaction inside the mail.
        var itemView = mScaleItemUnitObject.AddComponent<ScaleItemView>();
        if (itemView.ItemUnit != null)
        {
            itemView.ItemUnit.CanOperate = false;
        }
        mScaleItemUnitObject.SetActive(false);

	    // The delete model uses the same localized label that RefreshView gives the receive button
	    // once the attachments are claimed.
	    mConfirmBtnModel.LabelMsg = Localization.Get(4445);
	    mConfirmBtnModel.EventHandler = new EventDelegate(OnDelete);
        mAttachmentBtnModel.EventHandler = new EventDelegate(OnGetAttachment);

        EventDelegate.Set(mCloseButton.onClick, () =>
        {
            Single<UIHandler>.Instance.ShowLastPage();
        });
	}

    public void SetInfo(MailInfoData info)
    {
        mMailInfo = info;
    }

    /// <summary>
    /// True only for a non-null mail with a non-empty attr list. It chooses the layout, the tip
    /// offset and which button is set up.
    /// </summary>
    bool HasAttachment
    {
        get
        {
            return mMailInfo != null && mMailInfo.attr != null && mMailInfo.attr.Count > 0;
        }
    }
    

    public override void RefreshView()
    {
        base.RefreshView();

        mOnlyTextContent.SetActive(!HasAttachment);
        mTextAttachmentContent.SetActive(HasAttachment);

        System.DateTime sendTime = Single<ServerTime>.Instance.FromMillSecond(mMailInfo.time);
        // The remaining time counts down to the send time plus the MailRemainDays config value in
        // days, which is parsed as an int on every refresh.
        mRecycleTimeLabel.text = Utility.GetRemainTime(sendTime.AddDays(int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("MailRemainDays").val)));

        // For fid "msg", the title is a key into the base mail table and the content is a
        // comma-separated list of format arguments for that entry's template. Other mails show
        // their own title and content.
        if (mMailInfo.fid.Equals("msg"))
        {
            JDBaseMail baseMail = StaticDatar.GetSingle().m_BaseMail_dic.GetElement(mMailInfo.title);
            if (baseMail.id == "5")
            {
                // Entry "5" is handled differently: its second argument is a key into the title
                // table and is replaced by that title's name before formatting. For example,
                // content "x,3" formats with "x" and the name of title 3. This needs at least two
                // parts, and the second must parse as an int.
                string[] split = mMailInfo.content.Split(',');
                int key = int.Parse(split[1]);
                JDNTitle title = StaticDatar.GetSingle().m_NTitle_dic.GetElement(key);
                split[1] = title.name;
                mContentLabel.text = string.Format(baseMail.content, split);
            }
            else
            {
                mContentLabel.text = string.Format(baseMail.content, mMailInfo.content.Split(','));
            }
            mSenderLabel.text = baseMail.name;
            mTitleLabel.text = baseMail.title;
        }
        else
        {
            mTitleLabel.text = mMailInfo.title;
            mContentLabel.text = mMailInfo.content;
            mSenderLabel.text = MailPage.GetSenderName(mMailInfo.fname);
        }
        

        if (HasAttachment)
        {
            // The tip moves up 35 units to make room for the attachment list.
            mTipOffset.localPosition = Vector3.up * 35f;
        }
        else
        {
            mTipOffset.localPosition = Vector3.zero;
        }

        if (HasAttachment)
        {
            mAttachmentModelList.Clear();
            foreach (var itemKeyValue in mMailInfo.attr)
            {
                ItemModel itemModel = new ItemModel();
                // Each attr entry is read as a pair: element 0 is the item key and element 1 is
                // the count.
                itemModel.Initialize(UserData.GetItemId(itemKeyValue[0].ToString()), string.Empty, -1, itemKeyValue[1]);
                
                mAttachmentPoolList.Initialize(mAttachmentModelList, UIPoolList.E_ScrollOption.ResetToZero);

                // A stat above 1 means the attachments were already claimed, so the items are
                // drawn gray.
                if(mMailInfo.stat > 1)
                {
                    itemModel.IsGray = true;
                }
                else
                {
                    itemModel.IsGray = false;
                }
                mAttachmentModelList.Add(itemModel);
            }
            // After the loop, the pool list is built from the full model list with the scroll
            // reset to the top.
            mAttachmentPoolList.Initialize(mAttachmentModelList,UIPoolList.E_ScrollOption.ResetToZero);
            
            // Once the attachments are claimed, the receive button shows the delete label and the
            // black mask is on; OnGetAttachment then sends the press to OnDelete.
            if (mMailInfo.stat > 1)
            {
                mAttachmentBtnModel.LabelMsg = Localization.Get(4445);
                mBlackMask.enabled = true;
            }
            else
            {
                mAttachmentBtnModel.LabelMsg = Localization.Get(4446);
                mBlackMask.enabled = false;
            }
            mReceiveButton.Initialize(mAttachmentBtnModel);
        }
        else
        {
            mDelBtn.Initialize(mConfirmBtnModel);
        }
    }

    private void AttachmentModelConvertor(AttachmentInfo data, ItemModel target)
    {
        if (target == null)
        {
            return;
        }
        target.Initialize(UserData.GetItemId(data.id), string.Empty, -1, data.num);
    }

    void OnDelete()
    {
        // A mail saved only on the client is removed without a request. Other mails wait for the
        // server's delete reply and then go through the same local removal.
        if (mMailInfo.savLoacal)
        {
            DeleteMail();
        }
        else
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", mMailInfo._id);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_MAIL_DELETE, arg, OnDeleteComplete);
        }
        
    }

    /// <summary>
    /// MailPage's "RemoveMail" handler marks the row removed and rebuilds its list before this page
    /// closes.
    /// </summary>
    private void DeleteMail()
    {
        Single<EventManager>.Instance.SendEvent("RemoveMail", mMailInfo._id);
        Single<UIHandler>.Instance.ShowLastPage();
    }

    void OnEnable()
    {
        // The scroll bar goes back to the top each time the page is shown.
        mScrollBar.value = 0f;
    }

    void OnDeleteComplete(uint id, object msg)
    {
        DeleteMail();
    }

    void OnGetAttachment()
    {
        // For an already claimed mail (stat above 1), the receive button acts as delete.
        if(mMailInfo.stat > 1)
        {
            OnDelete();
        }
        else
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", mMailInfo._id);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GET_ATTACHMENT, arg, OnAttachmentResponse);
        }
        
    }

    void OnAttachmentResponse(uint id, object msg)
    {
        // stat is set to 2 locally, and the "ReceiveMail" event lets MailPage give the cached row
        // state 2 as well.
        mMailInfo.stat = 2;
        AttachmentClaimMsg tMsg = msg as AttachmentClaimMsg;
        GameInfo.SyncUserDataAndShow(tMsg.cache,true,string.Empty);
        Single<EventManager>.Instance.SendEvent("ReceiveMail", mMailInfo._id);
    }
}
