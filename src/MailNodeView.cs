/*
 * Data model and pool-list row for one entry in the mail list. MailPage fills one MailNodeModel
 * per cached mail row, and the pooled MailNodeView draws it in Refresh. For fid "msg" mails, the
 * view reads title, sender and icon from the base mail table; for other mails it uses the model's
 * own fields.
 */
using System;
using UnityEngine;
using GameCore;
using NetworkFrame;

/// <summary>
/// Plain holder filled by MailPage's converter. stat is copied from the row's GetState(), and uid
/// is set there but not read by the view.
/// </summary>
public class MailNodeModel : SelectableModel
{
    public string MailId;
    public string MailName;
    public string SenderName;
    public Boolean HaveAttachment;
    public string SendDate;
    public string RemainTime;
    /// <summary>
    /// True once less than an hour remains before recycling; RefreshList drops such rows.
    /// </summary>
    public Boolean isOutDate;
    public bool isNew;
    public string fid;
    public string uid;
    public int stat;

    public MailNodeModel()
    {

    }
}

public class MailNodeView : SelectableView
{
    [UIComponentAttribute("IconSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mIconSprite;
    [UIComponentAttribute("MailNameLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mMailNameLabel;
    [UIComponentAttribute("SenderNameLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mSenderNameLabel;
    [UIComponentAttribute("DateLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mDateLabel;
    [UIComponentAttribute("BgSprite", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mBg;
    [UIComponentAttribute("TagUnit", UIComponentAttribute.E_KeyType.Name, true)]
    TipNumer mTag;
    [UIComponentAttribute("Mask", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mask;
    [UIComponentAttribute("ValidTime", UIComponentAttribute.E_KeyType.Name, true)]
    UILabel mValidTime;

    public MailNodeView():base()
    {

    }

    public MailNodeModel Data
    {
        // Returns null if the bound data is not a MailNodeModel.
        get { return m_data as MailNodeModel; }
    }

    public override void Refresh()
    {
        base.Refresh();

        if(Data.fid.Equals("msg"))
        {
            // For "msg" mails, MailName holds the base mail table key rather than display text.
            mMailNameLabel.text = StaticDatar.GetSingle().m_BaseMail_dic.GetElement(Data.MailName).title;
            mSenderNameLabel.text = StaticDatar.GetSingle().m_BaseMail_dic.GetElement(Data.MailName).name;

            AtlasBank.Instance.SetSprite(mIconSprite, StaticDatar.GetSingle().m_BaseMail_dic.GetElement(Data.MailName).icon, AtlasBank.ATALSTYPE.COMMON1);
        }
        else
        {
            mIconSprite.spriteName = Data.HaveAttachment ? "Gift_icon" : "mail_icon";

            // [FFFF00] is an NGUI color tag that draws the name in yellow.
            mMailNameLabel.text = "[FFFF00]" + Data.MailName;
            mSenderNameLabel.text = Data.SenderName;
        }
        mDateLabel.text = Data.SendDate;
        mBg.color = Utility.ListSelectColor;
        // Any state of 1 or more dims the row and clears the tag; state 0 shows the "!" tag.
        if(Data.stat >= 1)
        {
            mask.enabled = true;
            mTag.Show(string.Empty);
        }
        else
        {
            mask.enabled = false;
            mTag.Show("!");
        }

        mValidTime.text = Data.RemainTime;
    }
}
