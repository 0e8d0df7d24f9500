using System.IO;
using UnityEngine;
using Xunit;

// Starts the game as the console host does, on a fresh engine and an empty save file.
public static class Play
{
	public static void Start(string scene, int frames = 40)
	{
		Engine.Reset();
		FacebookAndroid.ResetForTest();
		TwitterAndroid.ResetForTest();
		PlayGameServices.ResetForTest();
		GoogleIAB.ResetForTest();
		string save = Path.Combine(Path.GetTempPath(), "game-test-prefs.txt");
		File.Delete(save);
		PreviewLabs.PlayerPrefs.FilePath = save;
		Application.platform = RuntimePlatform.WindowsEditor;
		Engine.SceneBuilder = Program.BuildScene;
		Prefabs.RegisterAll();
		Application.LoadLevel(scene);
		Frames(frames);
	}

	// Starts the game again on the save file left by the last run, as a second run of the program would.
	public static void Restart(string scene, int frames = 40)
	{
		Engine.Reset();
		FacebookAndroid.ResetForTest();
		TwitterAndroid.ResetForTest();
		PlayGameServices.ResetForTest();
		GoogleIAB.ResetForTest();
		PreviewLabs.PlayerPrefs.FilePath = PreviewLabs.PlayerPrefs.FilePath;
		Application.platform = RuntimePlatform.WindowsEditor;
		Prefabs.RegisterAll();
		Application.LoadLevel(scene);
		Frames(frames);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; ++i)
		{
			Engine.Frame();
		}
	}

	public static GameObject Find(string path)
	{
		GameObject go = Build.Find(path);
		Assert.NotNull(go);
		return go;
	}

	public static void Tap(string path, int frames = 10)
	{
		Assert.True(Find(path).GetComponent<UIButton>().Tap(), "tap refused: " + path);
		Frames(frames);
	}

	public static string Text(string path)
	{
		return Find(path).GetComponent<SpriteText>().Text;
	}
}
