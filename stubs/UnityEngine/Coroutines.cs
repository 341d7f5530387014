// Stand-in for Unity's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_Frame;
		internal bool m_Done;
		internal Coroutine m_Waiter;
		internal Coroutine() { }
	}

	enum Phase { Fixed, Normal, EndOfFrame }

	static class Scheduler
	{
		static List<Coroutine> s_Running = new List<Coroutine>();

		public static void Reset() { s_Running.Clear(); }

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
			s_Running.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine to its next yield and notes what it waits for.
		static void Advance(Coroutine c)
		{
			bool more = false;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (c.m_Done) return;
			if (!more)
			{
				c.m_Done = true;
				if (c.m_Waiter != null && !c.m_Waiter.m_Done && c.m_Waiter.m_Wait == c) Advance(c.m_Waiter);
				return;
			}
			object y = c.m_Routine.Current;
			if (y is IEnumerator) y = Start(c.m_Owner, (IEnumerator)y, null);
			if (y is Coroutine) ((Coroutine)y).m_Waiter = c;
			if (y is WaitForSeconds) c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
			c.m_Wait = y;
			c.m_Frame = Time.frameCount;
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object w = c.m_Wait;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Normal) return false;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			if (c.m_Frame == Time.frameCount) return false;
			return !(w is WaitForSeconds) || Time.time >= c.m_WaitUntil;
		}

		public static void Resume(Phase phase)
		{
			foreach (Coroutine c in s_Running.ToArray())
				if (!c.m_Done && Ready(c, phase)) Advance(c);
			s_Running.RemoveAll(c => c.m_Done);
		}

		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_Running)
				if (c.m_Owner == (object)owner && which(c)) c.m_Done = true;
		}

		// Coroutines end with their object (destroyed or deactivated).
		public static void Drop(MonoBehaviour owner) { Stop(owner, c => true); }
	}
}
