/*
 * Turns finished downloads into what the game uses and keeps them on disk under Config.FilePath,
 * so a later start finds them there.
 */
using System.IO;
using UnityEngine;
using GameCore;
using ResourceLoad;

namespace StreamLoad
{
    public class DownLoadResultFetcher : Single<DownLoadResultFetcher>
    {
        public Texture2D FetchTex(DownLoadUnit unit)
        {
            return unit.GetWWW().texture;
        }

        public void WriteTexture(DownLoadUnit unit, string path)
        {
            Utility.WriteTexture(unit.GetWWW().bytes, Config.FilePath + path + unit.mReq.mExtention);
        }

        public void WriteStreamAssetbundle(DownLoadUnit unit, string path, StreamLoadedCallBack callback)
        {
            string file = Config.FilePath + path + unit.mReq.mExtention;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, unit.GetWWW().bytes);
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
