using NetworkFrame;
using ValneLix;
using Xunit;

public class DataJsonTests
{
    [Fact]
    public void ReplyMapsToClassAndBack()
    {
        string reply = "{\"type\":2,\"id\":\"m7\",\"time\":1700000000123,\"flag\":1,\"sender\":\"gm\",\"title\":\"hi\",\"content\":\"c\",\"reward\":\"1:5\"}";
        MailRowData mail = JsonMapper.Instance.ToObject<MailRowData>(reply);
        Assert.Equal(2, mail.type);
        Assert.Equal(1700000000123L, mail.time);
        Assert.Equal("1:5", mail.reward);

        MailRowData again = JsonMapper.Instance.ToObject<MailRowData>(JsonMapper.Instance.ToJson(mail));
        Assert.Equal("m7", again.id);
        Assert.Equal(mail.time, again.time);
    }

    [Fact]
    public void TreeReadsNestedNodesAndFallsBack()
    {
        JsonData msg = JsonMapper.Instance.ToObject("{\"@name\":\"loginSDK.result\",\"status\":\"SUCCESS\",\"count\":3,\"userInfo\":{\"uid\":\"u1\"}}");
        Assert.Equal("loginSDK.result", msg["@name"].ToString());
        Assert.Equal("u1", msg.TryGet<JsonData>("userInfo", null)["uid"].ToString());
        Assert.Equal(3, msg.TryGet<int>("count", -1));
        Assert.Equal(-1, msg.TryGet<int>("missing", -1));

        JsonData built = new JsonData();
        built["uid"] = "u2";
        built["info"] = msg.TryGet<JsonData>("userInfo", null);
        Assert.Equal("{\"uid\":\"u2\",\"info\":{\"uid\":\"u1\"}}", JsonMapper.Instance.ToJson(built));
    }
}
