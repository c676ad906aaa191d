/*
 * Callback signatures for finished loads. Texture and Object loads hand back the result, while the
 * other loads report only a success flag.
 */
using UnityEngine;

namespace ResourceLoad
{
    public delegate void TextureLoadedCallBack(Texture2D texture);
    public delegate void ResLoadedCallBack(Object res);
    public delegate void AssetBundleLoadedCallBack(bool suc);
    public delegate void SceneLoadedCallBack(bool suc);
    public delegate void UpkLoadedCallBack(bool suc);
    public delegate void StreamLoadedCallBack(bool suc);
}
