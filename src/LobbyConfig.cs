/*
 * On Awake, indexes the children of four scene roots. Active children of root become spawn points
 * in both BornList and transQueue, and the children of the build, effect and NPC roots are keyed
 * by name. GetSingle finds the component in the scene and caches it. Release refills only the
 * queue from root's active children, so those points can be handed out again.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

/// <summary>
/// 场景内的配置信息，可这是引用的一些很明确的东西，
/// 例如NPC，例如BORN点
/// </summary>
public class LobbyConfig : MonoBehaviour
{
	
	#region 1、出生点的相关配置信息
	public Transform root;
	public Transform buildRoot;
	public Transform effRoot;
	public Transform npcRoot;
	
	//棋盘随机点
	public List<Transform> BornList;
	
	public Dictionary<string, Transform> BuildDic = new Dictionary<string, Transform>();
	public Dictionary<string, Transform> EffDic = new Dictionary<string, Transform>();
	public Dictionary<string, Transform> NpcDic = new Dictionary<string, Transform>();
	
	public Queue<Transform> transQueue = new Queue<Transform>();
	#endregion
	
	#region 2、相关GET方法
	private static LobbyConfig _single = null;
	public static LobbyConfig GetSingle()
	{
		// The result is cached after the first successful lookup; if none is in the scene, null is
		// returned and the search repeats on the next call.
		if (_single == null)
		{
			_single = FindObjectOfType<LobbyConfig>();
		}
		return _single;
	}
	#endregion
	
	void Awake()
	{
		//1、 处理 棋盘随机点
		Transform ts = root.GetComponentInChildren<Transform>();
		// GetComponentInChildren<Transform> returns root's own Transform, so this loop walks
		// root's direct children.
		foreach (Transform t in ts)
		{
			if (t.gameObject.activeSelf)
			{
				// BornList has no initializer here and is only appended to, so it relies on its
				// serialized value.
				BornList.Add(t);
				transQueue.Enqueue(t);
			}
		}
		
		//2、 建筑
		Transform builds = buildRoot.GetComponentInChildren<Transform>();
		foreach (Transform _trans in builds)
		{
			// Dictionary.Add throws ArgumentException on a duplicate child name, unlike the NPC
			// branch below.
			BuildDic.Add(_trans.name, _trans);
		}
		
		//3、 特效
		Transform effs = effRoot.GetComponentInChildren<Transform>();
		foreach (Transform _trans in effs)
		{
			EffDic.Add(_trans.name, _trans);
		}
		
		//4、 NPC
		Transform npcs = npcRoot.GetComponentInChildren<Transform>();
		foreach (Transform _trans in npcs)
		{
			// With duplicate NPC names, the first transform is kept and the repeated name is
			// logged.
			if(!NpcDic.ContainsKey(_trans.name))
            {
                NpcDic.Add(_trans.name, _trans);
            }
            else
            {
               Debug.Log(">>>>>>>>>>>>>>>>:"+_trans.name);
            }

			
		}
	}
	
	public void Release()
	{
		// BornList and the dictionaries are left as they are; only the queue is rebuilt.
		transQueue.Clear();
		Transform ts = root.GetComponentInChildren<Transform>();
		foreach (Transform t in ts)
		{
			if (t.gameObject.activeSelf)
			{
				transQueue.Enqueue(t);
			}
		}
	}
}
