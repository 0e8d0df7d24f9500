// Stand-in for the game engine's colliders (UnityEngine): Collider, BoxCollider, WheelCollider, WheelHit, Collision.
// No contact solver: Physics.Raycast tests the colliders' axis-aligned boxes, the host sets wheel ground contact
// and sends collisions through Engine.Collide.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// Ray against the axis-aligned box at the transform's position, scaled by lossyScale (BoxCollider: its
		/// center and size, otherwise a unit box). A ray starting inside the box does not hit it.
		/// </summary>
		internal bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			if(!enabled)
				return false;
			Vector3 center = Vector3.zero;
			Vector3 size = Vector3.one;
			BoxCollider box = this as BoxCollider;
			if(box != null)
			{
				center = box.center;
				size = box.size;
			}
			Vector3 scale = transform.lossyScale;
			Vector3 pos = transform.position;
			float[] c = { pos.x + center.x * scale.x, pos.y + center.y * scale.y, pos.z + center.z * scale.z };
			float[] h = { Math.Abs(size.x * scale.x) * 0.5f, Math.Abs(size.y * scale.y) * 0.5f, Math.Abs(size.z * scale.z) * 0.5f };
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for(int i = 0; i < 3; ++i)
			{
				if(Math.Abs(d[i]) < 1e-8f)
				{
					if(o[i] < c[i] - h[i] || o[i] > c[i] + h[i])
						return false;
					continue;
				}
				float t1 = (c[i] - h[i] - o[i]) / d[i];
				float t2 = (c[i] + h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if(near > far || near < 0f)
				return false;
			distance = near;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public struct WheelHit
	{
		public Collider collider;
	}

	public class WheelCollider : Collider
	{
		private bool m_Grounded = false;
		private Collider m_Ground = null;

		public float brakeTorque = 0f;

		public bool isGrounded
		{
			get { return m_Grounded; }
		}

		/// <summary>True with the ground's collider while the wheel is on the ground.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if(!m_Grounded || m_Ground == null)
				return false;
			hit.collider = m_Ground;
			return true;
		}

		/// <summary>Stand-in only (host): puts the wheel on the ground (touching that collider) or in the air.</summary>
		public void SetGround(bool grounded, Collider ground)
		{
			m_Grounded = grounded;
			m_Ground = grounded ? ground : null;
		}
	}

	/// <summary>What OnCollisionEnter receives: the other object's collider and the relative velocity.</summary>
	public class Collision
	{
		private Collider m_Collider;
		private Vector3 m_RelativeVelocity;

		public Collision(Collider collider, Vector3 relativeVelocity)
		{
			m_Collider = collider;
			m_RelativeVelocity = relativeVelocity;
		}

		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}
}
