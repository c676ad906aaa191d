/*
 * Lists every achievement tier from the static table in a scroll view and handles the tier claims.
 * When a node raises "Receive_DyRayNode", this view posts the claim with the cookie and the tier
 * id, marks the tier as claimed locally, and then rebuilds the DynamicPage.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class DyRaytheonUnit : View{
	
	public UILabel bottomTip;
	public ScrollViewHelper viewHelper;
		
	public void Awake()
	{
		Single<EventManager>.Instance.AddListener<int>("Receive_DyRayNode", DyRayReceive);
	}
	private void OnDestroy()
	{
		Single<EventManager>.Instance.RemoveListener<int>("Receive_DyRayNode", DyRayReceive);
	}
	
	void DyRayReceive(int id)
	{
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("k", id);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CBTAWARD_KING_SUBMIT, arg, (msgId, msg) =>{
			NetMsg nmsg = msg as NetMsg;
			GameInfo.SyncUserDataAndShow(nmsg.cache);
			// DyRaytheonNode.SetInfo reads this flag as the claimed state, so it must be set
			// before the refresh below.
			GameInfo.UserInfo.arenaKing[id]=1;
			Single<UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
			return;
		});
	}

	public override void RefreshView()
	{
		bottomTip.text  = bottomTip.text = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(Single<DynamicData>.Instance.current_id).botton_desc;
		viewHelper.Data.Clear();
		
		for (int i = 0; i < StaticDatar.GetSingle().m_RaytheonTest_list.Count; i++)
		{
			viewHelper.Data.Add(StaticDatar.GetSingle().m_RaytheonTest_list[i]);
		}
		// When the page's pop flag is false, the list starts from the first entry. Otherwise the
		// current scroll offset is kept.
		if(!Single<UIHandler>.Instance.GetPageInfo("DynamicPage").pop)
		{
			viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
		}
		else
		{
			viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
		}
	}
}
