/*
 * Settings popup that mirrors stored config values onto SettingUnit rows and writes changes back.
 * A row click arrives as a "SettingSwitch" code of row*100+option; SwitchBak decodes it, updates
 * Config, and RefreshState redraws every row. Rows from index 5 on are quality sub-settings that
 * can be edited only in the custom state. Awake also clones one button per SDK system button from
 * a sample, and RefreshView sets the version, the bind and gift buttons and the clear button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class SysSettingPage : View
{

		public UIButton bindBtn;
		public UIButton giftBtn;
		public UILabel version;
	public TweenPosition tweenPosition;
	public List<SettingUnit> units;
	public UIButton clearBtn;

	public UIGrid grid_systemButtons;
	public UIButton sample_systemButton;

    /// <summary>
    /// Index of the first quality sub-setting row; the rows before it can always be edited, so
    /// units needs at least this many entries.
    /// </summary>
    const int qualitySubSetIndex = 5; 


	public override bool FullScreen {
		get { return false; }
	}

    void Awake(){
        // Added here and removed in OnDestroy, so the listener stays live while the page is
        // hidden.
        Single<EventManager>.Instance.AddListener<int>("SettingSwitch", SwitchBak);
		tweenPosition.ResetToOriginer();

		var systemButtons = SDKManager.GetSystemButtonList();
		foreach (var systemButtonThisName in systemButtons) {
			// Copied per iteration so each click handler passes its own button name.
			var thisName = systemButtonThisName;
			var systemButtonObj = NGUITools.AddChild(grid_systemButtons.gameObject, sample_systemButton.gameObject);
			systemButtonObj.GetComponentInChildren<UILabel>().text = Localization.Format("SystemButtons_"+thisName.ToString());
			// Removes the handlers copied from the sample, leaving only OnSystemButton.
			systemButtonObj.GetComponent<UIButton>().onClick.Clear();

			systemButtonObj.GetComponent<UIButton>().onClick.Add(new EventDelegate(
				()=>{OnSystemButton(thisName);}
			));
		}
		// The sample is hidden only after cloning, so the clones start active while the sample
		// itself never shows.
		sample_systemButton.gameObject.SetActive(false);
		grid_systemButtons.Reposition();
	}

	void OnDestroy()
	{
        Single<EventManager>.Instance.RemoveListener<int>("SettingSwitch", SwitchBak);
	}

    public void ClearLocalData() {
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel,string.Empty,Localization.Get("confirmClear"), (string s) => {
            // Only a "confirm" answer clears local data, resets the unpack check flag and relogs.
            if (s == "confirm") {
                GameCore.Config.ClearLocalData();
                Single<UnPackMgr>.Instance.hasChecked = false;
                GameCore.MonoSingle<GameLogical>.Instance.Relogin(false);
            }
        });
    }

    void SwitchBak(int id) {
        int i = 0;
        int j = 0;

        // e.g. 401 decodes to row 4, option 1. Boolean rows are on only for option 0; rows 4 and 7
        // cast the option straight to an enum. Unknown rows only trigger a redraw.
        i = id / 100;
        j = id % 100;
        switch (i) {
        case 0:
                GameCore.Config.MusicOpen = (j == 0);
                break;
        case 1:
                GameCore.Config.SoundOpen = (j == 0);
                break;
        case 2:
                GameCore.Config.ShowHat = (j == 0);
                break;
        case 3:
                GameCore.Config.ShowWings = (j == 0);
                break;
        case 4:
                GameCore.Config.SettingState = (SETSTATE)(j);
                break;
        case 5:
                GameCore.Config.LOWFPS = (j == 0);
                break;
        case 6:
                GameCore.Config.Hdr = (j == 0);
                break;
        case 7:
                GameCore.Config.Quality = (QUALITY)(j);
                break;
        default:
                break;
        }

        RefreshState();
    }

    /// <summary>
    /// Highlights the option matching the row's config value, with true mapped to option 0;
    /// isActive false disables the row's buttons. An id at or above units.Count throws.
    /// </summary>
    void Init(int id, bool isActive = true) {

        switch (id) {
        case 0:
                units[id].Switch(GameCore.Config.MusicOpen);
                break;
        case 1:
                units[id].Switch(GameCore.Config.SoundOpen);
                break;
        case 2:
                units[id].Switch(GameCore.Config.ShowHat);
                break;
        case 3:
                units[id].Switch(GameCore.Config.ShowWings);
                break;
        case 4:
                units[id].Switch((int)GameCore.Config.SettingState);
                break;
        case 5:
                units[id].Switch(GameCore.Config.LOWFPS);
                break;
        case 6:
                units[id].Switch(GameCore.Config.Hdr);
                break;
        case 7:
                units[id].Switch((int)GameCore.Config.Quality);
                break;
        default:
            break;
        }

        units[id].SetBtnState(isActive);
    }

	void OnFinish(){

	}
	
	public void CloseBtnClick()
	{
		Single<UIHandler>.Instance.ShowLastPage();
	}

	void OnDisable() {
		tweenPosition.ResetToOriginer ();
	}

    void RefreshState() {
        for (int i = 0; i < qualitySubSetIndex; i++) {
            Init(i);
        }

        // In the custom state the quality rows can be edited; otherwise they show their values but
        // their buttons are disabled.
        if (GameCore.Config.SettingState == GameCore.SETSTATE.CUSTIOM) {
			for (int i = qualitySubSetIndex; i < units.Count; i++) {
                Init(i);
            }
        } else {
			for (int i = qualitySubSetIndex; i < units.Count; i++) {
                Init(i, false);
            }
        }
    }

	public override void RefreshView()
	{
		base.RefreshView ();
        RefreshState();
        tweenPosition.onFinished.Clear ();
		tweenPosition.Play (true);
        Blocker.Instance.SetCallback(CloseBtnClick);


		version.text = GameCore.Config.FullVersionName;
		Utility.SetBtnState (bindBtn, StaticDatar.IsLoaded);

        // The bind and gift buttons show only when the page was opened without an argument.
        if (string.IsNullOrEmpty(arg)) {
            bindBtn.gameObject.SetActive(true);
            giftBtn.gameObject.SetActive(true);
        } else {
            bindBtn.gameObject.SetActive(false);
            giftBtn.gameObject.SetActive(false);
        }
        //App singleaccount support
        bool IsMultipleLogin = bool.Parse(GetStatic ("open-switch-account", "false"));

        clearBtn.gameObject.SetActive(IsMultipleLogin);
	}

	public void OnSystemButton(SystemButton name)
	{
		// These flows ask for confirmation before passing the button on; every other flow passes
		// it straight to the SDK.
		switch(SDKManager.Flow) {
		case SDKManager.FlowType.EvnorioGamesAndroid:
		case SDKManager.FlowType.EvnorioGamesIOS:
		case SDKManager.FlowType.EvnorioGamesEditor:
			CoroutineService.Start (EvnorioGameOnSwitchAccountTask (name));
			break;
		default:
			SDKManager.OnSystemButton(name);
			break;
		}
	}
	IEnumerator EvnorioGameOnSwitchAccountTask(SystemButton butotnName)
	{
		string choice = null;
		// choice stays null unless the dialog callback runs, and then nothing happens.
		yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmCancel, "SWITCH_ACCOUNT?",(string _choice)=>{choice = _choice;});
		if (choice == "confirm") {
			GameRooter.autoTouchFacadePage = true;
			// The relogin starts before the button is forwarded to the SDK.
			MonoSingle<GameLogical>.Instance.Relogin (true);
			SDKManager.OnSystemButton (butotnName);
		}
	}
	public string GetStatic(string key, string default_) {
		// A missing key returns the given default rather than throwing.
		if (!StaticDatar.G.m_base_dic.ContainsKey (key)) {
			return default_;
		}
		return StaticDatar.G.m_base_dic [key].val;
	}

	public void OnAnnounce()
    {
        Single<UIHandler>.Instance.ShowPage("AnnouncePage");
	}
	
	public void OnBind()
	{
		Single<UIHandler>.Instance.ShowPage("BindCodePage");
	}
	public void OnGift()
	{		
		Single<UIHandler>.Instance.ShowPage("InventionCodePage");
	}


}
