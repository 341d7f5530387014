// Stand-in for Unity's Object: identity, == null after Destroy, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;
		int m_InstanceID = ++s_NextID;
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && m_Destroyed; }
		public override int GetHashCode() { return m_InstanceID; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// A null original fails here with a NullReferenceException from MemberwiseClone, whereas
		/// Unity throws an ArgumentException saying the object to instantiate is null.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return Cloner.Clone((GameObject)original, null, null);
			Component c = original as Component;
			if (c != null) { GameObject copy = Cloner.Clone(c.gameObject, null, null); return copy.m_Components[c.gameObject.m_Components.IndexOf(c)]; }
			Object o = (Object)original.MemberwiseClone();
			o.m_InstanceID = ++s_NextID;
			o.name = original.name + "(Clone)";
			return o;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original is GameObject) return Cloner.Clone((GameObject)original, position, rotation);
			Object o = Instantiate(original);
			Component c = o as Component;
			if (c != null) { c.transform.position = position; c.transform.rotation = rotation; }
			return o;
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, Time.time + t);
		}
		/// <summary>
		/// This marks the root of the target's hierarchy even when the target is a child, whereas
		/// Unity applies DontDestroyOnLoad only to root objects and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}
	}

	// Instantiate's copy: the hierarchy, its components and their fields, with references inside the copy remapped.
	static class Cloner
	{
		public static GameObject Clone(GameObject src, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Engine.BeginDefer();
			GameObject root;
			try
			{
				root = CopyTree(src, null, map);
				root.name = src.name + "(Clone)";
				if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
				else { root.transform.localPosition = src.transform.position; root.transform.localRotation = src.transform.rotation; }
				foreach (KeyValuePair<Object, Object> p in map)
					if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			}
			finally { Engine.EndDefer(); }
			return root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, st = src.transform;
			t.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(t);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.m_Components)
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in st.m_Children) CopyTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
		{
			for (; type != null && type != typeof(Object) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object v = f.GetValue(src);
					if (Copyable(f.FieldType, v)) f.SetValue(dst, Map(v, map));
				}
			}
		}

		// What Unity's serialization would carry over; other reference types keep the copy's own initial value.
		static bool Copyable(Type t, object v)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (v == null) return !typeof(Delegate).IsAssignableFrom(t) && !(v is IDictionary);
			return v is Array || v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>) || v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Assembly != typeof(object).Assembly && !(v is Delegate);
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
				return na;
			}
			IList l = v as IList;
			if (l != null)
			{
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) nl.Add(Map(e, map));
				return nl;
			}
			object n = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, n, v.GetType(), map);
			return n;
		}
	}
}
