using UnityEngine;
using System.Collections.Generic;

// Put on a popup: while it is open it is on the Escape (back key) list; Escape closes the last one opened.
public class UIEscUnit : MonoBehaviour
{
	public static List<UIEscUnit> ListEscControll = new List<UIEscUnit>();

	public List<EventDelegate> onEsc = new List<EventDelegate>();	// the popup's close handler; empty = just close it

	void OnEnable()
	{
		ListEscControll.Remove(this);
		ListEscControll.Add(this);
	}

	void OnDisable()
	{
		ListEscControll.Remove(this);
	}

	void OnDestroy()
	{
		ListEscControll.Remove(this);
	}

	public void Use()
	{
		if( onEsc.Count > 0 )
			EventDelegate.Execute(onEsc);
		else
			gameObject.SetActive(false);
	}
}
