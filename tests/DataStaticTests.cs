using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;

public class DataStaticTests
{
    // The static data that the server stand-in serves.
    static string ServedData()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "Server", "data"))) { dir = Path.GetDirectoryName(dir); }
        return File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "stubs", "Server", "data"), "StaticData_*")[0]);
    }

    [Fact]
    public void InitFillsEveryTable()
    {
        StaticDatar.Release();
        Assert.False(StaticDatar.IsLoaded);
        StaticDatar.G.Init(ServedData());
        Assert.True(StaticDatar.IsLoaded);
        foreach (FieldInfo field in typeof(StaticDatar).GetFields())
        {
            if (field.Name.StartsWith("m_"))
            {
                Assert.True(((ICollection)field.GetValue(StaticDatar.G)).Count > 0, field.Name + " is empty");
            }
        }
        Assert.Equal(StaticDatar.G.m_NClass_list.Count, StaticDatar.G.m_NClass_dic.Count);
        Assert.NotNull(StaticDatar.G.m_base_dic["maxULv"].val);
    }
}
