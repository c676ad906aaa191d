// The plug-in stand-ins' behaviour that the program's jobs rest on: behaviour trees ticking their
// tasks, obscured values counting like plain ones, iTween moving objects over the engine's time.
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

public class PluginsTests
{
	class Flag : Conditional
	{
		public bool Up;
		public override TaskStatus OnUpdate() { return Up ? TaskStatus.Success : TaskStatus.Failure; }
	}

	class Work : BehaviorDesigner.Runtime.Tasks.Action
	{
		public string Name;
		public int Ticks;
		public List<string> Log;
		public override TaskStatus OnUpdate() { Log.Add(Name); return --Ticks > 0 ? TaskStatus.Running : TaskStatus.Success; }
		public override void OnEnd() { Log.Add(Name + " end"); }
	}

	[Fact]
	public void BehaviorFactoryTreeLogsEveryFrameAndRestarts()
	{
		var logged = new List<string>();
		Application.LogCallback handler = (text, stack, type) => logged.Add(text);
		Application.logMessageReceived += handler;
		try
		{
			new GameObject("factory").AddComponent<BehaviorFactory>();
			for (int i = 0; i < 4; i++)
				EngineHost.RunFrame(0.1f);
		}
		finally
		{
			Application.logMessageReceived -= handler;
		}
		Assert.True(logged.FindAll(text => text == "1111").Count >= 2);
	}

	[Fact]
	public void LowerPriorityAbortInterruptsTheRunningBranch()
	{
		var log = new List<string>();
		var flag = new Flag();
		var urgent = new Sequence { AbortType = AbortType.LowerPriority };
		urgent.AddChild(flag, 0);
		urgent.AddChild(new Work { Name = "urgent", Ticks = 1, Log = log }, 1);
		var idle = new Sequence();
		idle.AddChild(new Work { Name = "idle", Ticks = 100, Log = log }, 0);
		var root = new Selector();
		root.AddChild(urgent, 0);
		root.AddChild(idle, 1);
		var tree = new GameObject("tree").AddComponent<BehaviorTree>();
		tree.SetBehaviorSource(new BehaviorSource { RootTask = root });
		tree.RestartWhenComplete = true;
		tree.EnableBehavior();

		EngineHost.RunFrame(0.1f);
		EngineHost.RunFrame(0.1f);
		Assert.Equal(new[] { "idle", "idle" }, log);
		flag.Up = true;
		EngineHost.RunFrame(0.1f);
		Assert.Equal(new[] { "idle", "idle", "idle end", "urgent", "urgent end" }, log);
		Object.DestroyImmediate(tree.gameObject);
	}

	[Fact]
	public void SkillAreaLineScalesByItsObscuredDistance()
	{
		var line = new GameObject("line").AddComponent<SkillAreaLine>();
		line.head = new GameObject("head");
		line.tail = new GameObject("tail");
		line.SetInfo(new GameObject("owner"), 200);
		Assert.Equal(1.5f, line.tail.transform.localScale.z, 4);
		Assert.Equal(2f, line.head.transform.localPosition.z, 4);
	}

	[Fact]
	public void LobbyCameraFollowsItsTargetThroughITween()
	{
		var camera = new GameObject("lobby camera").AddComponent<LobbyCamera>();
		camera.offset = new Vector3(0, 5, 0);
		var target = new GameObject("target");
		target.transform.position = new Vector3(10, 0, 0);
		camera.Follow(target);
		EngineHost.RunFrame(0.5f);
		Assert.InRange(camera.transform.position.x, 1f, 9.99f);
		EngineHost.RunFrame(0.6f);
		EngineHost.RunFrame(0.1f);
		Assert.Equal(new Vector3(10, 5, 0), camera.transform.position);
		Assert.Equal(70f, camera.transform.eulerAngles.y, 3);
		Assert.Empty(camera.GetComponents<iTween>());
	}
}
