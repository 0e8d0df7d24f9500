// Stand-in for the game engine's physics queries (UnityEngine): Physics.Raycast against the colliders' boxes; Ray,
// RaycastHit, LayerMask (one table of layer names).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Vector3 point { get { return m_Point; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		/// <summary>
		/// This is always the collider's own transform. Unity returns the transform of the attached
		/// Rigidbody when there is one.
		/// </summary>
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		// Nearest hit among enabled colliders of active objects whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Engine.Live<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float d;
				if (c.IntersectRay(ray, out d) && d <= distance && (!found || d < hitInfo.m_Distance))
				{
					found = true;
					hitInfo.m_Collider = c;
					hitInfo.m_Distance = d;
					hitInfo.m_Point = ray.GetPoint(d);
				}
			}
			return found;
		}
	}

	public struct LayerMask
	{
		private static readonly string[] s_Names = new string[32];
		private int m_Mask;

		/// <summary>
		/// The layer names are fixed in this table. Unity reads them from the project's layer
		/// settings.
		/// </summary>
		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
			s_Names[8] = "GestureTrigger";
			s_Names[9] = "Player";
			s_Names[10] = "Placement";
			s_Names[11] = "Obstacle";
			s_Names[12] = "Ramp";
			s_Names[13] = "Ground";
			s_Names[14] = "Crash";
			s_Names[15] = "FaceGrind";
			s_Names[16] = "FallToDeath";
			s_Names[17] = "RampTrigger";
			s_Names[18] = "TrickEnabler";
			s_Names[19] = "Tutorial";
		}

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(s_Names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 && s_Names[layer] != null ? s_Names[layer] : string.Empty;
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
	}
}
