/*
 * Checks JsonMapper both ways: a version reply is mapped onto StaticDataVesoinInfo and written
 * back, and an untyped JsonData tree is read by key, with TryGet defaults, and built up by
 * assignment.
 */
using ValneLix;
using Xunit;

public class DataJsonTests
{
    [Fact]
    public void ReplyMapsToClassAndBack()
    {
        // The version reply VersionCheckControl maps: fields it leaves out keep their defaults.
        string reply = "{\"md5\":\"ab\",\"coll\":[{\"head\":\"main\",\"ver\":3,\"size\":120}],\"pfcode\":{\"solroria\":{\"branch\":\"main\"}},\"disableThread\":1}";
        StaticDataVesoinInfo info = JsonMapper.Instance.ToObject<StaticDataVesoinInfo>(reply);
        Assert.Equal(3, info.coll[0].ver);
        Assert.Equal(100, info.coll[0].gver);
        Assert.Equal("main", info.pfcode["solroria"].branch);
        Assert.Equal(8, info.timezone);

        // The round trip reads the class's own JSON output, so md5, size and disableThread must
        // survive serialization as well as the first mapping.
        StaticDataVesoinInfo again = JsonMapper.Instance.ToObject<StaticDataVesoinInfo>(JsonMapper.Instance.ToJson(info));
        Assert.Equal("ab", again.md5);
        Assert.Equal(120, again.coll[0].size);
        Assert.Equal(1, again.disableThread);
    }

    [Fact]
    public void TreeReadsNestedNodesAndFallsBack()
    {
        JsonData msg = JsonMapper.Instance.ToObject("{\"@name\":\"loginSDK.result\",\"status\":\"SUCCESS\",\"count\":3,\"userInfo\":{\"uid\":\"u1\"}}");
        Assert.Equal("loginSDK.result", msg["@name"].ToString());
        Assert.Equal("u1", msg.TryGet<JsonData>("userInfo", null)["uid"].ToString());
        Assert.Equal(3, msg.TryGet<int>("count", -1));
        // TryGet gives back its second argument for an absent key instead of throwing, here -1.
        Assert.Equal(-1, msg.TryGet<int>("missing", -1));

        JsonData built = new JsonData();
        built["uid"] = "u2";
        built["info"] = msg.TryGet<JsonData>("userInfo", null);
        // A node taken from another tree nests whole under the new key, and the output has no
        // spaces.
        Assert.Equal("{\"uid\":\"u2\",\"info\":{\"uid\":\"u1\"}}", JsonMapper.Instance.ToJson(built));
    }
}
