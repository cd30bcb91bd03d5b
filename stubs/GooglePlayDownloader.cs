// Stand-in for the Google Play OBB downloader plugin: finds expansion files on disk; its download asks the licence server's stand-in, which always refuses.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static void InitService(string key) { }

	// As on a device: $EXTERNAL_STORAGE/Android/obb, null when that variable is unset.
	public static string GetExpansionFilePath()
	{
		var storage = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
		return storage == null ? null : storage + "/Android/obb";
	}

	public static string GetMainOBBPath(string path)
	{
		return Directory.Exists(path) ? Directory.GetFiles(path, "main.*.obb").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("[GooglePlayDownloader] The licence server refused the download; nothing was downloaded.");
	}
}
