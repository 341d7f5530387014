// Stand-in for NGUI's UIPanel.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public int sortingOrder;
	float m_Alpha = 1f;

	public float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = Mathf.Clamp01(value); }
	}

	// Rebuilds the draw calls in NGUI; nothing is drawn here.
	public void Refresh()
	{
	}
}
