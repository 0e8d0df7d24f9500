// Stand-in for the game engine's immediate-mode GUI and Gizmos (UnityEngine): nothing is drawn; GUI.Button reads the
// mouse or a touch released inside its rect (GUI y runs from the top of the screen).
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;

		public static bool Button(Rect position, string text)
		{
			if (Input.GetMouseButtonUp(0) && position.Contains(ToGui(Input.mousePosition)))
				return true;
			foreach (Touch t in Input.touches)
			{
				if (t.phase == TouchPhase.Ended && position.Contains(ToGui(t.position)))
					return true;
			}
			return false;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		private static Vector2 ToGui(Vector3 screen)
		{
			return new Vector2(screen.x, Screen.height - screen.y);
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
