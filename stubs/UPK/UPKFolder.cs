/*
 * Stand-in for the folder packer that the split-package download unpacks with
 * (ELSANIA.Compress.UPK): a package is one file holding a folder's files, here a zip archive
 * through System.IO.Compression. The progress callback, when given, hears the share done.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace ELSANIA.Compress.UPK
{
	public static class UPKFolder
	{
		public static void PackFolder(string sourcePath, string tarPath, Action<float> progress)
		{
			if (File.Exists(tarPath))
				File.Delete(tarPath);
			ZipFile.CreateFromDirectory(sourcePath, tarPath);
			if (progress != null)
				progress(1f);
		}

		public static void UnPackFolder(string sourcePath, string tarPath, Action<float> progress)
		{
			using (FileStream stream = File.OpenRead(sourcePath))
				UnPack(stream, tarPath, progress);
		}

		public static void UnPackFolderFromMemory(byte[] data, string tarPath, Action<float> progress)
		{
			using (MemoryStream stream = new MemoryStream(data))
				UnPack(stream, tarPath, progress);
		}

		private static void UnPack(Stream stream, string tarPath, Action<float> progress)
		{
			ZipFile.ExtractToDirectory(stream, tarPath, true);
			if (progress != null)
				progress(1f);
		}
	}
}
