/*
 * Fills a scroll view with every club point reward entry from static data, in the dictionary's
 * order, and scrolls to the first row; OnClse returns to the previous page.
 */
using UnityEngine;
using GameCore;
using System.Linq;

public class UnionPointAwardPage : View {
	
	public ScrollViewHelper viewHelper;
	
	public override bool FullScreen
	{
		get {
			return false;
		}
	}
	
	public override void RefreshView()
	{
		// The list is cleared first so repeated refreshes do not stack entries.
		viewHelper.Data.Clear ();
		for(int i =0; i< StaticDatar.GetSingle().m_UnionPointAward_dic.Count;i++){
			viewHelper.Data.Add(StaticDatar.GetSingle().m_UnionPointAward_dic.ElementAt(i));
		}
		viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
		
	}
	
	public void OnClse(){
		Single<UIHandler>.Instance.ShowLastPage ();
	}
}
