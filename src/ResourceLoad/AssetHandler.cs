/*
 * Text assets from the resource server by name (static data, package lists). With cache set, the
 * text is kept as Config.FilePath + name + ".byte" and read from there when it is already on the
 * disk. The callback gets the text, or null when the download fails.
 */
using System;
using System.IO;
using System.Text;
using GameCore;
using StreamLoad;

namespace ResourceLoad
{
    public class AssetHandler : Single<AssetHandler>
    {
        public void LoadAsset(string name, Action<string> callback, bool cache = false)
        {
            string file = Config.FilePath + name + ".byte";
            if (cache && File.Exists(file))
            {
                callback(File.ReadAllText(file, Encoding.UTF8));
                return;
            }
            DownLoader.Instance.Load(name, ResourceType.RT_BYTE, Config.VersionCode, false, (unit) =>
            {
                string text = null;
                if (unit.GetWWW().error == null)
                {
                    text = Encoding.UTF8.GetString(unit.GetWWW().bytes);
                    if (cache)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        File.WriteAllText(file, text, Encoding.UTF8);
                    }
                }
                callback(text);
            });
        }
    }
}
