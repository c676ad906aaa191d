/*
 * A test-mode MonoBehaviour that maps keys to debug actions such as relogin, reconnect, raising
 * the level or stage, replaying a guide step and previewing a plot. The G key toggles edit mode,
 * in which OnGUI draws a panel with the last notified object path and method, the current page and
 * GuideCenter's step markers. NotifyMsg and page-switch events fill the panel's fields through
 * listeners added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using GameCore;

public class GuideEditor : MonoBehaviour {

    string GoPath = string.Empty;
    string method = string.Empty;
    string page = string.Empty;
    bool editMode = false;
    /// <summary>
    /// Left edge that centers the panel horizontally; set once in Awake from the screen width.
    /// </summary>
    int groupx;
    /// <summary>
    /// Never assigned, so the panel sits at the top edge.
    /// </summary>
    int groupy;
    int groundWidth = 700;
    int groundHeight = 90;
    int lv = 0;	
	// Use this for initialization
	void Awake () 
    {
        Single<GameCore.EventManager>.Instance.AddListener<string>("NotifyMsg", UpdateData);
        Single<GameCore.EventManager>.Instance.AddListener<string>("NotifyMsg", UpdateData);
        Single<GameCore.EventManager>.Instance.AddListener<string>(GameCore.EVENTTYPE.SWITCH_PAGE.ToString(), UpdatePageName);
        groupx = (Screen.width - groundWidth) / 2 ;
    }      
    void OnDestroy()
    {
        Single<GameCore.EventManager>.Instance.RemoveListener<string>("NotifyMsg", UpdateData);
        Single<GameCore.EventManager>.Instance.RemoveListener<string>(GameCore.EVENTTYPE.SWITCH_PAGE.ToString(), UpdatePageName);
    }
    void UpdatePageName(string pageName)
    {
        page = pageName;
    }
    /// <summary>
    /// Reads "path&amp;method". Split always returns at least one part, so GoPath is always
    /// replaced, while method keeps its old value when there is no '&amp;'.
    /// </summary>
    void UpdateData(string info)
    {
        string[] args = info.Split('&');
        if (args.Length >= 1)
        {
            GoPath = args[0];
        }
        if (args.Length >= 2)
        {
            method = args[1];
        }
    }
    void Update()
    {
        // Every key action and the panel's edit toggle need GameLogical's test mode.
        if (!MonoSingle<GameCore.GameLogical>.Instance.test_mode)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            UIHandler.Instance.ShowDialog(GameCore.DialogStyle.DS_ConfirmOnly, string.Empty, "Relogin Test", (m) =>
            {
                MonoSingle<GameCore.GameLogical>.Instance.Relogin(false);
            }, true,"detailinfotest");
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            UIHandler.Instance.ShowDialog(GameCore.DialogStyle.DS_ConfirmOnly, string.Empty, "Reconnect Test", (m) =>
            {
                MonoSingle<GameCore.GameLogical>.Instance.ReConnect();
            }, true, "detailinfotest");
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            UIHandler.Instance.ShowDialog(GameCore.DialogStyle.DS_ConfirmOnly, string.Empty, "Socket connect Test", (m) =>
            {
                MessageCenter.GetSingle().Test();
            }, true, "detailinfotest");
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            editMode = !editMode;
            Debug.Log("Set Guide Edit Mode " + editMode);
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            //System Open
            UIHandler.Instance.ShowPage("CGPage");
        }
        if (Input.GetKeyDown(KeyCode.F7))
        {
            GameInfo.ResetInfo();
        }
        // Raises the level by one and sets cacheLevelUp to 1, so CheckLevelUp treats it as a
        // one-level gain for system opens.
        if (Input.GetKeyDown(KeyCode.L))
        {
            //升级到下一级
            UIHandler.Instance.HideControl("LevelUpPage");
            int lv = GameInfo.UserInfo.Level;
            GameInfo.UserInfo["lv"] = lv + 1;
            GuideCenter.Instance.cacheLevelUp = 1;
            //System Open
            GuideCenter.Instance.CheckLevelUp();
            Debug.Log("Set Guide Edit Mode " + editMode);
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            //提升翅膀等级
            WingInfo wing = GameInfo.UserInfo.Wing;
            wing.id = (wing.id = wing.id + 1) % StaticDatar.GetSingle().m_wingList_list.Count + 100;
            UIScene.Instance.ResetSelfAavatar();
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            //升级到下一关卡
            UIHandler.Instance.HideControl("LevelUpPage");
            // step[0] is the value the panel shows as the passed stage; a 0 is replaced with 101
            // before the next stage is looked up.
            if (GameInfo.UserInfo.step != null)
            {
                if (GameInfo.UserInfo.step[0] == 0)
                {
                    GameInfo.UserInfo.step[0] = 101;
                }
                GameInfo.UserInfo.step[0] = RiskState.Instance.GetNextStage(GameInfo.UserInfo.step[0]);
                Debug.Log("Set Guide Step:" + GameInfo.UserInfo.step[0]);
                // isFirstChallenge is true only for this CheckNewOpen call, so entries unlocked by
                // the new stage can trigger.
                RiskState.Instance.isFirstChallenge = true;
                GuideCenter.Instance.CheckNewOpen();
                RiskState.Instance.isFirstChallenge = false;
				UIHandler.Instance.ShowPage("MainPage");
            }
        }
        if (Input.GetKeyDown(KeyCode.U))
        {
            Debug.Log("GameCore.GameInfo.UID:" + GameInfo.UID);
        }

		if (Input.GetKeyDown(KeyCode.J))
		{
            // Replays GameLogical's test_guide_step from its start.
            GuideCenter.Instance.SetStep(MonoSingle<GameLogical>.Instance.test_guide_step);
            GuideCenter.Instance.DoStep();
		}	

        if (Input.GetKeyDown(KeyCode.Q))
        {
            MonoSingle<GameLogical>.Instance.QuitGameWithDialog(null);
        }
        // Plot preview works only on an idle FightPage whose current stage has plots.
        if (Input.GetKeyDown(KeyCode.P) &&
            UIHandler.Instance.CurrentPageName.Equals("FightPage") &&
            FightState.Instance.currentFightType == FightType.IDLE &&
            GuideCenter.Instance.HasPlots(RiskState.Instance.CurrentStageID))
        {
            PlotControl.Instance.SetInfo(RiskState.Instance.CurrentStageID, null, true, false);
            UIHandler.Instance.ShowControl("PlotControl", (GameObject go) =>
            {
                go.GetComponent<PlotControl>().SetInfo(RiskState.Instance.CurrentStageID, null, false, false);
            });
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            UIHandler.Instance.ShowPage("CarnivalPage");
        }
    }
    void OnGUI()
    {
        if (!editMode)
        {
            return;
        }
        GUI.BeginGroup(new Rect(groupx, groupy, groundWidth, groundHeight));
        GUI.Box(new Rect(0, 0, groundWidth, groundHeight), "");
        GUI.Label(new Rect(0, 2, 100, 20), "按钮路径:");
        GUI.Label(new Rect(0, 24, 100, 20), "触发函数:");
        GUI.Label(new Rect(0, 46, 100, 20), "当前页面:");
        GUI.Label(new Rect(0, 68, 100, 20), "引导步骤:");
        GUI.TextField(new Rect(80, 2, 500, 20), GoPath);
        GUI.TextField(new Rect(80, 24, 500, 20), method);
        GUI.TextField(new Rect(80, 46, 500, 20), page);

        int passedGkid = 0;
        // Shows 0 when there is no passed-stage list or it is empty.
        if (GameInfo.UserInfo.step != null && GameInfo.UserInfo.step.Count > 0)
        {
            passedGkid = GameInfo.UserInfo.step[0];
        }
        int currentGkid = RiskState.Instance.CurrentStageID;
        GUI.TextField(new Rect(80, 68, 500, 20), "  step:" + GuideCenter.Instance.curStep + "   passedGkid:" + passedGkid + "  currentGkid:" + currentGkid + "  force end:" + GuideCenter.Instance.FORCE_END_STEP + "  all end:" + GuideCenter.Instance.END_STEP);
        GUI.EndGroup();
    }
}
