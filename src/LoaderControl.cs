/*
 * Runs a full-screen loading view. Enabling it loads one of two background textures, then calls
 * RefreshView, which uses control_arg to show the tips area, hide the bottom area, or fill the
 * bar. Tips rotate on a three-second timer named SwitchTip that keeps rescheduling itself.
 * Disabling the view unloads the texture and cancels the timers.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;
public class LoaderControl : View {
	public UISprite progressBar;
	public UILabel tip_lbl;
	public UILabel title;
	public UILabel info;
	public UITexture bg;
	public UILabel loading_info;
	public Transform botton_offset;
	public Transform effTrans;

	private GameObject effGo;
	public ScaleFit scaleFit;

	private string BgName ;//背景图片;


	public GameObject InfoRoot;

	private GameObject bottom;

	void Awake() {
		effGo = effTrans.gameObject;
		bottom = botton_offset.gameObject;
	}
	public override bool isGlobal {
		get {
			return true;
		}
	}

	void OnEnable() {
		// Integer Range excludes its maximum, so count is 1 or 2.
		int count = UnityEngine.Random.Range(1,3);//随机显示背景图片
		BgName = "loading0" + count;
		UnityEngine.Debug.Log("BgName:" + BgName);
		Single<ResourceLoad.ResourceHandler>.Instance.LoadRes<UnityEngine.Texture2D>( "LocalLoading/"+BgName, delegate(UnityEngine.Object res){
			bg.mainTexture = res as UnityEngine.Texture2D;
		}, false, true);

		RefreshView();
	}

	private int maxCount ;
	private int curIndex;
	void RefreshTip(){
		maxCount = StaticDatar.GetSingle().m_TipsLoading_list.Count;
		// Increment before wrapping: with 5 tips the first call shows index 1, then 2, 3, 4, 0.
		curIndex = (++curIndex) % maxCount;
		title.text = StaticDatar.GetSingle().m_TipsLoading_list[curIndex].name;
		info.text = StaticDatar.GetSingle().m_TipsLoading_list[curIndex].des;

		// Schedules itself again, so tips keep rotating until SwitchTip is removed.
		Single<TimerMgr>.Instance.GlobalWait("SwitchTip", 3f, RefreshTip);
	}
	public override void RefreshView() {
		if (string.IsNullOrEmpty(control_arg)) {
			botton_offset.gameObject.SetActive(true);
			scaleFit.Refresh();
			if (StaticDatar.IsLoaded) {
				InfoRoot.SetActive(true);
				// Cancels any pending SwitchTip so a repeated refresh does not start a second
				// rotation.
				Single<TimerMgr>.Instance.Remove("SwitchTip");
				RefreshTip();
			}else {
				InfoRoot.SetActive(false);
			}
		}
		else if (control_arg.Equals("empty")) {
			bottom.SetActive(false);
			// Clearing the argument sends the next RefreshView into the default branch.
			control_arg = string.Empty;
		}
		else if (control_arg.Equals("full")) {
			bottom.SetActive(true);
			InfoRoot.SetActive(false);
			UpdateProgress(1);
			control_arg = string.Empty;
		}

	}

	public void UpdateProgress(float progress) {
		if (!effGo.activeSelf) {
			effGo.SetActive (true);
		}
		progressBar.fillAmount = progress;
		if (progressBar.panel != null) {
			progressBar.panel.Refresh();
		}
		// The effect's x follows the fill from 0 to 620, so progress 0.5 gives 310.
		float eff_x = Mathf.Lerp(0, 620, progress);
		effTrans.localPosition = Vector3.right * eff_x;
	}

	public void SetTip(string tip) {
	}

	public bool Loaded {
		get {
			return progressBar.fillAmount == 1;
		}
	}

	void OnDisable() {
		Single<GuideCenter>.Instance.CheckPoint (string.Empty);
		if (bg != null && bg.mainTexture != null) {
			Resources.UnloadAsset(bg.mainTexture);
			bg.mainTexture = null;
		}
		Single<TimerMgr>.Instance.Remove("LoadingAnim");
		Single<TimerMgr>.Instance.Remove("SwitchTip");
	}
}
