/*
 * The game's manifest: the settings a build ships with (region, version, login flow, affcode...),
 * read from Resources/LocalConfig/game-manifest on first use. TryGet gives the default for a key
 * the manifest lacks.
 */
using UnityEngine;
using ValneLix;

public static class GameManifestManager
{
    private static JsonData manifest;

    public static string TryGet(string key, string defaultValue)
    {
        if (manifest == null)
        {
            manifest = JsonMapper.Instance.ToObject(Resources.Load<TextAsset>("LocalConfig/game-manifest").text);
        }
        return manifest.TryGet(key, defaultValue);
    }
}
