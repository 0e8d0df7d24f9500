// Stand-in for the game engine's Screen and SystemInfo (UnityEngine): a 960x640 screen the host may resize.
namespace UnityEngine
{
	public static class Screen
	{
		private static int s_Width = 960;
		private static int s_Height = 640;

		public static int width
		{
			get { return s_Width; }
			set { s_Width = value; }
		}

		public static int height
		{
			get { return s_Height; }
			set { s_Height = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}
	}

	public static class SystemInfo
	{
		public static bool supportsRenderTextures { get { return true; } }
	}
}
