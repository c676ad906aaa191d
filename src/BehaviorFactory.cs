/*
 * Builds a small behaviour tree in code when the object starts, with an entry task over a selector
 * that has a single Log child, attaches it to a new BehaviorTree component and starts it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 行为树工厂
/// </summary>
public class BehaviorFactory : MonoBehaviour 
{
	public ExternalBehavior ExternalTree;

	private void Start()
	{
		CreateBehaviorTree (gameObject);
	}

	void CreateBehaviorTree(GameObject go)
	{
		BehaviorTree bt = go.AddComponent<BehaviorTree>();
		// Keeps the tree from starting on its own before a behaviour source has been assigned
		// below.
		bt.StartWhenEnabled = false;

		BehaviorSource tree = new BehaviorSource();
		var entry = new EntryTask ();
		entry.NodeData = new NodeData ();
		var selector = new Selector ();
		selector.NodeData = new NodeData ();
		selector.NodeData.Offset = new UnityEngine.Vector2 (0, 100);
		var log = new Log ();
		log.NodeData = new NodeData ();
		log.NodeData.Offset = new UnityEngine.Vector2 (0, 100);
		log.text = "1111";
		log.logError = new SharedBool ();
		entry.AddChild (selector, 0);
		selector.AddChild (log, 0);
		// The selector is the root task; the entry task serves only as the selector's parent.
		tree.RootTask = selector;
		tree.HasSerialized = true;
		tree.Owner = bt;

		// With RestartWhenComplete set, the tree runs again each time it finishes.
		bt.RestartWhenComplete = true;
		bt.SetBehaviorSource(tree);
		bt.EnableBehavior();
		BehaviorManager.instance.RestartBehavior(bt);
	}
}
