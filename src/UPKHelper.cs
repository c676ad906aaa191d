/*
 * Thin singleton wrapper that forwards folder packing, and unpacking from a path or a byte array,
 * to UPKFolder, always passing null as the third argument.
 */
using UnityEngine;
using ELSANIA.Compress.UPK;

public class UPKHelper : Single<UPKHelper>
{
    public UPKHelper()
    {
    }

    public void UnPackFolder(string sourcePath, string tarPath)
    {
        UPKFolder.UnPackFolder(sourcePath, tarPath, null);
    }

    public void UnPackFolderFromMemory(byte[] data, string tarPath)
    {
        UPKFolder.UnPackFolderFromMemory(data, tarPath, null);
    }

    public void PackFolder(string sourcePath, string tarPath)
    {
        UPKFolder.PackFolder(sourcePath, tarPath, null );
    }
}
