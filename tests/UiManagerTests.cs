// The managers the interface rests on: named events, timers, chained processes, the resource bank
// kept across scene changes, and the binding of a view's marked fields to its objects.
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using Xunit;

public class UiManagerTests
{
    [Fact]
    public void EventsReachTheirListenersUntilRemoved()
    {
        var events = new EventManager();
        var got = new List<string>();
        System.Action<int> first = null;
        System.Action<int> second = n => got.Add("second " + n);
        // first removes second while the Score event is being dispatched.
        first = n => { got.Add("first " + n); events.RemoveListener("Score", second); };
        events.AddListener("Score", first);
        events.AddListener("Score", second);
        events.AddListener("Other", () => got.Add("other"));

        // Only "first 3" is recorded, so the removal made inside first takes effect before
        // second's turn in the same dispatch.
        events.SendEvent("Score", 3);
        Assert.Equal(new[] { "first 3" }, got);

        // With both Score listeners removed, Score 4 reaches nobody. Other, sent with no argument,
        // reaches its parameterless listener.
        events.RemoveListener("Score", first);
        events.SendEvent("Score", 4);
        events.SendEvent("Other");
        Assert.Equal(new[] { "first 3", "other" }, got);
    }

    [Fact]
    public void TimersWaitLoopAndSurviveClearOnlyWhenGlobal()
    {
        var timers = new TimerMgr();
        var got = new List<string>();
        timers.Wait("once", 1f, () => got.Add("once"));
        timers.Loop("tick", 0.5f, () => got.Add("tick"));
        timers.GlobalWait("kept", 2f, () => got.Add("kept"));

        // At 0.6 seconds only tick (0.5) is due. At 1.2 seconds once (1.0) fires before tick's
        // second call, and once is then gone.
        timers.Update(0.6f);
        Assert.Equal(new[] { "tick" }, got);
        timers.Update(0.6f);
        Assert.Equal(new[] { "tick", "once", "tick" }, got);
        Assert.False(timers.Has("once"));

        // A second Wait under the same name replaces the first. Clear then drops it and tick, so
        // neither "again" nor "replaced" is ever recorded.
        timers.Wait("once", 0.1f, () => got.Add("again"));
        timers.Wait("once", 0.1f, () => got.Add("replaced"));
        timers.Clear();
        Assert.False(timers.Has("tick"));
        // kept has seen 0.6 + 0.6 + 1 = 2.2 seconds, past its 2, and it survives Clear because
        // GlobalWait set it.
        timers.Update(1f);
        Assert.Equal(new[] { "tick", "once", "tick", "kept" }, got);
    }

    [Fact]
    public void ChainedProcessesRunOneAfterAnother()
    {
        var processes = new ProcessManager();
        // Registered as the shared instance and released at the end of the test.
        Single<ProcessManager>.Instance = processes;
        var got = new List<object>();
        var first = new WaitProcess(1f) { Data = "first" };
        var second = new WaitProcess(0.5f) { Data = "second" };
        first.onFinished = d => got.Add(d);
        second.onFinished = d => got.Add(d);
        first.NextProcess = second;
        processes.Add(first);
        // first is added twice, yet it finishes only once.
        processes.Add(first);

        // first needs 1 second, so nothing finishes at 0.6. At 1.2 first finishes and hands on to
        // second, which needs 0.5 and is done one 0.6 frame later. Each RunFrame advances engine
        // time, and the Update after it steps the processes.
        EngineHost.RunFrame(0.6f);
        processes.Update();
        Assert.Empty(got);
        EngineHost.RunFrame(0.6f);
        processes.Update();
        Assert.Equal(new object[] { "first" }, got);
        EngineHost.RunFrame(0.6f);
        processes.Update();
        Assert.Equal(new object[] { "first", "second" }, got);
        Single<ProcessManager>.Release();
    }

    [Fact]
    public void AResourceBankFoundInTheSceneOutlivesASceneChange()
    {
        // The private static m_single is read and cleared through reflection so that GetSingle
        // builds a new bank. The saved value is put back at the end.
        var single = typeof(ResMgr).GetField("m_single", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        object kept = single.GetValue(null);
        // A ResBank that already exists is renamed so that the lookup can find only the one made
        // here.
        GameObject keptBank = GameObject.Find("ResBank");
        if (keptBank != null) keptBank.name = "KeptBank";
        single.SetValue(null, null);
        var bank = new GameObject("ResBank");

        ResMgr.GetSingle();
        Application.LoadLevel("Next");
        // Unity's overloaded != counts a destroyed object as null, so this checks that the bank
        // survived LoadLevel.
        Assert.True(bank != null);

        // Cleanup restores the old bank's name and the saved m_single.
        Object.Destroy(bank);
        if (keptBank != null) keptBank.name = "ResBank";
        single.SetValue(null, kept);
    }

    /// <summary>
    /// Title and Icon are found by name and Ok by its path under the Hierarchy key. Missing is
    /// passed false and may stay unbound.
    /// </summary>
    class Bound
    {
        [UIComponent("Title")] public UILabel title;
        [UIComponent("Body/Buttons/Ok", UIComponentAttribute.E_KeyType.Hierarchy)] public GameObject ok;
        [UIComponent("Icon")] public Transform icon;
        [UIComponent("Missing", false)] public GameObject optional;
    }

    /// <summary>
    /// Same lookups as Bound, except that Missing is required here.
    /// </summary>
    class BoundStrict
    {
        [UIComponent("Missing")] public GameObject required;
        [UIComponent("Title")] public UILabel title;
    }

    [Fact]
    public void MarkedFieldsBindByNameAndPath()
    {
        var root = new GameObject("View");
        root.AddComponent<UIComponentDict>();
        var body = new GameObject("Body");
        body.transform.SetParent(root.transform);
        var buttons = new GameObject("Buttons");
        buttons.transform.SetParent(body.transform);
        var ok = new GameObject("Ok");
        ok.transform.SetParent(buttons.transform);
        // Title sits under Body rather than directly under the root, yet it binds by name alone.
        // Its UILabel component, not its GameObject, fills the UILabel field.
        var title = new GameObject("Title");
        title.transform.SetParent(body.transform);
        UILabel label = title.AddComponent<UILabel>();
        // added after the index was first built: a miss builds it again
        var icon = new GameObject("Icon");
        icon.transform.SetParent(root.transform);

        var bound = new Bound();
        // Returns true because the only absent object is the optional one, which stays null.
        Assert.True(UIComponentAttribute.InitComponents(root, bound));
        Assert.Same(label, bound.title);
        Assert.Same(ok, bound.ok);
        Assert.Same(icon.transform, bound.icon);
        Assert.Null(bound.optional);

        var strict = new BoundStrict();
        // A missing required object makes InitComponents return false, but the fields that can be
        // found are still bound.
        Assert.False(UIComponentAttribute.InitComponents(root, strict));
        Assert.Same(label, strict.title);
    }
}
