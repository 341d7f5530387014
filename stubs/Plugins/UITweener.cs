// Stand-in for NGUI's UITweener (base of the Tween* components): moves linearly from 0 to 1 over its duration.
using UnityEngine;
using System.Collections.Generic;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float m_Factor;

	void Update()
	{
		m_Factor = duration > 0f ? Mathf.Clamp01(m_Factor + Time.deltaTime / duration) : 1f;
		OnUpdate(m_Factor);
		if (m_Factor >= 1f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void OnUpdate(float factor);
}
