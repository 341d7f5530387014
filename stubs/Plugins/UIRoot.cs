// Stand-in for NGUI's UIRoot.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unlike NGUI's UIRoot, this never rescales its transform from manualHeight.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 720;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
