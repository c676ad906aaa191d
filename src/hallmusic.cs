/*
 * Plays ambient sound on bgm channel 2 by distance from two fixed points. Within 10 of BlackSmith
 * it plays the fire loop; otherwise, within 12 of Water, the fountain loop; otherwise channel 2
 * stops.
 */
using System;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class HallMusic:Single<HallMusic>
{
	private Vector3 BlackSmith = new Vector3 (7,0,22);
	private Vector3 Water = new Vector3 (1.4f,0,0f);
	private float dis = 0f;

	public void StopMusic(){
		SoundMgr.GetSingle ().stop_bgm (2);
	}

	public void CheckMusic(Vector3 pos){
		if (check (pos, BlackSmith, 10,out dis)) {
			SoundMgr.GetSingle().play_bgm("event_fire",2);
			// Volume falls linearly to 0 at the limit, so 6 away gives (1-(6-2)/8)*0.6 = 0.3 times
			// the clip scale.
			SoundMgr.GetSingle().m_bgm_source2.volume = (1-(dis-2)/8)*0.6f*SoundMgr.GetSingle().GetScale("event_fire");
			return;
		}else if(check(pos, Water, 12,out dis)){
			SoundMgr.GetSingle().play_bgm("event_night_fountain",2);
			SoundMgr.GetSingle().m_bgm_source2.volume = (1-(dis-5)/7)*0.6f*SoundMgr.GetSingle().GetScale("event_night_fountain");
			return;
		}else{
			SoundMgr.GetSingle ().stop_bgm (2);
		}

	}

	private bool check(Vector3 pos,Vector3 tar,int limit,out float distance){
		distance = Vector3.Distance (pos, tar);
		return distance < limit;
	}
}
