/*
 * Fetches the asset bundles of a split package into Config.FilePath/AssetBundles, where the
 * package check looks for them.
 */
using System.IO;
using GameCore;
using StreamLoad;

namespace ResourceLoad
{
    public class AssetBundleHandler : Single<AssetBundleHandler>
    {
        public void PreLoadAssetBundle(string path, AssetBundleLoadedCallBack callback, bool noticeError)
        {
            // The same key names the download and the file under Config.FilePath, so path
            // "ui/main" gives key "AssetBundles/ui/main".
            string key = "AssetBundles/" + path;
            DownLoader.Instance.Load(key, ResourceType.RT_BYTE, Config.VersionCode, noticeError, (unit) =>
            {
                bool suc = unit.GetWWW().error == null;
                if (suc)
                {
                    string file = Config.FilePath + key;
                    // Makes any missing folders on that path first, since WriteAllBytes fails when
                    // the directory doesn't exist.
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, unit.GetWWW().bytes);
                }
                // Runs on failure too, with false, and nothing is written then.
                callback(suc);
            });
        }
    }
}
