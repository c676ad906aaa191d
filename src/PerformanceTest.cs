/*
 * Provides a debug overlay and static switches for performance testing; all of it is inert unless
 * Awake sets IsEnable. OnGUI draws a panel toggle button and a label counting garbage-collection
 * events per minute. When the panel is open, it also shows controls for AI, effects, skill detail,
 * named update-rate checkers and the target frame rate. Other code reads the static flags, calls
 * CheckUpdate to throttle named updates and calls RecordGCEvent to log collections. Update drops
 * GC timestamps older than 60 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PerformanceTest : MonoBehaviour
{
#region member
	//AI开关
	public static bool IsEnable = false;
	
	public static bool EnableAI = true;
	
	//特效开关
	public static bool EnableEffect = true;
	
	//频率监控开关
	public static bool EnableUpdateChecker = false;
	
	private static bool ShowGCRate = false;
	
	// test field
	private static string[] mOccFields = new string[] 
	{"WARRIOR", 
	"PALADIN", 
	"RUGUE", 
	"HUNTER", 
	"MAGE", 
	"PRIEST" 
	};
	
	private static Dictionary<string, UpdateRateChecker> mUpdateCheckers = new Dictionary<string, UpdateRateChecker>();
	
	private static string CheckerSelected = string.Empty;
	
	public static int OccIndex = 0;
	
	private bool mShowDetailGUI = true;
	
	private Vector2 scrollPosition = Vector2.zero;
	
	// gui style
	private GUIStyle toggleStyle;
	private GUIStyle btnStyle;
	private GUIStyle tfStyle;
	private GUIStyle lbStyle;
	
	private string updateIntervalStr = string.Empty;
	
	private string frameRateStr = string.Empty;
	
	//复杂技能开关
	public static bool lowSkillEffect = false;
	
	private static List<float> GCEventTimeStampList = new List<float>();
#endregion
	
#region MonoBehaviour			
	void Awake(){
		IsEnable = DebugConfiger.GetSingle().PerformanceConfig();
	}
	
	private void InitDefaultUpdateChecker(){
		float result = 0.0f;
		CheckUpdate("Core AI Brain",0.01f,out result);
		CheckUpdate("Core Sprite",0.01f,out result);
		CheckUpdate("Client Sprite",0.01f,out result);
	}
	
	private void OnGUI(){
		
		if(!IsEnable)return;
		
		// Styles are built lazily here because GUI.skin can only be read inside OnGUI.
		if(toggleStyle == null){
			toggleStyle = new GUIStyle(GUI.skin.toggle);
			toggleStyle.fontSize = 20;
		}
		if(btnStyle == null){
			btnStyle = new GUIStyle(GUI.skin.button);
			btnStyle.fontSize = 20;
		}
		if(tfStyle == null){
			tfStyle = new GUIStyle(GUI.skin.textField);
			tfStyle.fontSize = 20;
		}
		if(lbStyle == null){
			lbStyle = new GUIStyle(GUI.skin.label);
			lbStyle.fontSize = 20;
		}
		
		// GC events are only recorded after the overlay has been drawn once, since this is where
		// ShowGCRate turns on.
		ShowGCRate = true;
		
		SetGUI(PerformanceTestType.ShowGUIBtn);
		SetGUI(PerformanceTestType.GCRate);
		
		// The detail panel is drawn when mShowDetailGUI is false; the corner button then reads
		// HIDE.
		if(!mShowDetailGUI){
			GUILayout.BeginHorizontal();
			
			GUILayout.BeginVertical();
			SetGUI(PerformanceTestType.AISwitch);
			SetGUI(PerformanceTestType.EffectSwitch);
			SetGUI(PerformanceTestType.ChangeShader);
			SetGUI(PerformanceTestType.ChangeOccupation);
			
			SetGUI(PerformanceTestType.UpdateCheckerSwitch);
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical(GUILayout.MinWidth(200));
			SetGUI(PerformanceTestType.UpdateChecker);
			SetGUI(PerformanceTestType.UpdateCheckerFrameRate);
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical(GUILayout.MinWidth(200));
			SetGUI(PerformanceTestType.SkillComplexity);
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical(GUILayout.MinWidth(200));
			SetGUI(PerformanceTestType.FrameRate);
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
		}
	}
	
	private void SetGUI(PerformanceTestType type){
		float w = 75;
		float h = 30;
		
		switch(type){
			case PerformanceTestType.AISwitch:
				EnableAI = GUILayout.Toggle(EnableAI,"Enable AI",toggleStyle);
				break;
			case PerformanceTestType.EffectSwitch:
				EnableEffect = GUILayout.Toggle(EnableEffect,"Enable Effect",toggleStyle);
				break;
			case PerformanceTestType.ChangeShader:
				break;
			case PerformanceTestType.ChangeOccupation:
				break;
			case PerformanceTestType.UpdateCheckerSwitch:
				// Default checkers are seeded only on the off-to-on transition, not on every frame
				// the toggle stays on.
				bool old = EnableUpdateChecker;
				EnableUpdateChecker = GUILayout.Toggle(EnableUpdateChecker,"Enable Update Checkers",toggleStyle);
				if(!old && EnableUpdateChecker){
					InitDefaultUpdateChecker();
				}
				break;
			case PerformanceTestType.UpdateChecker:
				if(EnableUpdateChecker){
					scrollPosition = GUILayout.BeginScrollView(scrollPosition);
					foreach(KeyValuePair<string,UpdateRateChecker> pair in mUpdateCheckers){
						// Toggles in button style act as a single selection: the pressed one
						// matches CheckerSelected, and clicking it again leaves it selected.
						bool check = GUILayout.Toggle(CheckerSelected == pair.Key,pair.Key + ": " + pair.Value.GetInterval(),btnStyle,GUILayout.MinHeight(100));
						if(check){
							CheckerSelected = pair.Key;
						}
					}
					GUILayout.EndScrollView();
					
				}
				break;
			case PerformanceTestType.UpdateCheckerFrameRate:
				if(EnableUpdateChecker){
					updateIntervalStr =GUILayout.TextField(updateIntervalStr,tfStyle);
					float interval = 0.0f;
					bool _setinterval = GUILayout.Button("Set Update Interval",btnStyle);
					// The interval applies only when the text parses and a checker is selected;
					// CheckerSelected starts empty, so nothing changes until one is picked.
					if(_setinterval && float.TryParse(updateIntervalStr,out interval)){
						if (mUpdateCheckers.ContainsKey(CheckerSelected)) {
							mUpdateCheckers[CheckerSelected].SetInterval(interval);
						}
					}
				}
				break;
			case PerformanceTestType.FrameRate:
				frameRateStr = GUILayout.TextField(frameRateStr,tfStyle);
				int newframeRate = 0;
				if((GUILayout.Button("Set Frame Rate",btnStyle)
					&& int.TryParse(frameRateStr,out newframeRate))){
					Application.targetFrameRate = newframeRate;
				}
				break;
			case PerformanceTestType.ShowGUIBtn:
				bool _show = GUI.Button(new Rect(0,Screen.height - h,w,h),(mShowDetailGUI ? "SHOW" : "HIDE"), btnStyle);
				if (_show) {
					mShowDetailGUI = !mShowDetailGUI;
					// Game input is locked while the detail panel is open and unlocked when it is
					// hidden.
					Single<GameCore.EventManager>.Instance.SendEvent(mShowDetailGUI ? "InputUnlock" : "InputLock");
				}
				break;
			case PerformanceTestType.GCRate:
				if(ShowGCRate){
					GUI.Label(new Rect(w + 20 ,Screen.height - h ,w,h),GCEventTimeStampList.Count.ToString() + "/min",lbStyle);
				}
				break;
			case PerformanceTestType.SkillComplexity:
				// The two toggles behave like radio buttons: checking one sets lowSkillEffect, and
				// unchecking the active one does nothing.
				bool low =GUILayout.Toggle(lowSkillEffect,"Low Skill Effect",toggleStyle);
				if (low) {
					lowSkillEffect = low;
				}
				bool high = GUILayout.Toggle(!lowSkillEffect,"Hight Skill Effect",toggleStyle);
				if (high) {
					lowSkillEffect = !high;
				}
				break;
		}
	}
	
	/// <summary>
	/// Returns true, with deltaTime -1, whenever testing or checking is off; otherwise the named
	/// checker, created on the first call with that interval, decides. Later calls with the same
	/// name ignore their interval.
	/// </summary>
	public static bool CheckUpdate(string name,float interval,out float deltaTime){
	
		deltaTime = -1f;
		
		if(!IsEnable) return true;
		
		if(EnableUpdateChecker){
			
			if (!mUpdateCheckers.ContainsKey (name)) {
				mUpdateCheckers.Add(name,new UpdateRateChecker(interval));
			}
			
			return mUpdateCheckers[name].CheckFrequency(out deltaTime);
		}
			
		return true;
	}
	
	public static void RecordGCEvent(){
		if(!IsEnable)return;
		
		if(ShowGCRate){
			GCEventTimeStampList.Add(Time.time);
		}
	}
	
	void Update () {
		
		if(!IsEnable)return;
		
		int index = -1;
		// Timestamps are appended in time order, so index ends at the last stale one, and removing
		// index+1 entries from the front drops every stale entry; e.g. at time 100, [10, 50, 80]
		// loses only 10 and shows 2/min.
		for(int i=0;i<GCEventTimeStampList.Count;++i){
			if(GCEventTimeStampList[i] < (Time.time-60))
			index = i;
		}
		for(int i=0;i<=index;++i){
			GCEventTimeStampList.RemoveAt(0);
		}
	}
#endregion
}
