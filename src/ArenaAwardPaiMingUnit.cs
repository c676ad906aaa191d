/*
 * Holds the data and pooled row for one PAIMING award line. ArenaAwardInfoPage builds each
 * ArenaAwardPaiMingInfo with its 0-based order, description, item models, self flag and range
 * flag. Refresh colors the frame and writes a 1-based rank with its ordinal suffix, with special
 * styling for the first three. It hides the rank and flag on range rows. It also lays out one
 * ItemView per award, reusing views across refreshes.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using ResourceLoad;

public class ArenaAwardPaiMingInfo
{
	public int order;
	public string name;
	public List<ItemModel> award_list;
	public bool m_self;
	public bool range;

	public ArenaAwardPaiMingInfo(int _order, string _name, List<ItemModel> _award_list, bool _self, bool _range)
	{
		order = _order;
		name = _name;
		award_list = _award_list;
		m_self = _self;
		range = _range;
	}
}

public class ArenaAwardPaiMingUnit : UIPoolListNode
{
	public UISprite m_frame;
	public UILabel mOrderLabel;
    public UILabel mOrderTailLabel;
	public UISprite mFlag;
	public UILabel m_name;
	public UISprite mFlower;
    public UISprite mFlower1;
	public Transform mAwardRoot;

	/// <summary>
	/// ItemViews are created on demand and kept. The list grows to the largest award count seen,
	/// and the extra views are hidden.
	/// </summary>
	private List<ItemView> m_iv_list = new List<ItemView>();
	
	private void Awake()
	{
		UIComponentAttribute.InitComponents(gameObject, this);
		m_frame.color = ColorHelper.LineBlueColor;
	}

	
	public ArenaAwardPaiMingInfo Data
	{
		get { return m_data as ArenaAwardPaiMingInfo; }
	}
	
	public override void Refresh()
	{
		if (Data.m_self)
		{
			m_frame.color = ColorHelper.LineGreenColor;
		}
		else
		{
			m_frame.color = ColorHelper.LineLightBlueColor;
		}
		m_name.text = Data.name;
		// order is 0-based, so order 0 is shown as "1".
		mOrderLabel.text = (Data.order + 1).ToString();
		
		// Orders 0, 1 and 2 get the fixed suffixes st, nd and rd and their own colors. Any other
		// order uses OrdinalSuffix of the 1-based rank.
		switch(Data.order)
		{
		case 0:
            mOrderTailLabel.text = "st";
			mFlag.spriteName = "Risk_flag03";
			mOrderLabel.gradientTop = mOrderTailLabel.gradientTop = Color.yellow;
			mOrderLabel.gradientBottom = mOrderTailLabel.gradientBottom = Color.white;
			mOrderLabel.effectColor = mOrderTailLabel.effectColor = Color.red;
			break;
		case 1:
            mOrderTailLabel.text = "nd";
			mFlag.spriteName = "Risk_flag02";
			mOrderLabel.gradientTop = mOrderTailLabel.gradientTop = Color.gray;
			mOrderLabel.gradientBottom = mOrderTailLabel.gradientBottom = Color.white;
			mOrderLabel.effectColor = mOrderTailLabel.effectColor = Color.black;
			break;
		case 2:
            mOrderTailLabel.text = "rd";
			mFlag.spriteName = "Risk_flag02";
			mOrderLabel.gradientTop = mOrderTailLabel.gradientTop = new Color(180 / 255f, 130 / 255f, 0f);
			mOrderLabel.gradientBottom = mOrderTailLabel.gradientBottom = Color.yellow;
			mOrderLabel.effectColor = mOrderTailLabel.effectColor = Color.black;
			break;
		default:
			mFlag.spriteName = "Risk_flag02";
			mOrderLabel.gradientTop = mOrderTailLabel.gradientTop = Color.white;
			mOrderLabel.gradientBottom = mOrderTailLabel.gradientBottom = new Color(0, 64 / 255f, 89 / 255f);
			mOrderLabel.effectColor = mOrderTailLabel.effectColor = Color.black;
            mOrderTailLabel.text = Utility.OrdinalSuffix(Data.order + 1);
			break;
		}
		
		// Range rows hide the rank, suffix, flag and flower, and move the name from x -240 to
		// -315. mFlower1 is hidden in both cases.
		if (Data.range)
		{
            mFlag.enabled = false;
            mFlower.enabled = false;
            mFlower1.enabled = false;
            mOrderTailLabel.enabled = mOrderLabel.enabled = false;
            m_name.transform.localPosition = new Vector3(-315, -0.94f, 0);
		}
		else
		{
            mFlag.enabled = true;
            mFlower.enabled = true;
            mFlower1.enabled = false;
            mOrderTailLabel.enabled = mOrderLabel.enabled = true;
            m_name.transform.localPosition = new Vector3(-240, -0.94f, 0);
		}
		
		if (Data.award_list != null)
		{
			int i = 0;
			for (i = 0; i < Data.award_list.Count; i++)
			{
				if (m_iv_list.Count <= i)
				{
					// New views come from the "ItemUnitWithoutOp" unit and are parented under
					// mAwardRoot at unit scale.
					GameObject ini = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
					ini.transform.parent = mAwardRoot;
					ini.transform.localScale = Vector3.one;
					ItemView iv = ini.GetComponent<ItemView>();
					m_iv_list.Add(iv);
				}
				m_iv_list[i].Initialize(Data.award_list[i]);
				m_iv_list[i].SetDepth(5);
                // Items sit 100 units apart on x, so the third item is at x=200.
                m_iv_list[i].transform.localPosition = new Vector3(100 * i, 0, 0);
				m_iv_list[i].gameObject.SetActive(true);
			}
			// Leftover views from a row with more awards are hidden. When award_list is null, the
			// views keep their previous state.
			for (i = Data.award_list.Count; i < m_iv_list.Count; i++)
			{
				m_iv_list[i].gameObject.SetActive(false);
			}
		}
	}
}
