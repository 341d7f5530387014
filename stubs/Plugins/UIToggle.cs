// Stand-in for NGUI's UIToggle.
using UnityEngine;
using System.Collections.Generic;

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();

	// Toggles of the same non-zero group are exclusive: checking one unchecks the others.
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool m_Value;

	public bool value
	{
		get { return m_Value; }
		set { if (group == 0 || value) Set(value); }
	}

	public bool isChecked
	{
		get { return value; }
		set { this.value = value; }
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (m_Value == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		}
		m_Value = state;
		// NGUI also sets UIToggle.current while onChange runs; this stub does not.
		EventDelegate.Execute(onChange);
	}
}
