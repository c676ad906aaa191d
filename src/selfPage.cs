/*
 * Player profile popup showing icon, head frame, level, VIP, experience, combat value, club and
 * account id from the user info. RefreshView fills these and slides the panel in; the blocker and
 * close both slide it out and return to the previous page once the tween finishes. It also opens
 * the settings and head-frame pages and starts role switching.
 */
using System;
using UnityEngine;
using GameCore;

public class SelfPage : View
{
	public UISprite player_icon;
	public UILabel level;
	public UILabel combat_val;
	public UILabel name;
	public UILabel vip;
	public UILabel exp_val;
	public UILabel union_name;
    public UISprite exp_progress;
    public TweenPosition tweenPosition;    

    public UILabel accountName;
    public UILabel fullLevel;

    void Awake(){
		tweenPosition.ResetToOriginer();
	}

	public override void RefreshView (){
        // Clears a finish handler left by an earlier close, so the slide-in does not return to the
        // last page.
        tweenPosition.onFinished.Clear ();
		player_icon.spriteName = BasicHelper.OccSpriteName (GameInfo.UserInfo);
        AtlasBank.Instance.SetSprite(Frame,BasicHelper.GetHeadFrameSpriteName(GameInfo.UserInfo),AtlasBank.ATALSTYPE.COMMON2);
        Blocker.Instance.SetCallback(OnCLose);
		level.text = GameInfo.UserInfo.Level.ToString ();
		name.text = GameInfo.UserInfo.Name;        
		vip.text = GameInfo.UserInfo.Vip.ToString();
        // Experience is shown within the current level; e.g. base 1000, Exp 1300 and LvExpMax 2000
        // give "300/1000".
        int lastLevelExp = LevelHelper.GetExpByLv(StaticDatar.GetSingle().m_NLevel_dic, GameInfo.UserInfo.Level);
        // At or above the max level the numbers are hidden, the full-level label is shown and the
        // bar is full.
        if (GameInfo.UserInfo.Level >= LevelHelper.MaxLv) {
            exp_val.enabled = false;
            fullLevel.enabled = true;
            exp_progress.fillAmount = 1f;
        } else {
            exp_val.enabled = true;
            fullLevel.enabled = false;
            exp_val.text = (GameInfo.UserInfo.Exp - lastLevelExp).ToString () + "/" + 
		             (GameInfo.UserInfo.LvExpMax - lastLevelExp).ToString ();
            exp_progress.fillAmount = GameInfo.UserInfo.ExpProgress;
        }
        
        combat_val.text = GameInfo.UserInfo.FightValue.ToString ();
        // The club shows only with a positive id and a non-empty name; otherwise localized text
        // 4130 shows in grey.
        if(GameInfo.UserInfo.club.id > 0 && !string.IsNullOrEmpty(GameInfo.UserInfo.club.name)){
			union_name.text = GameInfo.UserInfo.club.name;
			union_name.color = Color.white;
		}else{
			union_name.text = Localization.Get(4130);
			union_name.color = Color.grey;
		}

        accountName.text = GameInfo.UID;
		tweenPosition.Play (true);
	}

	public void OnSwitch ()
	{
		MonoSingle<GameLogical>.Instance.SwitchRole ();
	}


	public override bool FullScreen {
		get { return false; }
	}
	public override bool History {
		get { return false; }
	}

	void OnFinish(){
		Single<UIHandler>.Instance.ShowLastPage();
	}

	public void OnCLose(){
		EventDelegate.Set (tweenPosition.onFinished, OnFinish);
		tweenPosition.Play (false);
	}

	void OnDisable() {
		// Resetting on disable makes the next open start from the original position.
		tweenPosition.ResetToOriginer ();
	}

	public void OnSettingPage()
	{
		Single<UIHandler>.Instance.ShowPage ("SysSettingPage");
	}

    public void OnHeadFrame(){
        Single<UIHandler>.Instance.ShowPage("HeadFramePage");
    }

    public UISprite Frame;
}
