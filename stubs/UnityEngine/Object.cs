// Stand-in for the game engine's Object (UnityEngine): names, Instantiate (reflection copy), null-equality once destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		internal string m_Name = string.Empty;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed;
			bool bNull = (object)b == null || b.m_Destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !((object)o == null || o.m_Destroyed); }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && this == null); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go)
				go.transform.root.gameObject.m_Kept = true;
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		private static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if ((object)srcRoot == null)
				srcRoot = ((Component)original).gameObject;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			GameObject copy = CopyObject(srcRoot, null, map, made);
			copy.m_Name = srcRoot.m_Name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			Engine.Introduce(made);
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}

		private static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject dst = new GameObject(src.m_Name);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Layer = src.m_Layer;
			dst.m_Tag = src.m_Tag;
			map[src] = dst;
			Transform st = src.transform;
			Transform dt = dst.transform;
			map[st] = dt;
			dt.SetParentRaw(parent);
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(nc);
				map[c] = nc;
				made.Add(nc);
			}
			foreach (Transform child in st.m_Children.ToArray())
				CopyObject(child.gameObject, dt, map, made);
			return dst;
		}

		private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			// Copies every instance field declared below Component, Behaviour or MonoBehaviour,
			// including private unserialized ones (only delegates are skipped). Objects inside
			// fields are shared, not copied, unless they are mapped Objects, arrays or lists.
			// Unity's Instantiate copies only serialized fields and deep-copies serializable
			// classes.
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Delegates are not part of an object's saved state: the copy keeps its own.
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
			if (src is Behaviour)
				((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if ((object)o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : value;
			}
			Array arr = value as Array;
			if (arr != null)
			{
				Array copy = (Array)arr.Clone();
				if (arr.Rank == 1)
				{
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in src)
					list.Add(Remap(item, map));
				return list;
			}
			return value;
		}
	}
}
