/*
 * Fetches a packed folder (.upk) of a split package and unpacks it into Config.FilePath.
 */
using GameCore;
using StreamLoad;

namespace ResourceLoad
{
    public class UpkHandler : Single<UpkHandler>
    {
        public void LoadUPK(string path, UpkLoadedCallBack callback, bool noticeError)
        {
            DownLoader.Instance.Load(path, ResourceType.RT_BYTE, Config.VersionCode, noticeError, (unit) =>
            {
                bool suc = unit.GetWWW().error == null;
                if (suc)
                {
                    Single<UPKHelper>.Instance.UnPackFolderFromMemory(unit.GetWWW().bytes, Config.FilePath);
                }
                callback(suc);
            });
        }
    }
}
