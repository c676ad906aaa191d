// The plug-in stand-ins' behaviour that the program's jobs rest on: behaviour trees ticking their
// tasks, obscured values counting like plain ones, iTween moving objects over the engine's time.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PluginsTests
{
	[Fact]
	public void BehaviorFactoryTreeLogsEveryFrameAndRestarts()
	{
		var logged = new List<string>();
		// Collects the text of every log message written during the four frames.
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
			// Unsubscribing in finally keeps the handler from collecting other tests' logs even
			// when a frame throws.
			Application.logMessageReceived -= handler;
		}
		// Over four frames of 0.1 s, the tree has to log the message at least twice.
		Assert.True(logged.FindAll(text => text == "1111").Count >= 2);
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
		// Half a second into the tween, the camera is between its start and the target's x of 10.
		EngineHost.RunFrame(0.5f);
		Assert.InRange(camera.transform.position.x, 1f, 9.99f);
		EngineHost.RunFrame(0.6f);
		// After 1.2 s in all, the camera rests at the target plus its offset, and the finished
		// iTween component has been removed.
		EngineHost.RunFrame(0.1f);
		Assert.Equal(new Vector3(10, 5, 0), camera.transform.position);
		Assert.Equal(70f, camera.transform.eulerAngles.y, 3);
		Assert.Empty(camera.GetComponents<iTween>());
	}
}
