// Stand-in for the game engine's Rigidbody (UnityEngine): velocities only, no physics solver; forces change the velocity,
// each frame moves the transform by velocity * deltaTime (no gravity is applied; the host sets velocities and contacts).
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public class Rigidbody : Component
	{
		private Vector3 m_Velocity = Vector3.zero;
		private bool m_Sleeping = false;

		public Vector3 angularVelocity = Vector3.zero;
		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool isKinematic = false;
		public bool useGravity = true;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;
		public RigidbodyInterpolation interpolation = RigidbodyInterpolation.None;
		public Vector3 centerOfMass = Vector3.zero;
		public float sleepVelocity = 0.14f;
		public float sleepAngularVelocity = 0.14f;

		/// <summary>Setting a non-zero velocity wakes the body.</summary>
		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				if(value != Vector3.zero)
					m_Sleeping = false;
			}
		}

		/// <summary>Force mode: the velocity changes by force / mass over one fixed step.</summary>
		public void AddForce(Vector3 force)
		{
			if(isKinematic)
				return;
			m_Velocity += force * (Time.fixedDeltaTime / mass);
			m_Sleeping = false;
		}

		/// <summary>The force is given in the body's own axes.</summary>
		public void AddRelativeForce(Vector3 force)
		{
			AddForce(transform.rotation * force);
		}

		/// <summary>Stops the body (its velocities become zero) until a force or a velocity wakes it.</summary>
		public void Sleep()
		{
			m_Sleeping = true;
			m_Velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public bool IsSleeping()
		{
			return m_Sleeping;
		}

		internal override void Tick(float deltaTime)
		{
			if(isKinematic || m_Sleeping)
				return;
			if(drag > 0f)
				m_Velocity *= Math.Max(0f, 1f - drag * deltaTime);
			if((constraints & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0f;
			if((constraints & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0f;
			if((constraints & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0f;
			transform.position += m_Velocity * deltaTime;
			// As the engine does, a body slower than its sleep thresholds falls asleep by itself.
			if(m_Velocity.magnitude < sleepVelocity && angularVelocity.magnitude < sleepAngularVelocity)
				m_Sleeping = true;
		}
	}
}
