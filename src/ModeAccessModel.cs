/*
 * Data record for one entry on a play-mode page: display text, lock state and limits, notification
 * source and click handling, filled by PlayModePage and read by ModeAccessNode.
 */
using GameCore;
using UnityEngine;
using NetworkFrame;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class ModeAccessModel
{
    /// <summary>
    /// Ids above 12 count as adventure events, and PlayModePage reads their List&lt;JDevent&gt;
    /// from ReleatedInfo.
    /// </summary>
    public bool isAdventureEvent { get { return id > 12; } }
	public object ReleatedInfo;
	public string IconSpriteName;
	public string Name;
    public string Infomation = string.Empty;
	public string RelatedPageName = "a";
	public bool IsLocked;
    public string LevelLimit;
    public string StageLimit;
    public bool tagListener = false;
    public int id;
    public int order;
    public string groupName;
    public string NotificationMgr = string.Empty;
    public EventDelegate OnClickCallback;
}
