// Stand-in for the game engine's Application (UnityEngine): platform (settable by the host), scene loads, OpenURL, Quit.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		WindowsWebPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		FlashPlayer
	}

	public static class Application
	{
		private static RuntimePlatform s_Platform = RuntimePlatform.WindowsEditor;
		internal static string s_LoadedLevelName = string.Empty;

		public static RuntimePlatform platform
		{
			get { return s_Platform; }
			set { s_Platform = value; }
		}

		public static bool isEditor
		{
			get { return s_Platform == RuntimePlatform.WindowsEditor || s_Platform == RuntimePlatform.OSXEditor; }
		}

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// Outside a frame the scene loads at once; inside a frame, at the end of it.
		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name, null);
		}

		// Loads at the start of the next frame; isDone from then on.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadLevel(name, op);
			return op;
		}

		public static void OpenURL(string url)
		{
			if (Engine.OnOpenURL != null)
				Engine.OnOpenURL(url);
			else
				Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit", null);
			if (Engine.OnQuit != null)
				Engine.OnQuit();
		}

		internal static void Reset()
		{
			s_LoadedLevelName = string.Empty;
			s_Platform = RuntimePlatform.WindowsEditor;
		}
	}
}
