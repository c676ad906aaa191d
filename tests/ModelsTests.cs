using Xunit;

// The program's own models over the static data.
public class ModelsFilterTests
{
    [Fact]
    public void NamesHoldingAMaskedWordAreFound()
    {
        StaticDatar.Release();
        StaticDatar.G.Init("{\"MaskWord\":[{\"id\":1,\"world\":\"admin\"},{\"id\":2,\"world\":\"\"}]}");
        Assert.True(KeyWordFilter.Find("theadmin7"));
        Assert.False(KeyWordFilter.Find("Knight"));
        Assert.False(KeyWordFilter.Find(string.Empty));
    }
}

public class ModelsTimeTests
{
    // A countdown label, as the gift and shop pages run it, shows the time left in hours and
    // minutes, days in front when there are any.
    [Fact]
    public void CountdownShowsTimeLeft()
    {
        var label = new UnityEngine.GameObject("countdown").AddComponent<UILabel>();
        CountdownEffect.Begin(label, GameCore.ServerTime.Now + new System.TimeSpan(1, 30, 20));
        UnityEngine.EngineHost.RunFrame(0.1f);
        Assert.Equal("01:30", label.text);

        CountdownEffect.Begin(label, GameCore.ServerTime.Now + new System.TimeSpan(1, 2, 3, 20));
        UnityEngine.EngineHost.RunFrame(0.1f);
        Assert.Equal("1:02:03", label.text);
        UnityEngine.Object.Destroy(label.gameObject);
        UnityEngine.EngineHost.RunFrame(0.1f);
    }
}
