/*
 * One cell of the prize wheel. It shows the entry's reward item, an optional coloured tag, and a
 * selection light that DyTurntableUnit turns on as the spin passes and flashes when this cell is
 * won.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class DyTurntableSlot : Node
{
	public UISprite  selectLight;
	ItemView iv;
	int NodeIndex;
	float t = 0;
	public GameObject tag_obj;
	public UILabel tip;
	public UISprite tagBg;
	public ItemModel im;
	
	public void SetInfo(int id, int index)
	{
		JDSpinWin jd = StaticDatar.GetSingle().m_SpinWin_dic.GetElement(id);
		// Only the entry's first item is shown. im is kept so that the wheel can add it to the
		// list of won items.
		im = GameInfo.GetItemModeById(jd.item[0].key, jd.item[0].num);
		
		if(iv == null)
		{
			GameObject obj = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
			iv = obj.GetComponent<ItemView>();
			iv.CachedTrans.parent = Trans;
			iv.CachedTrans.localScale = Vector3.one;
			iv.CachedTrans.localPosition= Vector3.zero;
		}
		iv.Initialize(im);
		
		NodeIndex = index;
		selectLight.enabled = false;
		if(jd.tag > 0)
		{
			// The tag is shifted by 2 into the quality colour enum, so tag 1 uses enum value 3.
			tagBg.color =  Utility.GetQualityColor((Utility.QualityColor)(jd.tag+2));
			tip.text = jd.tagName;
			tip.color = Color.white;
			tag_obj.SetActive(true);
		}
		else
		{
			tag_obj.SetActive(false);
		}
	}
	
	public void UpdateState(int curIndex)
	{
		selectLight.alpha = 1;
		selectLight.enabled = NodeIndex == curIndex;
	}
	
	public void ShakeAlpha()
	{
		t = 1;
	}
	
	void Update()
	{
		if(t > 0)
		{
			t -= Time.deltaTime;
			// t falls from 1 to 0 in one second, so sin(30t) gives nearly five flashes of the
			// light.
			selectLight.alpha = Mathf.Sin(t * 30);
		}
	}
}
