using UnityEngine;
using System.Collections.Generic;

// Effect and skill sounds, played by clip name on a few AudioSource channels; loops get a source of their own.
public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	public AudioClip[] m_Clips;			// every effect sound, found by its name
	public int m_iChannelCount = 8;

	List<AudioSource> m_Channels = new List<AudioSource>();
	Dictionary<string, AudioSource> m_LoopSources = new Dictionary<string, AudioSource>();
	int m_iNextChannel;
	float m_fVolume = 1f;

	void Awake()
	{
		Instance = this;

		for (int i = 0; i < Mathf.Max(1, m_iChannelCount); ++i)
			m_Channels.Add(gameObject.AddComponent<AudioSource>());
	}

	void Start()
	{
		SetVolume(PlayerInfo.Instance.isEffectSoundOn ? 1f : 0f);
	}

	AudioClip GetClip(string name)
	{
		return m_Clips == null ? null : System.Array.Find(m_Clips, clip => clip != null && clip.name == name);
	}

	// iChannel < 0: the next channel in turn; else that channel, cutting what it was playing.
	public void SoundPlay(string name, int iChannel = -1)
	{
		AudioClip clip = GetClip(name);
		if (clip == null)
			return;

		AudioSource source;
		if (iChannel < 0)
		{
			source = m_Channels[m_iNextChannel];
			m_iNextChannel = (m_iNextChannel + 1) % m_Channels.Count;
		}
		else
			source = m_Channels[iChannel % m_Channels.Count];

		source.Stop();
		source.clip = clip;
		source.loop = false;
		source.volume = m_fVolume;
		source.Play();
	}

	public void SkillSoundPlay(string sound)
	{
		if (!string.IsNullOrEmpty(sound) && sound != "None")
			SoundPlay(sound, -1);
	}

	// A looping sound that plays once at a time: asking again while it loops changes nothing.
	public void PlayLoopSingleSound(string name)
	{
		AudioClip clip = GetClip(name);
		if (clip == null)
			return;

		AudioSource source;
		if (!m_LoopSources.TryGetValue(name, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			m_LoopSources[name] = source;
		}
		else if (source.loop)
			return;

		source.clip = clip;
		source.loop = true;
		source.volume = m_fVolume;
		source.Play();
	}

	public void SetPlayLoop(bool bLoop, string name)
	{
		AudioSource source;
		if (m_LoopSources.TryGetValue(name, out source))
		{
			source.loop = bLoop;
			if (!bLoop)
				source.Stop();
		}
	}

	public void SetVolume(float value)
	{
		m_fVolume = value;
		foreach (AudioSource source in m_Channels)
			source.volume = value;
		foreach (AudioSource source in m_LoopSources.Values)
			source.volume = value;
	}

	public void AllStop()
	{
		foreach (AudioSource source in m_Channels)
			source.Stop();
		foreach (AudioSource source in m_LoopSources.Values)
		{
			source.loop = false;
			source.Stop();
		}
	}
}
