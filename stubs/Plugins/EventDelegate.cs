// Stand-in for NGUI's EventDelegate.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback m_Callback;

	public EventDelegate(Callback call)
	{
		m_Callback = call;
	}

	public void Execute()
	{
		if (m_Callback != null) m_Callback();
	}

	/// <summary>
	/// Unlike NGUI, delegates marked one-shot are never removed from the list here.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A callback may change the list.
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}
}
