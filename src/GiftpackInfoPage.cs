/*
 * A view that is not full screen. It adds an ItemListView on Awake, then on refresh splits its
 * page argument on '&' and reads the first part as either a comma list or an integer.
 */
using System;
using UnityEngine;
using GameCore;
using System.Linq;

public class GiftpackInfoPage : View
{
	private ItemListView mItemListView;
	public string PageName = "ItemGroupInfoPage";
	
	public override bool FullScreen
	{
		get
		{
			return false;
		}
	}
	
	private void Awake()
	{
		this.mItemListView = base.gameObject.AddComponent<ItemListView>();
	}
	
	public override void RefreshView()
	{
		base.RefreshView();
		string[] array = Single<UIHandler>.Instance.GetPageInfo(this.PageName).arg.Split(new char[]
		{
			'&'
		});
		if (array.Length >= 1)
		{
			if (array[0].Contains(","))
			{
				array[0].Split(new char[]
				{
					','
				});
			}
			else
			{
				int num;
				int.TryParse(array[0], out num);
			}
		}
	}
}
