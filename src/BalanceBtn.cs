/*
 * Hides the button root on load, and listens for the "UpdateBalance" event only while enabled.
 */
using UnityEngine;
using GameCore;

public class BalanceBtn : MonoBehaviour {

	public GameObject BtnRoot;
	public UILabel balanceValLabel;

	public static bool updateNow= false;

	bool IsShow{
		get{
		bool show = false;
			return show;
		}
	}	
	// Use this for initialization
	void Awake () {

		//加载必须
		BtnRoot.SetActive(false);
	}
	void OnEnable () {
		
		
		Single<EventManager>.Instance.AddListener( "UpdateBalance",UpdateBalance);
		
	}
	void OnDisable () {
		
		
		// Removing the listener here keeps the event manager from calling into a disabled object.
		Single<EventManager>.Instance.RemoveListener( "UpdateBalance",UpdateBalance);
		
	}
	public void UpdateBalance(){
	}
	public void OnCharge(){
	}
}
