/*
 * Carries a player avatar's SimpleUserDataMsg; OnClick broadcasts HERO_CLICK with that user's _id.
 */
using System;
using UnityEngine;
using NetworkFrame;

public class HeroInfo : MonoBehaviour
{
	private SimpleUserDataMsg mUserData;

	public string Name{
		get{
			return mUserData.name;
		}
	}

	public SimpleUserDataMsg userData{
		get{
			return mUserData;
		}
	}
	public void SetInfo(SimpleUserDataMsg userData){
		mUserData = userData;
	}
	public void OnClick ()
	{
		Single<GameCore.EventManager>.Instance.SendEvent("HERO_CLICK",mUserData._id);
	}
}
