// Stands in for the engine's API: Resources, loading the text views and text assets under the resources folder.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static string s_root = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance) { return AssetLoader.Load(s_root, path, systemTypeInstance); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Loads at once, so the request already holds its asset, unlike Unity, which loads in the
		/// background.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type) }; }
		public static void UnloadAsset(Object assetToUnload) { AssetLoader.Unload(assetToUnload); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
