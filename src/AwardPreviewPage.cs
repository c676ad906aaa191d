/*
 * Lists the current boss's ranking rewards in a scroll view, jumping to the top on each opening
 * and keeping the scroll offset on later refreshes.
 */
using UnityEngine;
using GameCore;

public class AwardPreviewPage : View {
	
	public ScrollViewHelper viewHelpper;

    public UILabel Title;
	
	bool moveFirst =false;

	void Awake()
	{
	}

	public override bool FullScreen {
		get {
			return false;
		}
	}

	void OnEnable()
	{
		// Set on every enable so the first refresh after opening scrolls to the top.
		moveFirst = true;
	}

	public override void RefreshView ()
	{
		viewHelpper.Data.Clear();
		int id = Single<AdventureEvilData>.Instance.curBossMap.id;
		foreach(JDbossRankAwardSub r in StaticDatar.GetSingle().m_bossRankAward_dic.GetElement(id).Coll)
		{
			viewHelpper.Data.Add(r);
		}
		if(moveFirst)
			viewHelpper.Init(ScrollViewHelper.ScrollType.SetFirst);
		else 
			viewHelpper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
		moveFirst = false;
	}

	public void OnClose()
	{
		Single<UIHandler>.Instance.ShowLastPage();
	}
}
