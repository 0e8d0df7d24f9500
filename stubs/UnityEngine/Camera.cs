// Stand-in for the game engine's Camera (UnityEngine): no rendering; a plain perspective or orthographic projection
// from the camera's transform (looking along its forward) onto the screen.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public RenderTexture targetTexture;
		private float m_Aspect = -1f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.s_Objects)
				{
					if (go.m_Tag != "MainCamera" || !go.IsLive)
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.m_Enabled)
						return cam;
				}
				return null;
			}
		}

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		private float HalfHeight(float depth)
		{
			return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>
		/// Maps onto the full Screen.width by Screen.height and ignores targetTexture and any
		/// viewport rect; Unity uses the camera's pixel rect, which follows both.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = HalfHeight(p.z);
			if (Math.Abs(halfH) < 1e-8f)
				return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, p.z);
			float vx = (p.x / (halfH * aspect) + 1f) * 0.5f;
			float vy = (p.y / halfH + 1f) * 0.5f;
			return new Vector3(vx * Screen.width, vy * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeight(position.z);
			float cx = (position.x / Screen.width * 2f - 1f) * halfH * aspect;
			float cy = (position.y / Screen.height * 2f - 1f) * halfH;
			return transform.position + transform.rotation * new Vector3(cx, cy, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.forward);
			return new Ray(near, near - transform.position);
		}
	}
}
