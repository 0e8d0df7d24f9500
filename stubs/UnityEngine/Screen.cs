// Stand-in for the game engine's Screen and SystemInfo (UnityEngine): a 960x640 screen.
namespace UnityEngine
{
	public static class Screen
	{
		private static int s_Width = 960;
		private static int s_Height = 640;

		public static int width
		{
			get { return s_Width; }
		}

		public static int height
		{
			get { return s_Height; }
		}
	}

	public static class SystemInfo
	{
		public static bool supportsRenderTextures { get { return true; } }
	}
}
