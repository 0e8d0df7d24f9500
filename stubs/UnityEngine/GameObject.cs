// Stand-in for the game engine's GameObject (UnityEngine): components, activation, layer/tag, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal int m_Layer;
		internal string m_Tag = "Untagged";
		internal bool m_Kept;
		internal bool m_IsPrefab;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Engine.Register(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.RegisterComponent(c);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public int layer
		{
			get { return m_Layer; }
			// Any int is accepted here; Unity only takes layers 0 to 31 and logs an error
			// otherwise.
			set { m_Layer = value; }
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is accepted here; Unity throws when the tag is not defined in the tag
			// manager.
			set { m_Tag = value; }
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				}
				return true;
			}
		}

		// Live: in the scene (not a prefab, not destroyed) and active in the hierarchy.
		internal bool IsLive { get { return !m_Destroyed && !m_IsPrefab && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (!m_Destroyed && !m_IsPrefab && was != activeInHierarchy)
				Engine.ActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.Introduce(new List<Component> { c });
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T)
					list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, includeInactive, list);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// A message nobody handles is silently ignored here; Unity's default SendMessage options
		/// log an error when no receiver is found.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			if (!IsLive)
				return;
			foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_Destroyed)
					Engine.Call(c, methodName, value);
			}
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// Active scene objects only; "a/b" walks children by name.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			bool rootOnly = name.StartsWith("/");
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go.m_Name != parts[0] || !go.IsLive || (rootOnly && go.m_Transform.m_Parent != null))
					continue;
				Transform t = go.m_Transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.Find(parts[i]);
				if (t != null && t.m_GameObject.IsLive)
					return t.m_GameObject;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag just gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go.m_Tag == tag && go.IsLive)
					list.Add(go);
			}
			return list.ToArray();
		}
	}
}
