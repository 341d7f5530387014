// Stand-in for NGUI's UIButton.
using UnityEngine;
using System.Collections.Generic;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	string m_NormalSprite;

	// Shown on the button's own sprite.
	public string normalSprite
	{
		get { return m_NormalSprite; }
		set
		{
			m_NormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null && !string.IsNullOrEmpty(value)) sprite.spriteName = value;
		}
	}

	void OnClick()
	{
		// Only enabled is checked here, while NGUI's isEnabled also needs an enabled collider.
		if (enabled) EventDelegate.Execute(onClick);
	}
}
