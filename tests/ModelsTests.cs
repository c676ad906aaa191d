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
