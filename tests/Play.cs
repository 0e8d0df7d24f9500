using System.IO;
using UnityEngine;
using Xunit;

// Starts the game as the console host does, on a fresh engine and an empty save file.
public static class Play
{
	public static void Start(string scene, int frames = 40)
	{
		string save = Path.Combine(Path.GetTempPath(), "game-test-prefs.txt");
		File.Delete(save);
		PreviewLabs.PlayerPrefs.FilePath = save;
		Restart(scene, frames);
	}

	// Starts the game again on the save file left by the last run, as a second run of the program would.
	public static void Restart(string scene, int frames = 40)
	{
		// A new program opens the menu on its main panel.
		FrontEnd.NEXT_MODEL = FrontEnd.eStartingModel.MAIN;
		FrontEnd.BeatLastLevel = false;
		Engine.Reset();
		FacebookAndroid.ResetForTest();
		TwitterAndroid.ResetForTest();
		PlayGameServices.ResetForTest();
		GoogleIAB.ResetForTest();
		PreviewLabs.PlayerPrefs.FilePath = PreviewLabs.PlayerPrefs.FilePath;
		Application.platform = RuntimePlatform.WindowsEditor;
		Engine.SceneBuilder = Program.BuildScene;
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

	// What the game prints to the console while the action runs.
	public static string Log(System.Action action)
	{
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			System.Console.SetOut(console);
		}
		return log.ToString();
	}

	// From the main menu into level 1-1, as a player gets there.
	public static void ToFirstLevel()
	{
		Tap("OBJ_Play");
		Tap("OBJ_World1/OBJ_ButtonReciever");
		Tap("OBJ_LevelButton1", 60);
	}

	public static bool Shown(string panel)
	{
		GameObject go = Find(panel);
		return go.activeInHierarchy && go.GetComponent<UIPanelBase>().IsShown;
	}

	public static string Text(string path)
	{
		return Find(path).GetComponent<SpriteText>().Text;
	}
}
