// Stand-in for the Google Play expansion-file downloader plug-in's GooglePlayDownloader: plain; looks at a folder
// (StorageFolder) for main.1.game.obb and patch.1.game.obb; a download cannot be had here, so FetchOBB only logs.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	// Stand-in only: the expansion-file folder (relative paths from the current directory).
	public static string StorageFolder = "obb";

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	// The folder's full path if it exists, else null (no external storage).
	public static string GetExpansionFilePath()
	{
		return Directory.Exists(StorageFolder) ? Path.GetFullPath(StorageFolder) : null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return FileIn(expansionFilePath, "main.1.game.obb");
	}

	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return FileIn(expansionFilePath, "patch.1.game.obb");
	}

	public static void FetchOBB()
	{
		Debug.Log("[GooglePlayDownloader stand-in] FetchOBB: no download can be made here; put main.1.game.obb in " + StorageFolder);
	}

	static string FileIn(string folder, string name)
	{
		string path = Path.Combine(folder, name);
		return File.Exists(path) ? path : null;
	}
}
