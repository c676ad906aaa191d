/*
 * Stand-in for the device bridge: keeps the battery level the platform reports and saves photos
 * into the persistent data folder's Photos directory instead of the device's album.
 */
using System.IO;
using UnityEngine;

public class PlatformProxy : Single<PlatformProxy>
{
    public float battery_val = 1f;

    public void SavePhoto(string filePath)
    {
        string album = Path.Combine(Application.persistentDataPath, "Photos");
        Directory.CreateDirectory(album);
        File.Copy(filePath, Path.Combine(album, Path.GetFileName(filePath)), true);
    }
}
