/*
 * FriendUniInfo copies one player's detail row into a list item, together with the owning page,
 * its scroll view and a display mode. FriendUnitNode is the pooled row that renders such an item
 * on Refresh. It binds its buttons to FriendPage methods by name, passing the row's id, and its
 * visible parts depend on the mode.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class FriendUniInfo
{
    public enum MODE
    {
        FRIEND,//我的好友
        SERACH,//搜索结果
        APPLY,//申请
    }
    public FriendPage page;
    public UIScrollView view;
	public FriendUniInfo.MODE mode;
    public int favor;
    public string UID;
    public string Name;
    public int Level;
    public int score;
    public int occ;
    public int vip;
	public bool isOnLine;
	public UnionData club;
	public List<int> skin = new List<int>();

    /// <summary>
    /// Copies the displayed fields from the detail row. zhiye feeds occ, and ap feeds score, which
    /// the node shows as its score label.
    /// </summary>
    public FriendUniInfo(FriendPage _page, UIScrollView _view, FriendUniInfo.MODE _mode, NetworkFrame.FrinedRowData _row)
    {
        page = _page;
        view = _view;
		mode = _mode;
        UID = _row._id;
        Name = _row.name;
        Level = _row.lv;
        occ = _row.zhiye;
        score = _row.ap;
        vip = _row.vip;
		club = _row.club;
		isOnLine = _row.isOnLine;
		skin = _row.skin;
    }
}

public class FriendUnitNode : UIPoolListNode
{
	public UISprite bgSprite;
	public GameObject tagUnit;
    public UILabel vip;
    public GameObject vip_obj;
    public UILabel mScoreLabel;
    public UIButton mButton;
	public UIButton mSubtion;
    public UILabel mButtonLabel;
    public PlayerInfoUnit mPlayerInfo;
	public UILabel mClub;
	public UILabel OnLineLabel;
    private void Awake()
    {
		mClub.color = Utility.GetColorFrom255(255,252,0,255);
        UIComponentAttribute.InitComponents(gameObject, this);
    }
    public FriendUniInfo Data
    {
        get
        {
            return m_data as FriendUniInfo;
        }
    }

    /// <summary>
    /// Runs when the pool binds this node to an item. Nodes are reused, so every mode branch sets
    /// the tag marker, online label and secondary button explicitly.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
		// The club tag appears only for a non-null club with a positive id.
		if(Data.club!=null && Data.club.id >0)
		{
			mClub.text = "<"+Data.club.name+">";
		}
		else
		{
			mClub.text = string.Empty;
		}

		// Skin falls back to 0 when the list is null or empty; otherwise its first entry is used.
		mPlayerInfo.SetInfo(Data.Name,Data.occ,Data.Level,Data.vip,-1, (Data.skin != null)?Data.skin.Count > 0?Data.skin[0]:0:0);
        //背景选择
        bgSprite.color = Utility.ListSelectColor;
        vip_obj.SetActive(Data.vip > 0);
        vip.text = Data.vip.ToString();
        mScoreLabel.text = Data.score.ToString();
        // Bindings name FriendPage methods as strings, so renaming MainB, OnDetail or SubB
        // requires updating these strings. Set replaces listeners left over from the node's
        // previous item.
        EventDelegate mmd = new EventDelegate(Data.page, "MainB");
        mmd.parameters[0] = new EventDelegate.Parameter(Data.UID);
        EventDelegate.Set(mButton.onClick, mmd);
		EventDelegate mmd2 = new EventDelegate(Data.page, "OnDetail");
        mmd2.parameters[0] = new EventDelegate.Parameter(Data.UID);
		EventDelegate.Set(mPlayerInfo.Btn.onClick, mmd2);
		
        // Dragging the row scrolls the list that owns the item.
        GetComponent<UIDragScrollView>().scrollView = Data.view;
        switch (Data.mode)
        {
            case FriendUniInfo.MODE.FRIEND:
				mButtonLabel.text = Localization.Get( 4974);
				mSubtion.gameObject.SetActive(false);
				OnLineLabel.enabled = true;
			if(Data.isOnLine)
			{
				OnLineLabel.text = Utility.GreenColor(Localization.Get(4957));
			}
			else
			{
				OnLineLabel.text = Utility.GreyColor(Localization.Get(4958));
			}

			// The marker shows for friends whose id is in FriendData.tags.
			if(Single<FriendData>.Instance.tags.Contains(Data.UID))
			{
				tagUnit.SetActive(true);
			}
			else
			{
				tagUnit.SetActive(false);
			}
                break;
            case FriendUniInfo.MODE.SERACH:
				tagUnit.SetActive(false);
				OnLineLabel.enabled  = false;
                mButtonLabel.text = StaticDataMgr.GetStr(4433);
				mSubtion.gameObject.SetActive(false);
                break;
            case FriendUniInfo.MODE.APPLY:
				tagUnit.SetActive(false);
				OnLineLabel.enabled = false;
				mButtonLabel.text = StaticDataMgr.GetStr("FriendAccept");
				mSubtion.gameObject.SetActive(true);
				// Only application rows bind the secondary button, to SubB, which refuses the
				// request.
				EventDelegate key1 = new EventDelegate(Data.page, "SubB");
				key1.parameters[0] = new EventDelegate.Parameter(Data.UID);
				EventDelegate.Set(mSubtion.onClick, key1);
                break;
        }
    }
}
