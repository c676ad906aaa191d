/*
 * Renders one chat message into a reusable list row and handles taps on it. SetInfo must run
 * first: it returns the previous message's emoticon units to the shared pool, stores the new
 * message and picks a layout by message type, with ParseMsg placing emoticons in typed text.
 * OnDetail then acts on the stored message: type 1 plays a voice clip that is fetched once and
 * cached in the shared media table, and type 4 parses its args to accept a fight invitation. Voice
 * playback repeats a two-sprite animation until a timer ends it after the clip's duration.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;

public class ChatInfoNode : Node
{
	public UILabel msg;
	public GameObject sound;
	public UILabel soundMsg;
	private NetworkFrame.ChatInfo mChatInfo;
	public UILabel time;
	public GameObject MsgBtn;
	public PlayerInfoUnit playerImfo;
	public int space = 10;

	public UISprite soundAnim1;

	public UISprite soundAnim2;

	private List<ChatFaceUnit> faceList = new List<ChatFaceUnit>();

	private Transform msgTr;

	/// <summary>
	/// Label's original local x, captured on the first SetInfo so every reuse of the row resets the
	/// text to the same column.
	/// </summary>
	private float x;
	
	void Awake()
	{
		EventDelegate.Set(playerImfo.Btn.onClick,OnPlayerInfo);
	}

	public void AddFriend()
	{
		if(mChatInfo.uid == GameInfo.UID)
		{
			return;
		}
		Single<UIHandler>.Instance.ShowPage("PlayerInfoPage&" + mChatInfo.uid);
	}

	public void OnDetail()
	{
		Debug.Log(mChatInfo.type); 
		if(mChatInfo.type == 1)
		{
			if(Single<GameInfo>.Instance.medias.ContainsKey(mChatInfo.id))
			{
				PlayClipData(Single<GameInfo>.Instance.medias[mChatInfo.id]);
			}
			else
			{
				NetworkFrame.NetworkArgument param = new NetworkFrame.NetworkArgument();
				param.AddParam("$id", (string)GameInfo.Cookie);
				
				param.AddParam("id", mChatInfo.id);
				// Before playing, the reply is cached under the message id, so later taps on the
				// same message skip the request. Its msg field is overwritten with the chat text,
				// which PlayClipData reads as the duration.
				NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_CHAT_MEDIA,param,(msgId,msg)=>
				{
					NetworkFrame.MediaMsg media = msg as NetworkFrame.MediaMsg;
					media.msg = mChatInfo.msg;
					Single<GameInfo>.Instance.medias[mChatInfo.id] = media;
					PlayClipData(media);
				});
			}
		}
		else if(mChatInfo.type == 4)
		{
			if(string.IsNullOrEmpty(mChatInfo.args))
			{
				return;
			}
			Debug.Log("get args:"+mChatInfo.args);
			
			// Args look like "2#abc#5": fight type 2, the string "abc", invite value 5. Fewer than
			// three parts, or a non-numeric first or third part, does nothing.
			string[] part = mChatInfo.args.Split(new char[]{'#'});
			int fightType;
			int inviteVal;
			if(part.Length < 3 || !int.TryParse(part[0], out fightType) || !int.TryParse(part[2], out inviteVal))
			{
				return;
			}
			Single<FightState>.Instance.currentFightType = (FightType)fightType;
			RoomType rt = RoomPage.GetRtByFt();   //fightType
			Single<InvitProxy>.Instance.AcceptB(rt,part[1],inviteVal,mChatInfo.lv);
		}
	}
	
	private void PlayClipData(NetworkFrame.MediaMsg media)
	{
		int duration;
		// A non-numeric duration returns before the music is lowered, so the Bgm is never scaled
		// down without a matching Wait to scale it back up.
		if(!int.TryParse(media.msg, out duration))
		{
			return;
		}
		SoundMgr.GetSingle().ScaleDownBgm();
		MicroPhoneInput.getInstance().PlayClipData(media.data);
		// The loop is named so the Wait below can remove it by name when the clip ends.
		Single<TimerMgr>.Instance.Loop("ListeningAnim",1.0f,()=>
		{
			StartSoundAnim();
		});
		Single<TimerMgr>.Instance.Wait(duration,()=>
		{
			Single<TimerMgr>.Instance.Remove("ListeningAnim");
			SoundMgr.GetSingle().ScaleUpBgm();
		});
	}

	private void StartSoundAnim()
	{
		// Hides both sprites, then shows the first at 0.2 and the second at 0.6, so the cycle
		// finishes inside the 1.0 loop period.
		soundAnim1.enabled = false;
		soundAnim2.enabled = false;
		Single<TimerMgr>.Instance.Wait(0.2f,()=>
		{
			soundAnim1.enabled = true;
		});
		Single<TimerMgr>.Instance.Wait(0.6f,()=>
		{
			soundAnim2.enabled = true;
		});
	}

	public void OnPlayerInfo()
	{
		if (mChatInfo.uid.Equals(GameInfo.UID))
        {
			return;
		}
		Single<UIHandler>.Instance.ShowPage("CharacterInfoPage&" + mChatInfo.uid);
	}

	public void SetFace()
	{

	}

	private string ParseMsg(string mm)
	{
		faceList.Clear();
		string realStr = string.Empty;
		for(int i = 0; i < mm.Length;++i)
		{
			// Takes two characters after '@': "@07" parses "7" and "@12" parses 12. A value
			// outside 0–16, such as from "@-1" or "@1a", keeps the '@' as plain text.
			if(i + 2 < mm.Length && mm[i] == '@')
			{
				int val = -1;
				bool tag = false;
				if(mm[i+1] == '0')
				{
					tag = int.TryParse(mm[i+2]+"",out val);
				}
				else
				{
					tag = int.TryParse(mm.Substring(i+1,2),out val);
				}
				if(tag && val >= 0 && val <= 16)
				{
					ChatFaceUnit chatFace = Single<ChatMsgData>.Instance.ActiveChatUnt.GetChatFaceUnit(Trans);
					// Sets the label to the text so far and measures its printed width, which
					// becomes the emoticon's x offset. The ten spaces reserve its gap, and i += 2
					// plus the loop step skips all three characters.
					msg.text = realStr;
					float x = msg.printedSize.x;
					chatFace.Init(val,x);
					faceList.Add(chatFace);
					i += 2;
					realStr += "          ";
				}
				else
				{
					realStr += mm[i];
				}
				
			}
			else
			{
				realStr += mm[i];
			}
			
			
		}
		return realStr;	
	}

	public override void SetInfo(object chat)
	{
		// Face units belong to the shared pool and must go back before this row is reused.
		if(faceList.Count > 0)
		{
			for(int i = 0; i < faceList.Count; ++i)
			{
				Single<ChatMsgData>.Instance.ActiveChatUnt.PushChatFaceUnit(faceList[i]);
			}

			faceList.Clear();
		}
		if(msgTr == null)
		{
			msgTr = msg.transform;
			x = msgTr.localPosition.x;
		}
		mChatInfo = chat as NetworkFrame.ChatInfo;
		// Rows with a player card sit at y -16. Type 3 system lines hide the card and move to y 0.
		msgTr.localPosition = new Vector3(x,-16f,0f);
		// An empty skin list falls back to 0.
		playerImfo.SetInfo(mChatInfo.name, mChatInfo.zhiye, mChatInfo.lv, mChatInfo.vip, mChatInfo.level, mChatInfo.skin.Count > 0 ? mChatInfo.skin[0] : 0);
		playerImfo.gameObject.SetActive(true);
		if (mChatInfo.type == 1)
        {
			soundMsg.text = mChatInfo.msg + "\"";
			msg.gameObject.SetActive(false);
			sound.SetActive(true);
		}
		else if (mChatInfo.type == 2)
        {
			msg.gameObject.SetActive(true);
			msg.text = Single<GameInfo>.Instance.FormatMsg(StaticDatar.GetSingle().m_BroadCast_dic.GetElement(mChatInfo.msg).des, mChatInfo.args).GreyColor();
			msg.color = ChatUnit.msgColor;
			sound.SetActive(false);
			MsgBtn.SetActive(false);
		}
		else if(mChatInfo.type == 3)
		{
			msg.gameObject.SetActive(true);
			playerImfo.gameObject.SetActive(false);
			msg.text = StaticDataMgr.GetStr(4837)+mChatInfo.msg;
			msg.color = Color.yellow;
			msgTr.localPosition = new Vector3(x,0f,0f);
			sound.SetActive(false);
			MsgBtn.SetActive(false);
		}
		else
		{
			msg.gameObject.SetActive(true);
			string str = string.Empty;
			// Emoticons are parsed only in the world, club and private channels.
			if(Single<ChatMsgData>.Instance.ActiveChatUnt.CurChat == CHANNEL.WORLD || Single<ChatMsgData>.Instance.ActiveChatUnt.CurChat == CHANNEL.CLUB || Single<ChatMsgData>.Instance.ActiveChatUnt.CurChat == CHANNEL.PRIVATE)
			{
				if(mChatInfo.msg.Contains("@"))
				{
					str = ParseMsg(mChatInfo.msg);
				}
				else
				{
					str = mChatInfo.msg;
				}
				
			}
			else
			{
				str = mChatInfo.msg;
			}
			if(mChatInfo.uid == GameInfo.UID)
			{
				msg.text = str.BlueColor();
			}
			else
			{
				msg.text = str;
			}

			msg.color = Color.white;
			sound.SetActive(false);

			// The button appears under the same condition that OnDetail needs to accept an invite.
			if(mChatInfo.type == 4 && !string.IsNullOrEmpty(mChatInfo.args))
			{
				MsgBtn.SetActive(true);
			}
			else
			{
				MsgBtn.SetActive(false);
			}
		}

		if(Single<ChatMsgData>.Instance.ActiveChatUnt.mini_model)
		{
			time.text = mChatInfo.timeVal.FormatTime();
		}
		else
		{
			time.text = mChatInfo.timeVal.FormatDate();
		}
	}
}
