/*
 * A non-fullscreen page for editing the lineup held in GameInfo.UserInfo.PUse. Three fixed slots
 * show PUse's ids in order, and a pooled list shows every entry of StaticDatar.G.m_petBase_list.
 * Clicking either kind of item toggles that id in PUse and redraws through RefreshView. CloseView
 * sends the final list to the server, and the response replaces PUse with the server's list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameCore;

public class ValkyrjaLineupPage :View
	{
		[UIComponentAttribute("ValkyrjaSequenceItem1", UIComponentAttribute.E_KeyType.Name)]
		private GameObject mValkyrjaSequenceItemObj1;
		[UIComponentAttribute("ValkyrjaSequenceItem2", UIComponentAttribute.E_KeyType.Name)]
		private GameObject mValkyrjaSequenceItemObj2;
		[UIComponentAttribute("ValkyrjaSequenceItem3", UIComponentAttribute.E_KeyType.Name)]
		private GameObject mValkyrjaSequenceItemObj3;
		[UIComponentAttribute("ValkyrjaPoolList", UIComponentAttribute.E_KeyType.Name)]
		private UIPoolList mValkyrjaPoolList;
		[UIComponentAttribute("ValkyrjaSequenceListItem", UIComponentAttribute.E_KeyType.Name)]
		private GameObject mValkyrjaSequenceListItemObj;
		[UIComponentAttribute("CloseButton", UIComponentAttribute.E_KeyType.Name)]
		private UIButton mCloseBtn;
		private List<ValkyrjaSequenceItem> mValkyrjaSequenceItemList=new List<ValkyrjaSequenceItem>();
		private List<ValkyrjaSequenceModel> mSequenceModelList=new List<ValkyrjaSequenceModel>();
		private List<ValkyrjaSequenceListItemModel> mValkyrjaModelList=new List<ValkyrjaSequenceListItemModel>();


		public override bool FullScreen {
			get {
				return false;
			}
		}
		void Awake () {
			UIComponentAttribute.InitComponents(this.gameObject,this);
			mValkyrjaSequenceItemList.Add(mValkyrjaSequenceItemObj1.AddComponent<ValkyrjaSequenceItem>());
			mValkyrjaSequenceItemList.Add(mValkyrjaSequenceItemObj2.AddComponent<ValkyrjaSequenceItem>());
			mValkyrjaSequenceItemList.Add(mValkyrjaSequenceItemObj3.AddComponent<ValkyrjaSequenceItem>());
			for(int i=0;i<mValkyrjaSequenceItemList.Count;i++){
				EventDelegate.Set(mValkyrjaSequenceItemList[i].m_onClick,OnToggle);
			}
			ValkyrjaSequenceListItem item=mValkyrjaSequenceListItemObj.AddComponent<ValkyrjaSequenceListItem>();
			EventDelegate.Set(item.m_onClick,OnToggle);
			mValkyrjaSequenceListItemObj.SetActive(false);
			EventDelegate.Set(mCloseBtn.onClick,OnClose);
		}
		public override void RefreshView(){
			for(int i=0;i<mValkyrjaSequenceItemList.Count;i++){
				// Slot models are created once and reused on later refreshes.
				if(mSequenceModelList.Count<=i)
					mSequenceModelList.Add(new ValkyrjaSequenceModel());
				SetLineupItemModel(i,mSequenceModelList[i]);
				mValkyrjaSequenceItemList[i].Initialize(mSequenceModelList[i]);
			}
			// The converter rebuilds every list model from static data, so lock state and sequence
			// reflect the current PUse; KeepCurrentPosition stops the scroll jumping after a
			// toggle.
			StaticDatar.G.m_petBase_list.ConvertToList(ref mValkyrjaModelList, ValkyrjaModelConvertor);
			mValkyrjaPoolList.Initialize(mValkyrjaModelList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
		}

		private void SetLineupItemModel(int index,ValkyrjaSequenceModel model){
			// A null PUse or a slot past its end gives id 0, and an id missing from the dictionary
			// gives an empty icon name.
			int id=GameInfo.UserInfo.PUse!=null&&GameInfo.UserInfo.PUse.Count>index?GameInfo.UserInfo.PUse[index]:0;
			string  iconName=StaticDatar.G.m_petBase_dic.ContainsKey(id)?StaticDatar.G.m_petBase_dic[id].icon:string.Empty;
			model.ID=id;
			model.IconName=iconName;
			// Sequence is 1-based, so slot index 0 shows 1.
			model.Sequence=index+1;
		}

		private void ValkyrjaModelConvertor(JDpetBase data,ValkyrjaSequenceListItemModel target){
			target.ID=data.id;
			target.IconName=data.icon;
			target.IsLocked=!ValkyrjaHelper.CheckUnlockCond(data.id);
			target.Name=data.name;
			target.Title=data.title;
			target.Sequence = ValkyrjaHelper.ValkyrjaLineupSequence(data.id);
		}
		private void OnToggle(){
			UIPoolListNode node=UIPoolListNode.s_current;
			int id=0;
			if(node is ValkyrjaSequenceItem)
				id=(node as ValkyrjaSequenceItem).Data.ID;
			if(node is ValkyrjaSequenceListItem)
				id=(node as ValkyrjaSequenceListItem).Data.ID;
			// Only known ids that pass the unlock check change PUse. Example with three slots:
			// PUse [5,8,9] and a click on 8 gives [5,9], so later slots shift forward; a click on
			// 7 does nothing because the lineup is full.
			if(StaticDatar.G.m_petBase_dic.ContainsKey(id)&&ValkyrjaHelper.CheckUnlockCond(id)){
				if(GameInfo.UserInfo.PUse.Contains(id)){
					GameInfo.UserInfo.PUse.Remove(id);
					RefreshView();
				}else{
					if(GameInfo.UserInfo.PUse.Count<mValkyrjaSequenceItemList.Count){
						GameInfo.UserInfo.PUse.Add(id);
						RefreshView();
					}
				}
			}
		}
		public override void CloseView(){
			string str=string.Empty;
			// Ids are joined with commas, so [5,9,2] becomes "5,9,2" and an empty lineup sends an
			// empty string.
			for(int i=0;i<GameInfo.UserInfo.PUse.Count;i++){
				str+=GameInfo.UserInfo.PUse[i];
				if(i!=GameInfo.UserInfo.PUse.Count-1){
					str+=",";
				}
			}
			NetworkFrame.NetworkArgument a=new NetworkFrame.NetworkArgument();
			a.AddParam("$id",GameInfo.Cookie);
			a.AddParam("ids",str);
			NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_VALKYRJA_SET,a,OnLineupResponse);
		}
		
		
		private void OnLineupResponse(uint id, object msg){
			NetworkFrame.IntListMsg a=msg as NetworkFrame.IntListMsg;
			// The server's list overwrites the local lineup before user data is synced and shown.
			GameInfo.UserInfo.PUse=a.data;
			GameInfo.SyncUserDataAndShow(a.cache, true, string.Empty);

		}


		private void OnClose(){
			Single<UIHandler>.Instance.ShowLastPage();
		}
	}
