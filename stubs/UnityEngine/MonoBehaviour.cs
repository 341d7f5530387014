// Stand-in for Unity's MonoBehaviour: coroutines and the messages sent by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken, m_Live, m_Started, m_Deferred;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			// A name with no matching method gives null here without a log, while Unity logs that
			// the coroutine couldn't be started.
			IEnumerator routine = Messages.Invoke(this, methodName, value) as IEnumerator;
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.m_Method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, c => c.m_Routine == routine); }
		public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }

	}

	// Calls methods by name, public or not, as Unity does for its messages.
	static class Messages
	{
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
							&& !list.Any(o => o.GetParameters().Length == m.GetParameters().Length)) list.Add(m);
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		// Calls `name` with `value` (or with nothing); false when there is no such method.
		public static bool TryInvoke(Component c, string name, object value, out object result)
		{
			result = null;
			MethodInfo[] ms = Find(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? ms[0];
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}
		public static object Invoke(Component c, string name, object value = null)
		{
			object r;
			TryInvoke(c, name, value, out r);
			return r;
		}

		public static bool Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_Destroyed) { object r; any |= TryInvoke(c, name, value, out r); }
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}
	}
}
