// Stand-in for NGUI's UICamera (the NGUI event camera).
using UnityEngine;
using System.Collections.Generic;

public class UICamera : MonoBehaviour
{
	// A touch or the mouse, as NGUI passes it along with OnPress/OnDrag/OnClick.
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
	}

	public static List<UICamera> list = new List<UICamera>();

	// The touch whose event is being sent; whoever sends the event sets it up.
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// The camera of the first active UICamera.
	public static Camera mainCamera
	{
		get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; }
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
