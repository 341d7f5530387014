// Stand-in for iTween: ValueTo moves a number linearly from "from" to "to", sending "onupdate" each frame and "oncomplete" at the end.
using UnityEngine;
using System.Collections;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	float m_From, m_To, m_Time, m_Delay, m_Elapsed;
	string m_OnUpdate, m_OnComplete;
	object m_OnCompleteParams;
	GameObject m_UpdateTarget, m_CompleteTarget;

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_From = Number(args["from"]);
		tween.m_To = Number(args["to"]);
		tween.m_Time = args.Contains("time") ? Number(args["time"]) : 1f;
		tween.m_Delay = args.Contains("delay") ? Number(args["delay"]) : 0f;
		tween.m_OnUpdate = args["onupdate"] as string;
		tween.m_OnComplete = args["oncomplete"] as string;
		tween.m_OnCompleteParams = args["oncompleteparams"];
		tween.m_UpdateTarget = args["onupdatetarget"] as GameObject ?? target;
		tween.m_CompleteTarget = args["oncompletetarget"] as GameObject ?? target;
	}

	// iTween takes ints and doubles as floats.
	static float Number(object o)
	{
		return System.Convert.ToSingle(o);
	}

	void Update()
	{
		if (m_Delay > 0f)
		{
			m_Delay -= Time.deltaTime;
			return;
		}
		m_Elapsed += Time.deltaTime;
		// Always linear here, with any easetype argument ignored, while iTween eases and uses
		// easeOutExpo by default.
		float t = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		if (m_OnUpdate != null) m_UpdateTarget.SendMessage(m_OnUpdate, m_From + (m_To - m_From) * t, SendMessageOptions.DontRequireReceiver);
		if (t < 1f) return;
		Destroy(this);
		if (m_OnComplete != null)
		{
			if (m_OnCompleteParams != null) m_CompleteTarget.SendMessage(m_OnComplete, m_OnCompleteParams, SendMessageOptions.DontRequireReceiver);
			else m_CompleteTarget.SendMessage(m_OnComplete, SendMessageOptions.DontRequireReceiver);
		}
	}
}
