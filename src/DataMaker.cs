/*
 * Releases the loaded static data only when local data exists, and reports whether it did.
 */
using GameCore;
//编辑器下的本地静态数据
/* 本地有当前版本的静态数据时，放掉已载入的数据，StaticDatar.Init(null) 再从本地文件读入
 * */

public class DataMaker
{
    public bool TryRefresh()
    {
        if (!Config.HasStaticData) { return false; }
        StaticDatar.Release();
        return true;
    }
}
