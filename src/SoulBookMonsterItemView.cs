/*
 * Renders one entry of a pooled list of soul book monsters. Awake binds the named child widgets,
 * and Refresh then copies name, progress, notification and selection from the bound model and
 * picks colors by finished and selected state. SetPos and ResetPos switch between two position
 * animations.
 */
using GameCore;
using System;
using UnityEngine;

public class SoulBookMonsterItemView : UIPoolListNode
{
    [UIComponentAttribute("NameLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mNameLabel;
    [UIComponentAttribute("ActiveLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mActiveLabelObj;
    [UIComponentAttribute("ProgressLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mProgressLabel;
    [UIComponentAttribute("BgSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mBgSprite;
    [UIComponentAttribute("Notification", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mNotification;
    [UIComponentAttribute("SelectSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mSelectSprite;

    [UIComponentAttribute("SetPos", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mSetPos;
    [UIComponentAttribute("ResetPos", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mResetPos;

    private Color mSelectColor = Utility.GetColorFrom255(255, 154, 73, 255);
    private Color mUnselectColor = Utility.GetColorFrom255(210, 172, 141, 255);  //未选中的灰色
    private Color mInvalidTextColor = Utility.GetColorFrom255(213, 179, 152, 255);    //灰色字体
    private Color mFinishedSelectColor = Utility.GetColorFrom255(47, 126, 47, 255); //选中的字体的绿色

    void Awake()
    {
        // Fills the attribute-tagged fields from child objects matched by name; Refresh relies on
        // these being bound first.
        UIComponentAttribute.InitComponents(this.gameObject, this);
    }

    /// <summary>
    /// Casts the node's data to the monster model; this yields null for any other data type, and
    /// Refresh would then throw.
    /// </summary>
    public SoulBookMonsterItemModel Data { get { return this.m_data as SoulBookMonsterItemModel; } }
    public override void Refresh()
    {
        mNameLabel.text = Data.Name;
        mProgressLabel.text = Data.Progress;
        mNotification.SetActive(Data.IsNotified);

        // Only the selection sprite is null-checked here; the other widgets are used directly.
        if(mSelectSprite != null)
        {
            mSelectSprite.gameObject.SetActive(Data.IsSelected);
        }

        // 激活状态标签上次特殊化处理(当前特殊化处理只包括中文繁体) 
        if (GameCore.Config.CurLocal == GameCore.Local.Local_CN
            || GameCore.Config.CurLocal == GameCore.Local.Local_TW)
        {
            mActiveLabelObj.SetActive(Data.IsFinished);
        }
        else
        {
            mActiveLabelObj.SetActive(false);
        }

        // An unfinished entry gets a white name on an orange background when selected, else grey
        // text on grey-brown. A finished entry is white on green whether selected or not.
        if (!Data.IsFinished)
        {
            mNameLabel.color = Data.IsSelected ? Color.white : this.mInvalidTextColor;
            mBgSprite.color = Data.IsSelected ? mSelectColor : this.mUnselectColor;
        }
        else
        {
            mNameLabel.color = Color.white;
            mBgSprite.color = Color.green;
        }
        // Progress text takes whichever name color was just chosen.
        mProgressLabel.color = mNameLabel.color;
    }

    public void SetPos()
    {
        if (mSetPos != null)
        {
            mSetPos.Play();
        }
    }

    public void ResetPos()
    {
        // Stops the set animation before starting the reset one, so only the reset animation runs.
        if (mSetPos != null)
        {
            mSetPos.Stop();
        }

        if (mResetPos != null)
        {
            mResetPos.Play();
        }
    }
}
