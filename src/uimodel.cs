/*
 * Holds editor-set references for one character model. Awake caches the transform in Trans, and
 * StopEff deactivates every GameObject in nodes.
 */
using UnityEngine;

public class UIModel : MonoBehaviour {
	public GameObject mode;
	public Transform modeParent;
	public float Height = 2f;
	public NPCInfo npc;
	public Animation animation;
	public int ID;
	public BoxCollider boxCollider;
	public Transform Trans;
	private void Awake(){
		Trans = transform;
	}
	public System.Collections.Generic.List<GameObject>nodes;
	public void StopEff(){
		if (nodes != null) {
			foreach(GameObject go in nodes){
				go.SetActive(false);
			}
		}
	}
}
