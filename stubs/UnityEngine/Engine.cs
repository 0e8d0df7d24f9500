// Stand-in for the game engine's player loop (UnityEngine): what the console host and the tests drive.
// Frames, messages by name, coroutines, scene loads, prefabs, physics events from the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> SceneBuilder;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static float FrameTime = 1f / 30f;
		public static Action<string> OnOpenURL;
		public static Action OnQuit;

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		private static readonly List<Component> s_Components = new List<Component>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<Action> s_Later = new List<Action>();
		private static readonly List<string> s_LevelNames = new List<string>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		private static List<Component> s_Pending;
		private static bool s_InFrame;
		private static string s_LevelToLoad;

		public static List<GameObject> Objects
		{
			get { return s_Objects.FindAll(delegate(GameObject go) { return !go.m_Destroyed && !go.m_IsPrefab; }); }
		}

		public static void Later(Action action)
		{
			s_Later.Add(action);
		}

		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				Time.Advance();
				Action[] later = s_Later.ToArray();
				s_Later.Clear();
				foreach (Action a in later)
				{
					try
					{
						a();
					}
					catch (Exception e)
					{
						Debug.LogError("Exception in a later action: " + e);
					}
				}
				Input.Advance();

				Component[] comps = s_Components.ToArray();
				foreach (Component c in comps)
				{
					if (IsRunning(c, false) && c.m_Awoken && !c.m_Started)
					{
						c.m_Started = true;
						Call(c, "Start", null);
					}
				}
				// FixedUpdate runs exactly once per frame here; Unity runs it at its fixed
				// timestep, so zero, one or several times in a frame.
				Phase("FixedUpdate");
				Phase("Update");
				StepCoroutines();
				Phase("LateUpdate");
				comps = s_Components.ToArray();
				foreach (Component c in comps)
				{
					if (!c.m_Destroyed && c.m_GameObject.IsLive)
						c.Tick(Time.deltaTime);
				}
				comps = s_Components.ToArray();
				foreach (Component c in comps)
				{
					// OnGUI is called once per frame here; Unity calls it once per GUI event, so
					// at least for layout and for repaint each frame.
					if (c is MonoBehaviour && c.m_Awoken && !c.m_Destroyed && ((Behaviour)c).m_Enabled && c.m_GameObject.IsLive)
						Call(c, "OnGUI", null);
				}
			}
			finally
			{
				s_InFrame = false;
			}
			if (s_LevelToLoad != null)
			{
				string level = s_LevelToLoad;
				s_LevelToLoad = null;
				LoadNow(level);
			}
		}

		private static bool IsRunning(Component c, bool started)
		{
			return c is MonoBehaviour && !c.m_Destroyed && ((Behaviour)c).m_Enabled && (!started || c.m_Started) && c.m_GameObject.IsLive;
		}

		private static void Phase(string message)
		{
			foreach (Component c in s_Components.ToArray())
			{
				if (IsRunning(c, true))
					Call(c, message, null);
			}
		}

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			prefab.transform.SetParentRaw(null);
			MarkPrefab(prefab);
			s_Objects.RemoveAll(delegate(GameObject go) { return go.m_IsPrefab; });
			s_Components.RemoveAll(delegate(Component c) { return c.m_GameObject.m_IsPrefab; });
			s_Prefabs[path] = prefab;
		}

		private static void MarkPrefab(GameObject go)
		{
			go.m_IsPrefab = true;
			foreach (Component c in go.m_Components)
			{
				if (c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c);
			}
			foreach (Transform child in go.m_Transform.m_Children)
				MarkPrefab(child.m_GameObject);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Transform.m_Parent == null)
					DestroyNow(go);
			}
			s_Objects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_Later.Clear();
			s_Prefabs.Clear();
			s_LevelNames.Clear();
			s_Pending = null;
			s_LevelToLoad = null;
			Resources.s_Cache.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			GUI.color = Color.white;
		}

		public static void Send(GameObject target, string method, object arg = null)
		{
			target.SendMessage(method, arg);
		}

		public static void Trigger(GameObject a, GameObject b)
		{
			Collider ca = a.GetComponent<Collider>();
			Collider cb = b.GetComponent<Collider>();
			a.SendMessage("OnTriggerEnter", cb);
			b.SendMessage("OnTriggerEnter", ca);
		}

		public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity)
		{
			Collider ca = a.GetComponent<Collider>();
			Collider cb = b.GetComponent<Collider>();
			a.SendMessage("OnCollisionEnter", new Collision(cb, relativeVelocity));
			b.SendMessage("OnCollisionEnter", new Collision(ca, -relativeVelocity));
		}

		// ---- object model (internal) ----

		internal static List<T> Live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in s_Components)
			{
				if (c is T && !c.m_Destroyed && c.m_GameObject.IsLive)
					list.Add((T)c);
			}
			return list;
		}

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			s_Components.Add(c);
		}

		// New components (AddComponent, Instantiate): Awake/OnEnable now, or after the scene builder returns.
		internal static void Introduce(List<Component> made)
		{
			if (s_Pending != null)
			{
				foreach (Component c in made)
				{
					c.m_Pending = true;
					s_Pending.Add(c);
				}
				return;
			}
			foreach (Component c in made)
			{
				if (!c.m_Destroyed && c.m_GameObject.IsLive)
					Enable(c);
			}
		}

		private static void Enable(Component c)
		{
			if (c.m_Pending)
				return;
			if (!(c is MonoBehaviour))
			{
				c.m_Awoken = true;
				return;
			}
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Call(c, "Awake", null);
			}
			if (!c.m_Destroyed && c.m_GameObject.IsLive && ((Behaviour)c).m_Enabled && !c.m_EnableSent)
			{
				c.m_EnableSent = true;
				Call(c, "OnEnable", null);
			}
		}

		private static void Disable(Component c)
		{
			if (c.m_EnableSent)
			{
				c.m_EnableSent = false;
				Call(c, "OnDisable", null);
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed)
					continue;
				if (nowActive)
				{
					if (go.IsLive)
						Enable(c);
				}
				else
				{
					Disable(c);
					if (c is MonoBehaviour)
						StopCoroutines((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && !child.m_Destroyed)
					ActivationChanged(child.m_GameObject, nowActive);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour) || b.m_Destroyed || !b.m_Awoken || !b.m_GameObject.IsLive)
				return;
			if (b.m_Enabled)
				Enable(b);
			else
				Disable(b);
		}

		private static void Compact()
		{
			s_Objects.RemoveAll(delegate(GameObject go) { return go.m_Destroyed; });
			s_Components.RemoveAll(delegate(Component c) { return c.m_Destroyed; });
			s_Coroutines.RemoveAll(delegate(Coroutine co) { return co.m_Done; });
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				List<GameObject> all = new List<GameObject>();
				Subtree(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray())
						Disable(c);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c is MonoBehaviour && c.m_Awoken && !c.m_Destroyed)
							Call(c, "OnDestroy", null);
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components)
						Kill(c);
					g.m_Destroyed = true;
				}
				go.m_Transform.SetParentRaw(null);
			}
		}

		private static void Kill(Component c)
		{
			c.m_Destroyed = true;
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Owner == c)
					co.m_Done = true;
			}
		}

		private static void Subtree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				Subtree(child.m_GameObject, all);
		}

		// ---- scenes ----

		internal static void LoadLevel(string name, AsyncOperation op)
		{
			if (op != null)
			{
				Later(delegate
				{
					LoadNow(name);
					op.m_Done = true;
				});
			}
			else if (s_InFrame)
			{
				s_LevelToLoad = name;
			}
			else
			{
				LoadNow(name);
			}
		}

		private static void LoadNow(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Kept)
					DestroyNow(go);
			}
			Compact();
			if (!s_LevelNames.Contains(name))
				s_LevelNames.Add(name);
			// The index passed to OnLevelWasLoaded is the order in which names were first loaded
			// since Reset (the first scene gets 0, the next new name 1); Unity passes the scene's
			// build-settings index.
			int level = s_LevelNames.IndexOf(name);
			Application.s_LoadedLevelName = name;

			List<Component> pending = new List<Component>();
			s_Pending = pending;
			try
			{
				if (SceneBuilder != null)
					SceneBuilder(name);
			}
			finally
			{
				s_Pending = null;
			}
			foreach (Component c in pending)
				c.m_Pending = false;
			foreach (Component c in pending)
			{
				if (!c.m_Destroyed && c.m_GameObject.IsLive)
					Enable(c);
			}
			SendToAll("OnLevelWasLoaded", level);
		}

		internal static void SendToAll(string message, object arg)
		{
			foreach (Component c in s_Components.ToArray())
			{
				if (c is MonoBehaviour && c.m_Awoken && !c.m_Destroyed && c.m_GameObject.IsLive)
					Call(c, message, arg);
			}
		}

		// ---- messages by name ----

		// Calls the named method (private or public, zero or one parameter); exceptions are logged as the engine does.
		internal static object Call(Component c, string method, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), method);
			if (m == null)
				return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
					arg = Convert.ChangeType(arg, pt);
				args = new object[] { arg };
			}
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError("Exception in " + c.GetType().Name + "." + method + ": " + e.InnerException);
				return null;
			}
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						if (found == null || m.GetParameters().Length > found.GetParameters().Length)
							found = m;
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			s_Coroutines.Add(co);
			co.m_LastFrame = Time.frameCount;
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Owner == owner)
					co.m_Done = true;
			}
		}

		private static void Step(Coroutine co)
		{
			bool moved;
			try
			{
				moved = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError("Exception in coroutine of " + co.m_Owner.GetType().Name + ": " + e);
				co.m_Done = true;
				return;
			}
			if (co.m_Done)
				return;
			if (!moved)
			{
				co.m_Done = true;
				return;
			}
			object y = co.m_Routine.Current;
			co.m_Wait = y;
			if (y is WaitForSeconds)
				co.m_ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
		}

		private static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			if (w is WaitForSeconds)
				return Time.time >= co.m_ResumeAt - 1e-5f;
			if (w is WWW)
				return ((WWW)w).isDone;
			// Any other yielded value, including a nested Coroutine or an AsyncOperation, resumes
			// on the next frame; Unity waits until that coroutine ends or that operation is done.
			return true;
		}

		private static void StepCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_LastFrame == Time.frameCount)
					continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.IsLive)
				{
					co.m_Done = true;
					continue;
				}
				if (!Ready(co))
					continue;
				co.m_Wait = null;
				co.m_LastFrame = Time.frameCount;
				Step(co);
			}
			s_Coroutines.RemoveAll(delegate(Coroutine co) { return co.m_Done; });
		}
	}
}
