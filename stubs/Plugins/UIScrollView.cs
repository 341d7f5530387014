// Stand-in for NGUI's UIScrollView.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	Vector2 m_DragAmount;

	// No content bounds here: it may move vertically when its movement allows it.
	public bool shouldMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		m_DragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}
}
