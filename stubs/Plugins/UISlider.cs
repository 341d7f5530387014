// Stand-in for NGUI's UISlider.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}
