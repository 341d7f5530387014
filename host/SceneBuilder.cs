using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	// Builds a scene the way Unity deserializes one: the objects and components the table names, the Inspector values it sets,
	// and blank objects of the field's type for every Inspector field it leaves empty.
	public class SceneBuilder
	{
		static readonly Assembly[] s_Assemblies = { typeof(CheckOS).Assembly, typeof(UILabel).Assembly, typeof(GameObject).Assembly };
		const int BlankArrayLength = 8;
		readonly List<Component> m_Built = new List<Component>();
		readonly HashSet<GameObject> m_Prefabs = new HashSet<GameObject>();
		readonly HashSet<(Component, string)> m_Set = new HashSet<(Component, string)>();
		readonly HashSet<Component> m_Owned = new HashSet<Component>();	// the blank objects made for a field and the table's arrays: each field's own

		public static Type FindType(string name)
		{
			foreach (Assembly assembly in s_Assemblies)
			{
				Type type = assembly.GetType(name);
				if (type != null)
					return type;
			}
			Console.WriteLine("host: no class " + name + " in the build");
			return null;
		}

		public GameObject Root(string name, params string[] components)
		{
			return Child(null, name, components);
		}

		public GameObject Child(GameObject parent, string name, params string[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			foreach (string typeName in components)
			{
				Type type = FindType(typeName);
				if (type != null)
					m_Built.Add(go.GetComponent(type) ?? go.AddComponent(type));
			}
			return go;
		}

		// A prefab: an asset the scene's fields point at, copied by Instantiate or a SpawnPool.
		public GameObject Prefab(string name, params string[] components)
		{
			GameObject go = Child(null, name, components);
			m_Prefabs.Add(go);
			return go;
		}

		public Component Get(string typeName)
		{
			Type type = FindType(typeName);
			return type == null ? null : m_Built.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		// An inactive object under the parent that the code copies (a row or slot of a list).
		public GameObject Template(GameObject parent, string name, params string[] components)
		{
			GameObject go = Child(parent, name, components);
			go.SetActive(false);
			return go;
		}

		// The component of that class on the object.
		public Component Of(GameObject go, string typeName)
		{
			return go.GetComponent(FindType(typeName));
		}

		// Components of that class on new children, for an Inspector array.
		public Array Children(GameObject parent, string name, string typeName, int count)
		{
			Type type = FindType(typeName);
			Array array = Array.CreateInstance(type == typeof(Transform) ? typeof(GameObject) : type, count);
			for (int i = 0; i < count; i++)
			{
				GameObject go = Child(parent, name + i, typeName);
				array.SetValue(type == typeof(Transform) ? go : Of(go, typeName), i);
				m_Owned.Add(Of(go, typeName));
			}
			return array;
		}

		// Sets an Inspector value on the first component of that type the scene holds.
		public void Set(string typeName, string field, object value)
		{
			Set(Get(typeName), field, value);
		}

		public void Set(Component component, string field, object value)
		{
			if (component == null)
				return;
			FieldInfo info = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null)
				Console.WriteLine("host: no field " + component.GetType().Name + "." + field);
			else
				info.SetValue(component, value);
			m_Set.Add((component, field));
		}

		// Called after the table's part: fills the blank Inspector fields, then marks the prefabs as assets.
		public void Finish()
		{
			for (int i = 0; i < m_Built.Count; i++)
				FillBlankFields(m_Built[i], 0);
			foreach (GameObject prefab in m_Prefabs)
				Engine.MakePrefab(prefab);
		}

		static bool IsInspectorField(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized)
				return false;
			return field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
		}

		void FillBlankFields(Component component, int depth)
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsInspectorField(field) || m_Set.Contains((component, field.Name)) || field.GetValue(component) is object current && !(current is UnityEngine.Object o && o == null))
						continue;
					object blank = Blank(field.FieldType, field.Name, component, depth);
					if (blank != null)
						field.SetValue(component, blank);
				}
			}
		}

		object Blank(Type type, string name, Component owner, int depth)
		{
			if (type == typeof(string))
				return string.Empty;
			if (type.IsArray)
			{
				// A list of objects in the Inspector holds a few; other arrays start empty.
				Type element = type.GetElementType();
				int count = typeof(UnityEngine.Object).IsAssignableFrom(element) ? BlankArrayLength : 0;
				Array array = Array.CreateInstance(element, count);
				for (int i = 0; i < count; i++)
					array.SetValue(BlankObject(element, name + i, owner, depth), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
				return BlankObject(type, name, owner, depth);
			if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(type);
			return null;
		}

		object BlankObject(Type type, string name, Component owner, int depth)
		{
			if (type == typeof(GameObject))
				return Child(owner.gameObject, name);
			if (type == typeof(Transform))
				return Child(owner.gameObject, name).transform;
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				// A field of one of the game's own classes points at the scene's object of that class that no other field owns; a widget is the field's own object.
				Component existing = type.Assembly == typeof(CheckOS).Assembly && InPrefab(owner.gameObject) == null
					? m_Built.FirstOrDefault(c => c.GetType() == type && !m_Owned.Contains(c) && InPrefab(c.gameObject) == null) : null;
				if (existing != null || depth > 3)
					return existing;
				GameObject go = Child(owner.gameObject, name);
				Component added = go.GetComponent(type) ?? go.AddComponent(type);
				m_Built.Add(added);
				m_Owned.Add(added);
				FillBlankFields(added, depth + 1);
				return added;
			}
			// Missing art and sound: a blank asset.
			if (!typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(type);
			return null;
		}

		GameObject InPrefab(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (m_Prefabs.Contains(t.gameObject))
					return t.gameObject;
			return null;
		}
	}
}
