// Stand-in for Unity's player loop: the host-facing side (scene loading, frames, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> SceneBuilder;
		public static bool QuitRequested;

		static List<GameObject> s_All = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();
		static int s_Defer;
		static List<KeyValuePair<Object, float>> s_ToDestroy = new List<KeyValuePair<Object, float>>();
		internal static string s_PendingLevel;
		internal static List<AsyncOperation> s_PendingAdditive = new List<AsyncOperation>();

		// Every live (non-prefab) GameObject.
		public static IEnumerable<GameObject> Objects { get { return s_All.Where(go => !go.m_Destroyed && !go.m_IsAsset).ToArray(); } }

		// Marks go and its children as an asset: no messages, not found by Find*, kept across scene loads.
		public static void MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.m_IsAsset = true;
		}

		internal static void Register(GameObject go) { s_All.Add(go); }
		internal static void Added(MonoBehaviour b)
		{
			s_Behaviours.Add(b);
			if (s_Defer > 0) { b.m_Deferred = true; s_Deferred.Add(b); }
			else Refresh(b);
		}

		// While a scene is built or a copy made, Awake/OnEnable wait until it is complete.
		internal static void BeginDefer() { s_Defer++; }
		internal static void EndDefer()
		{
			if (--s_Defer > 0) return;
			while (s_Deferred.Count > 0)
			{
				MonoBehaviour[] list = s_Deferred.ToArray();
				s_Deferred.Clear();
				foreach (MonoBehaviour b in list) b.m_Deferred = false;
				foreach (MonoBehaviour b in list) Refresh(b);
			}
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable up to date with its enabled and active state.
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.m_Destroyed || b.m_Deferred || b.m_GameObject.m_IsAsset) return;
			bool active = b.m_GameObject.activeInHierarchy;
			if (!active) Scheduler.Drop(b);
			if (!b.m_Awoken)
			{
				if (!active) return;
				b.m_Awoken = true;
				Messages.Invoke(b, "Awake");
				if (b.m_Destroyed) return;
				active = b.m_GameObject.activeInHierarchy;
			}
			bool live = active && b.m_Enabled;
			if (live == b.m_Live) return;
			b.m_Live = live;
			Messages.Invoke(b, live ? "OnEnable" : "OnDisable");
		}
		internal static void RefreshTree(Transform root)
		{
			foreach (MonoBehaviour b in root.gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Refresh(b);
		}

		internal static void ScheduleDestroy(Object obj, float due) { s_ToDestroy.Add(new KeyValuePair<Object, float>(obj, due)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null && obj is Component)
			{
				if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
				Component c = (Component)obj;
				if (c is MonoBehaviour) Ending((MonoBehaviour)c);
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				return;
			}
			if (go == null) { obj.m_Destroyed = true; return; }
			MonoBehaviour[] bs = go.GetComponentsInChildren<MonoBehaviour>(true);
			foreach (MonoBehaviour b in bs) if (b.m_Live) { b.m_Live = false; Messages.Invoke(b, "OnDisable"); }
			foreach (MonoBehaviour b in bs) Ending(b);
			Transform[] ts = go.GetComponentsInChildren<Transform>(true);
			if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
			foreach (Transform t in ts)
			{
				foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = true;
				t.gameObject.m_Destroyed = true;
			}
		}
		static void Ending(MonoBehaviour b)
		{
			if (b.m_Destroyed) return;
			if (b.m_Live) { b.m_Live = false; Messages.Invoke(b, "OnDisable"); }
			if (b.m_Awoken) Messages.Invoke(b, "OnDestroy");
			b.m_Destroyed = true;
			Scheduler.Drop(b);
		}

		// Same as Application.LoadLevel(name), done now.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_All.ToArray())
				if (!go.m_Destroyed && !go.m_IsAsset && !go.m_DontDestroy && go.transform.m_Parent == null) DestroyNow(go);
			Application.s_LoadedLevelName = name;
			BuildScene(name);
		}
		internal static void BuildScene(string name)
		{
			BeginDefer();
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { EndDefer(); }
		}

		// One frame of deltaTime seconds (unscaled).
		public static void Step(float deltaTime)
		{
			if (s_PendingLevel != null) { string level = s_PendingLevel; s_PendingLevel = null; LoadScene(level); }
			foreach (AsyncOperation op in s_PendingAdditive.ToArray())
			{
				s_PendingAdditive.Remove(op);
				BuildScene(op.m_Scene);
				// Here the scene is built whole at the start of one Step and only then marked done
				// with progress 1, while Unity raises progress as the load runs over frames.
				op.isDone = true;
				op.progress = 1f;
			}
			Input.NextFrame();
			Time.Advance(deltaTime);

			for (MonoBehaviour[] starting; (starting = s_Behaviours.Where(b => b.m_Live && !b.m_Started).ToArray()).Length > 0; )
				foreach (MonoBehaviour b in starting)
				{
					if (!b.m_Live || b.m_Started) continue;
					b.m_Started = true;
					IEnumerator routine = Messages.Invoke(b, "Start") as IEnumerator;
					if (routine != null) b.StartCoroutine(routine);
				}
			while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixedStep = true;
				Call("FixedUpdate");
				Rigidbody2D.Simulate(Time.fixedDeltaTime);
				Time.s_InFixedStep = false;
				Scheduler.Resume(Phase.Fixed);
			}
			Call("Update");
			Scheduler.Resume(Phase.Normal);
			Call("LateUpdate");
			Scheduler.Resume(Phase.EndOfFrame);

			KeyValuePair<Object, float>[] due = s_ToDestroy.Where(d => d.Value <= Time.time).ToArray();
			s_ToDestroy.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_All.RemoveAll(go => go.m_Destroyed);
		}
		static void Call(string message)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Live && b.m_Started && !b.m_Destroyed) Messages.Invoke(b, message);
		}

		// Destroys everything and sets the clock, input and settings back; for tests.
		public static void Reset()
		{
			foreach (GameObject go in s_All.ToArray())
				if (go.transform.m_Parent == null) DestroyNow(go);
			s_All.Clear();
			s_Behaviours.Clear();
			s_Deferred.Clear();
			s_Defer = 0;
			s_ToDestroy.Clear();
			s_PendingLevel = null;
			s_PendingAdditive.Clear();
			Scheduler.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.s_Data = null;
			Application.s_LoadedLevelName = "";
			QuitRequested = false;
		}
	}
}
