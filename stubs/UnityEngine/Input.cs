// Stand-in for the game engine's Input (UnityEngine): mouse and touches set by the host, taking effect on the next Engine.Frame().
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		private int m_FingerId;
		private Vector2 m_Position;
		private TouchPhase m_Phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			m_FingerId = fingerId;
			m_Position = position;
			m_Phase = phase;
		}

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public static partial class Input
	{
		private static Vector3 s_MousePosition;
		private static Vector3 s_NextMousePosition;
		private static bool s_Held;
		private static bool s_WasHeld;
		private static bool s_NextHeld;
		private static Touch[] s_Touches = new Touch[0];
		private static Touch[] s_NextTouches;

		// Host: mouse state for the next Frame(); Down/Up come from the change against the frame before.
		public static void SetMouse(Vector3 position, bool held)
		{
			s_NextMousePosition = position;
			s_NextHeld = held;
		}

		// Host: touches for the next Frame(); on later frames Began/Moved become Stationary and Ended/Canceled are dropped.
		public static void SetTouches(params Touch[] touches)
		{
			s_NextTouches = touches ?? new Touch[0];
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Held && !s_WasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Held && s_WasHeld; }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }

		internal static void Advance()
		{
			s_WasHeld = s_Held;
			s_Held = s_NextHeld;
			s_MousePosition = s_NextMousePosition;
			if (s_NextTouches != null)
			{
				s_Touches = s_NextTouches;
				s_NextTouches = null;
			}
			else
			{
				System.Collections.Generic.List<Touch> kept = new System.Collections.Generic.List<Touch>();
				foreach (Touch t in s_Touches)
				{
					if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
						kept.Add(new Touch(t.fingerId, t.position, TouchPhase.Stationary));
				}
				s_Touches = kept.ToArray();
			}
			// As on a phone, the mouse follows the first touch while there are touches (the position stays after it lifts).
			if (s_Touches.Length > 0)
			{
				s_MousePosition = s_NextMousePosition = s_Touches[0].position;
				s_Held = s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled;
			}
		}

		internal static void Reset()
		{
			s_MousePosition = s_NextMousePosition = Vector3.zero;
			s_Held = s_WasHeld = s_NextHeld = false;
			s_Touches = new Touch[0];
			s_NextTouches = null;
		}
	}
}
