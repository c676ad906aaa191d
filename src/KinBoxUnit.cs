/*
 * Shows only the box at list position id with an idle animation; Open then plays the opening clip
 * and effect, calling back after the clip's length.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class KinBoxUnit : MonoBehaviour
{
	public List<GameObject> box_list;
	private Animation anim;
	public GameObject eff;

	void OnEnable(){
		this.eff.SetActive (false);
	}
	public void Init(int id){
		Debug.Log ("Id:" + id);
		for (int i = 0; i < this.box_list.Count; i++) {
			if (i == id)
				this.box_list [i].SetActive (true);
			else
				this.box_list [i].SetActive (false);
		}
		// Only Init caches the Animation, so Init must come before Open.
		if (this.anim == null) {
			this.anim = this.GetComponent<Animation>();
		}
		this.eff.SetActive (false);
		this.anim.Play ("Idle");
	}

	public void Open(GameCore.CallBack cb){
		this.anim.Play ("Open");
		this.eff.SetActive (true);
		Single<TimerMgr>.Instance.GlobalWait (this.anim.GetClip ("Open").length, ()=>{
			cb.Invoke();
		});
	}
}
