// Stand-in for Unity's Animation, Animator, AnimationCurve and clips: they keep the state they are told to play.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object { }

	public sealed class AnimationState
	{
		public string name;
		public float speed = 1f;
	}

	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;

		public AnimationClip clip;
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name creates a new state here, whereas Unity's indexer gives null for
				// a name it has no clip for.
				if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// Any name plays and returns true here, whereas Unity's Animation returns false when it
		/// has no clip of that name.
		/// </summary>
		public bool Play(string animation) { m_Playing = animation; return true; }
		public void Stop() { m_Playing = null; }
		public bool IsPlaying(string name) { return m_Playing == name; }
	}

	public struct AnimationInfo
	{
		public AnimationClip clip;
	}

	public sealed class Animator : Behaviour
	{
		Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		AnimationClip m_State;

		public void Play(string stateName) { m_State = new AnimationClip { name = stateName }; }
		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public void SetTrigger(string name) { m_Parameters[name] = true; }
		// The state it was told to play, as a clip of that name.
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			return m_State == null ? new AnimationInfo[0] : new[] { new AnimationInfo { clip = m_State } };
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public sealed class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		// Linear between the keys, held flat outside them.
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			Keyframe[] k = keys.OrderBy(x => x.time).ToArray();
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++)
				if (time <= k[i].time) return Mathf.Lerp(k[i - 1].value, k[i].value, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
			return k[k.Length - 1].value;
		}
	}
}
