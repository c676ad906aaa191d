/*
 * One download from the resource server: the request (path, type, version) and the transfer.
 */
using UnityEngine;

namespace StreamLoad
{
    /// <summary>
    /// Built once per download; the constructor picks mExtention from the type, so RT_TEXTURE_JPG
    /// gives ".jpg" and any unlisted type gives an empty string.
    /// </summary>
    public class DownLoadUnitReq
    {
        public static string GZNAME = ".gz";

        public string mPath;
        public ResourceType mType;
        public int mVersion;
        /// <summary>
        /// Appended after the path both in the request URL and in the file name written under
        /// Config.FilePath.
        /// </summary>
        public string mExtention;
        public bool noticeError;

        public DownLoadUnitReq(string path, ResourceType type, int version, bool noticeError)
        {
            mPath = path;
            mType = type;
            mVersion = version;
            this.noticeError = noticeError;
            switch (type)
            {
                case ResourceType.RT_TEXTURE_PNG: mExtention = ".png"; break;
                case ResourceType.RT_TEXTURE_JPG: mExtention = ".jpg"; break;
                // Asset bundles and streamed resources both fall through to ".unity3d".
                case ResourceType.RT_ASSETBUNDLE:
                case ResourceType.RT_STREAM: mExtention = ".unity3d"; break;
                default: mExtention = string.Empty; break;
            }
        }
    }

    public class DownLoadUnit
    {
        public DownLoadUnitReq mReq;
        WWW mWWW;

        public DownLoadUnit(DownLoadUnitReq req)
        {
            mReq = req;
            // Creating the WWW starts the transfer, so a unit is downloading from the moment it
            // exists.
            mWWW = new WWW(GetUrl());
        }

        /// <summary>
        /// For example "Texture/Item/5" as a png, version 3: ResBaseURL/Texture/Item/5.png?v=3.
        /// </summary>
        public string GetUrl()
        {
            return DownLoadUrl.BaseURL(mReq.mType) + mReq.mPath + mReq.mExtention + "?v=" + mReq.mVersion;
        }

        public WWW GetWWW()
        {
            return mWWW;
        }

        public void ReleaseRes()
        {
            // Disposes at most once; afterwards GetWWW returns null, so read bytes or texture
            // before releasing.
            if (mWWW != null)
            {
                mWWW.Dispose();
                mWWW = null;
            }
        }
    }
}
