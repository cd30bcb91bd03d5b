// Stand-in for Unity's AssetBundleManager scripts: a bundle is a folder under the source URL, an asset a file in it found by its name without extension.
using System.IO;
using System.Linq;
using UnityEngine;

namespace AssetBundles
{
	// Operations finish at once.
	public class AssetBundleLoadManifestOperation
	{
		public bool IsDone() => true;
	}

	public class AssetBundleLoadAssetOperation
	{
		internal Object asset;
		public bool IsDone() => true;
		public T GetAsset<T>() where T : Object => asset as T;
	}

	public static class AssetBundleManager
	{
		static string source;
		public static string[] ActiveVariants = new string[0];
		public static AssetBundleManifest AssetBundleManifestObject { get; private set; }

		public static void SetSourceAssetBundleURL(string url) => source = url;

		// The manifest lists the folders; it is null when the source can't be read.
		public static AssetBundleLoadManifestOperation Initialize()
		{
			AssetBundleManifestObject = Directory.Exists(source) ? new AssetBundleManifest { bundles = Directory.GetDirectories(source).Select(Path.GetFileName).ToArray() } : null;
			return new AssetBundleLoadManifestOperation();
		}

		// The bundle of that base name that ActiveVariants names, whole or by its variant; else the name unchanged.
		public static string RemapVariantName(string name)
		{
			return AssetBundleManifestObject.GetAllAssetBundlesWithVariant().FirstOrDefault(b => b.Split('.')[0] == name
				&& ActiveVariants.Any(v => v == b || v == b.Substring(b.IndexOf('.') + 1))) ?? name;
		}

		// The asset is a TextAsset or a Texture; null when the bundle or the asset is missing.
		public static AssetBundleLoadAssetOperation LoadAssetAsync(string bundle, string asset, System.Type type)
		{
			var folder = Path.Combine(source, bundle);
			var file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == asset) : null;
			var op = new AssetBundleLoadAssetOperation();
			if (file != null)
			{
				op.asset = type == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } : new Texture();
				op.asset.name = asset;
			}
			return op;
		}
	}
}
